using UnityEngine;
using UnityEngine.UI;

public class ToggleTargetOnClick : MonoBehaviour
{
    /// <summary>
    /// Must be set in the editor
    /// </summary>
    public GameObject TargetGameObject;

    void Start()
    {
        // This object needs a Button, and a null TargetGameObject makes every click throw.
        GetComponent<Button>().onClick.AddListener(Callback);
    }

    void Callback()
    {
        // Don't use SetActive(true), it's just easier to use ! here
        TargetGameObject.SetActive(!TargetGameObject.activeSelf);
    }
}
