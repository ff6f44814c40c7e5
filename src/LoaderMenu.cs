/*
 * Runs the menu scene. On start it makes sure an AudioManager and a SaveFileManager exist,
 * instantiating their prefabs only when the scene has none, then shows Continue if save files
 * exist or New Game otherwise. DeleteSaves removes the saves and refreshes those buttons, and the
 * load methods switch scenes by build index, either at once or after a delay.
 */
using Assets.PrototypingKit.Patterns;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.SceneManagement;

[SuppressMessage("ReSharper", "CheckNamespace")]
public class LoaderMenu : Singleton<LoaderMenu>
{
    public GameObject ConfirmGameObject;

    public GameObject AudioManagerPrefab;

    public GameObject SaveManagerPrefab;

    private GameObject ResetSaveButton;

    public GameObject ContinueButton;

    public GameObject NewGameButton;

    private void Start()
    {
        ConfirmGameObject.SetActive(false);
        if (!FindObjectOfType<AudioManager>())
        {
            Instantiate(AudioManagerPrefab);
        }

        if (!FindObjectOfType<SaveFileManager>())
        {
            Instantiate(SaveManagerPrefab);
        }

        SetContinueNewButtons();
        Cursor.visible = true;
    }

    public void SetContinueNewButtons ()
    {
        NewGameButton.SetActive(false);
        ContinueButton.SetActive(false);

        if (SaveFileManager.Instance.SaveFilesExist)
            ContinueButton.SetActive(true);
        else
            NewGameButton.SetActive(true);
    }

    public void DeleteSaves()
    {
        SaveFileManager.DeleteSaveFiles();
        SetContinueNewButtons();
    }

    public void LoadScene(int which)
    {
        SceneManager.LoadScene(which, LoadSceneMode.Single);
    }

    /// <summary>
    /// This overload waits only when run through StartCoroutine, as LoadIntroDelayed does with
    /// build index 1.
    /// </summary>
    public IEnumerator LoadScene(int which, float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(which, LoadSceneMode.Single);
    }

    public void LoadIntroDelayed(float delay)
    {
        StartCoroutine(LoadScene(1, delay));
    }
}
