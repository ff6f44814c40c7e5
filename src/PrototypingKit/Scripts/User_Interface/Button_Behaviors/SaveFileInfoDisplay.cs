using UnityEngine;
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
    {}

    private void OnClick()
    {}
}
