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
    {}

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
