/*
 * Controls the end scene. Start hides the cursor and, if an AudioManager instance is found,
 * switches the music to its End state. Other methods can show the cursor again, load the "Menu"
 * scene, or start a timer that loads it after AutoExitTime seconds.
 */
using System.Collections;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndManager : Singleton<EndManager>
{
    public GameObject AudioManagerPrefab;
    public float AutoExitTime;

    public void Start()
    {
        Cursor.visible = false;
        
        if (Singleton<AudioManager>.Instance)
        {
            Singleton<AudioManager>.Instance.ChangeMusicState(AudioManager.MusicState.End);
        }
    }

    private IEnumerator ExitTimer()
    {
        yield return new WaitForSeconds(AutoExitTime);
        ReturnToMainMenu();
    }

    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    public void EnableCursor()
    {
        Cursor.visible = true;
    }
    
    /// <summary>
    /// Each call starts its own coroutine, so calling it twice schedules two menu loads.
    /// </summary>
    public void StartAutoExitTimer()
    {
        StartCoroutine(ExitTimer());
    }
}
