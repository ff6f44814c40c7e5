/*
 * Writes "Custom event message" with the passed string to Unity's debug log when TestMethod is
 * invoked.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
[SuppressMessage("ReSharper", "CheckNamespace")]
public class DialogueEventResponder : MonoBehaviour 
{
	public DialogueEventResponder()
	{
	}

	public void TestMethod(string s)
	{
		Debug.LogFormat("Custom event message {0}!", s);
	}
}
