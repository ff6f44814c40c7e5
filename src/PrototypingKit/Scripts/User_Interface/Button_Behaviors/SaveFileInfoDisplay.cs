/*
 * Acts as one row in the save list. Refresh shows the name and time of the save at an index, and a
 * click marks that save for loading and opens the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class SaveFileInfoDisplay : MonoBehaviour
{
    public Text Text;
    public int Index;

	public void Start()
	{
	    GetComponent<Button>().onClick.AddListener(OnClick);
	}

    public void Refresh(int index)
    {
        Index = index;
        var save = SaveFileManager.Instance.ExistingSaveFiles[index].GetJSONFromPath();
        // The name replaces any earlier text and the time is then appended on a new line below it.
        save.GetField("SaveName", v => Text.text = v.str);
        save.GetField("SaveTime", v => Text.text += "\n" + v.str);
    }

    private void OnClick()
    {
        // Index must still match ExistingSaveFiles, so it is only valid after Refresh has set it.
        SaveFileManager.Instance.SetFilePathToLoad(SaveFileManager.Instance.ExistingSaveFiles[Index]);
        SceneManager.LoadScene("Main");
    }
}
