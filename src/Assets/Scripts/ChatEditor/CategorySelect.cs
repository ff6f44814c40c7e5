using Assets.PrototypingKit.Patterns;
using UnityEngine.UI;

/// <summary>
/// The chat editor's category filter; its caption is read by PersonEditorSelect.
/// </summary>
public class CategorySelect : Singleton<CategorySelect>
{
    public Dropdown Dropdown;
}
