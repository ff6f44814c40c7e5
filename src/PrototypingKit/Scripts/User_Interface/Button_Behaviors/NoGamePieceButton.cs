/*
 * Clicking the Button on this object queues the general chat that is mapped to the NoPieces
 * category.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.PrototypingKit.Patterns;

public class NoGamePieceButton : MonoBehaviour
{
    private Button _button;

    void Start()
    {
        _button = GetComponent<Button>();

        _button.onClick.AddListener(Callback);
    }

    void Callback()
    {
        InterfaceManager.Instance.QueueChat(Resources.Load(Chat.GeneralChat.Path[Chat.GeneralChat.Category.NoPieces]) as TextAsset);
    }
}
