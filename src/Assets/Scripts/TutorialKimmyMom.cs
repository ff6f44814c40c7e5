/*
 * On selection, starts the second part of the tutorial chat, loaded from Resources.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;

public class TutorialKimmyMom : MonoBehaviour {

    public void OnSelect()
    {
        Singleton<InterfaceManager>.Instance.StartChat(Resources.Load(Chat.TutorialChat.Path[Chat.TutorialChat.Category.PartTwo]) as TextAsset);
    }
}
