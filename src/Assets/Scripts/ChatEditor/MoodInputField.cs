/*
 * On submit, passes this input field's text to ChatEditor.UpdateMood, together with the mood list
 * number set in WhichList.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class MoodInputField : MonoBehaviour
{
    public InputField Input;
    public int WhichList;
    public void Awake()
    {
        if (Input == null)
        {
            Input = GetComponent<InputField>();
        }

    }

    public void Submit()
    {
        Singleton<ChatEditor>.Instance.UpdateMood(WhichList, Input.text);
    }

}
