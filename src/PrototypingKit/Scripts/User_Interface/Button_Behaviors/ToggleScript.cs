/*
 * Flips this object's own active state on each call to Toggle.
 */
using UnityEngine;

public class ToggleScript : MonoBehaviour
{
    public void Toggle()
    {
       gameObject.SetActive(!gameObject.activeSelf);
    }
}
