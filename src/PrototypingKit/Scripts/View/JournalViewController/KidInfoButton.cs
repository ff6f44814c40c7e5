/*
 * On click, opens the journal's detail page for the chosen kid through the controller on the
 * JournalView object.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class KidInfoButton : MonoBehaviour
{
    public KidDictionary.KidByName.CharacterName WhichKid;

    public void OnClick()
    {
        InterfaceManager.Instance.JournalView.GetComponent<JournalController>().ShowKidInfo(WhichKid);
    }
}
