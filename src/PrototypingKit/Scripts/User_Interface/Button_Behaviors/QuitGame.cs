/*
 * Quits the player on click; in the Unity editor the call has no effect.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    public void OnClick()
    {
	    Application.Quit();   
    }
}
