/*
 * Rebuilds a list of save-file rows, one per existing save, whenever Refresh runs or the object
 * becomes visible.
 */
using UnityEngine;

public class SaveFileBrowser : MonoBehaviour
{
    public SaveFileInfoDisplay[] InfoDisplays;
    public GameObject InfoDisplayPanel;
    public GameObject InfoButtonPrefab;

    void Start()
    {}

    void Update ()
    {}

    public void Refresh()
    {
        // Destroys the rows from the previous Refresh before the array is replaced, so rows never
        // pile up.
        ClearList();
        var files = SaveFileManager.Instance.ExistingSaveFiles;
        InfoDisplays = new SaveFileInfoDisplay[files.Length];
        for (var i = 0; i < files.Length; i++)
        {
            InfoDisplays[i] = Instantiate(InfoButtonPrefab, InfoDisplayPanel.transform).GetComponent<SaveFileInfoDisplay>();
            // Each row gets its position in ExistingSaveFiles so it reads and loads that same
            // save.
            InfoDisplays[i].Refresh(i);
        }
    }

    private void ClearList()
    {
        foreach (var display in InfoDisplays)
        {
            Destroy(display.gameObject);
        }
    }

	public void OnBecameVisible()
	{
	    Refresh();
	}
}
