/*
 * Shows a message in the first Text found on this object or its children, found once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    private Text _text;

    private void Awake()
    {
        _text = GetComponentInChildren<Text>();
    }

    public void SetMessage(string text)
    {
        _text.text = text;
    }


   
}
