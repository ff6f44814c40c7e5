/*
 * On click, announces the chosen kid through the playdate select event, adds the kid to the
 * playdate and starts the playdate_kid chat.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;


public class PlaydateSelectButton : MonoBehaviour
{
    public KidDictionary.KidByName.CharacterName Kid;
    
    public void OnClick()
    {
        EventManager.Instance.PlaydateSelectKidEvent.Invoke(Kid);
        // The chat sprite at index 3 is looked up by the kid's enum name.
        ChatView.Instance.SetSprite(3,Kid.ToString());
        PlaydateManager.Instance.AddKidToPlaydate(Kid);
        InterfaceManager.Instance.StartChat(Resources.Load("JSON/ChatTables/playdate_kid") as TextAsset);
        Debug.Log("Player selected " + Kid + "!");
    }

}
