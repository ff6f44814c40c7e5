/*
 * Drives the chat screen. It shows dialogue text pushed through the EventManager's DialogueUpdate
 * event, switches which character sprite is visible in each of four slots, and toggles the game
 * zone, the back button and chat suspension. Start registers the listener and fills four lookup
 * tables, one per slot, keyed by lower-cased child object names. SetSprite does nothing until
 * Start has run. Sprite lookups lower-case their key too, so child names and requested names match
 * regardless of case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class ChatView : Singleton<ChatView>
{
    public GameObject BackButton;
    public GameObject DialogueBox;
    public Text DialogueBody;
    public GameObject GameZoneImage;
    public JournalNotify JournalNotifyImage;
    public JournalNotify StickerNotifyImage;
    public GameObject LeftSpritesA;
    public GameObject LeftSpritesB;
    public GameObject RightSpritesC;
    public GameObject RightSpritesD;
    public GameObject PhoneImage;

    private Dictionary<string, GameObject> _leftA;
    private Dictionary<string, GameObject> _leftB;
    private Dictionary<string, GameObject> _rightC;
    private Dictionary<string, GameObject> _rightD;
    public Text NameText;
    public bool SuspendChat;

    // Use this for initialization
    private void Start ()
    {
        RegisterListeners();
        _leftA = new Dictionary<string, GameObject>();
        _leftB = new Dictionary<string, GameObject>();
        _rightC = new Dictionary<string, GameObject>();
        _rightD = new Dictionary<string, GameObject>();

        // Only children carrying a CharacterSpriteMoodController are indexed; two such children
        // whose lower-cased names are equal make Add throw, which ends the rest of Start.
        var childA = LeftSpritesA.GetComponentsInChildren<CharacterSpriteMoodController>().ToList();
        childA.ForEach(obj => _leftA.Add(obj.gameObject.name.ToLower(), obj.gameObject));

        var childB = LeftSpritesB.GetComponentsInChildren<CharacterSpriteMoodController>().ToList();
        childB.ForEach(obj => _leftB.Add(obj.gameObject.name.ToLower(), obj.gameObject));

        var childC = RightSpritesC.GetComponentsInChildren<CharacterSpriteMoodController>().ToList();
        childC.ForEach(obj => _rightC.Add(obj.gameObject.name.ToLower(), obj.gameObject));

        var childD = RightSpritesD.GetComponentsInChildren<CharacterSpriteMoodController>().ToList();
        childD.ForEach(obj => _rightD.Add(obj.gameObject.name.ToLower(), obj.gameObject));
    }

    private void RegisterListeners()
    {
        Singleton<EventManager>.Instance.DialogueUpdate.AddListener(SetDialogueWindow);
    }

    private void SetDialogueWindow(string str)
    {
        DialogueBody.text = str;
    }

    /// <summary>
    /// Looks to the associated dictionaries with the whichLocation value and activates the character of toCharacter
    /// </summary>
    /// <param name="whichLocation">0 is LeftMoodA, 1 is LeftMoodB, 2 is RightMoodC, 3 is RightMoodD</param>
    /// <param name="toCharacter">The sprite to set</param>
    public void SetSprite(int whichLocation, string toCharacter)
    {
        // Guards against calls made before Start has built the tables.
        if (_leftA == null || _leftB == null || _rightC == null || _rightD == null)
        {
            return;
        }

        GameObject go;

        // A whichLocation outside 0 to 3 leaves this empty table in place, so no sprite is hidden
        // and none is shown.
        var dictionaryToMessWith = new Dictionary<string, GameObject>();
        switch (whichLocation)
        {
            case 0:
                dictionaryToMessWith = _leftA;
                break;
            case 1:
                dictionaryToMessWith = _leftB;
                break;
            case 2:
                dictionaryToMessWith = _rightC;
                break;
            case 3:
                dictionaryToMessWith = _rightD;
                break;
        }
        // Hides every sprite in the chosen slot first, so at most one stays active afterwards; a
        // name that matches nothing leaves the slot blank.
        var sprites = dictionaryToMessWith.Values.ToList();
        sprites.ForEach(obj => obj.SetActive(false));

        //Message says that the character's name is 'Last Interaction' or '{0}', take from current kid and override toCharacter
        if (toCharacter == "lastinteraction" || toCharacter == "{0}" || toCharacter == "Kid")
        {
            // Each placeholder is replaced by the current kid's character name, so a line naming
            // '{0}' shows whichever kid is being talked to.
            toCharacter = Singleton<ChatManager>.Instance.CurrentKid.CharacterName.ToString().ToLower();
        }

        // In DoggeMode every non-empty request, including a resolved placeholder, shows the 'dog'
        // sprite instead, while an empty name is left as is.
        if (Singleton<GameManager>.Instance.DoggeMode && toCharacter != string.Empty)
            toCharacter = "dog";

        if (dictionaryToMessWith.TryGetValue(toCharacter.ToLower(), out go))
        {
            go.SetActive(true);
        }
    }

    public void ShowGameZone()
    {
        // Uses activeInHierarchy, so if a parent is inactive the zone reads as hidden after the
        // toggle and SuspendChat becomes false; otherwise chat is suspended exactly while the zone
        // is shown.
        GameZoneImage.SetActive(!GameZoneImage.activeInHierarchy);

        SuspendChat = GameZoneImage.activeInHierarchy;
    }

    public void EnableBackButton()
    {
        BackButton.SetActive(true);
    }

    public void DisableBackButton()
    {
        BackButton.SetActive(false);
    }
}
