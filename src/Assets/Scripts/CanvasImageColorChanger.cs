using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the colour of the Image on its object.
/// </summary>
[RequireComponent(typeof(Image))]
public class CanvasImageColorChanger : MonoBehaviour
{
    public void SetColor(Color color)
    {
        GetComponent<Image>().color = color;
    }
}
