/*
 * On start, hides the mouse cursor and switches the scene's AudioManager to the new-game cutscene
 * music, which also sets the Intro ambient. OnFinish loads the Main scene.
 */
using Assets.PrototypingKit.Patterns;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.SceneManagement;

[SuppressMessage("ReSharper", "CheckNamespace")]
public class IntroController : Singleton<IntroController>
{
    private void Start ()
    {
        Cursor.visible = false;
        FindObjectOfType<AudioManager>().ChangeMusicState(AudioManager.MusicState.NewGameCutscene);
    }

    public void OnFinish ()
    {
        SceneManager.LoadScene("Main");
    }
}
