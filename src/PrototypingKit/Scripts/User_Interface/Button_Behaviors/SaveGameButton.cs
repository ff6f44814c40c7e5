/*
 * Saves the game to the profile's manual save path on click.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;


public class SaveGameButton : MonoBehaviour
{
	public void OnClick()
	{
		GameManager.Instance.Save(SaveFileManager.Instance.Profile.ManualFilePath);
	}

}
