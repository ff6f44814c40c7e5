/*
 * Runs the journal singleton, which switches between a closed cover and an open spread with one
 * left page and one right page. SetPages is the one place that turns pages on, refreshes the kid
 * list or item page as needed and records the pages now shown. Open, ShowKidInfo, ToMenu and the
 * turn-end handler all go through it. At each turn end the journal returns to the kid list and
 * closes, and away from the map views closing also hides the whole journal.
 */
using System;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class JournalController : Singleton<JournalController>
{
    public GameObject Closed;
    public GameObject Opened;
    public GameObject[] ItemList;
    /// <summary>
    /// These kid icons follow the same order as UserInfo.HasInteracted; an icon shows only when
    /// that kid's count is above zero.
    /// </summary>
    public GameObject[] KidList;

    /// <summary>
    /// These arrays are indexed by enum value: element 0 is Kids or Items and element 1 is
    /// KidDetail or PlayerDetail, so the inspector order must match.
    /// </summary>
    public GameObject[] LeftPageGameObjects;
    public GameObject[] RightPageGameObjects;

    /// <summary>
    /// Element i is bound to kid i in Awake, so this array must follow the CharacterName order.
    /// </summary>
    public Stickers[] StickersObjects;
    
    public Button NoGameButton;
    public Button CloseJournalButton;

    public Text KidInfoTitle;
    public Text KidInfoText;

    public InventoryView InventoryView;

    private LeftPages _currentLeftPage; 
    private RightPages _currentRightPage; 

    public enum LeftPages
    {
        Kids, KidDetail
    }

    public enum RightPages
    {
        Items, PlayerDetail
    }

	// Use this for initialization
	public void Awake () {
	    // Casting the loop index to CharacterName binds each sticker set to the kid at the same
	    // position.
	    for (int i = 0; i < StickersObjects.Length; i++)
	        StickersObjects[i].ForKid = (KidDictionary.KidByName.CharacterName) i;

        NoGameButton.gameObject.SetActive(false);
	}
	
    public AudioSource Audio;
    public AudioClip OpenAudioClip;

    public void PlayOpenJournalSound()
    {
        Audio.PlayOneShot(OpenAudioClip);
    }

    public void Start()
    {
        EventManager.Instance.TurnEndEvent.AddListener(OnTurnEndEvent);
    }

    public void Close()
    {
        Opened.SetActive(false);
        Closed.SetActive(true);

        LeftPageGameObjects.ToList().ForEach(o => o.SetActive(false));
        RightPageGameObjects.ToList().ForEach(o => o.SetActive(false));
        
        // On the map views the journal stays active showing its closed cover; elsewhere the whole
        // object is hidden.
        if (InterfaceManager.Instance.State != InterfaceManager.InterfaceState.Map &&
            InterfaceManager.Instance.State != InterfaceManager.InterfaceState.TutorialMap)
        {
            gameObject.SetActive(false);
        }
    }

    public void Open()
    {
        Open(LeftPages.Kids, RightPages.Items);
    }

    public void Open(LeftPages left, RightPages right)
    {
        Opened.SetActive(true);
        Closed.SetActive(false);

        SetPages(left, right);

        InventoryView.RefreshInventoryPages();

        // Show is called without startOpen, so it only activates the object and does not open the
        // spread a second time.
        if (!gameObject.activeInHierarchy)
            Show();

    
        // The close button stays disabled while the dialogue view is active.
        CloseJournalButton.interactable = !InterfaceManager.Instance.DialogueView.activeInHierarchy;

    }

    public void Hide()
    {
        Close();
        gameObject.SetActive(false);
    }
    public void Show(bool startOpen = false)
    {
        if (startOpen)
            Open();

        gameObject.SetActive(true);
    }

    public void Toggle()
    {
        // The state is read before Close, because Close can deactivate the object; the saved value
        // then decides the result, and the journal always ends on its closed cover.
        var show = !gameObject.activeSelf;
        Close();
        gameObject.SetActive(show);
    }
    
    public void ToMenu()
    {
        SetPages(LeftPages.Kids, RightPages.Items);
    }

    private void UpdateItemPage()
    {
        // With no user info loaded there is nothing to list, so the item page is left as it is.
        if (GameManager.Instance.UserInfo == null)
            return;
        
        var inventoryView = InventoryView.GetComponent<InventoryView>();

        inventoryView.RefreshInventoryPages();
        inventoryView.ShowInventoryPage(0);
    }

    private void UpdateKidList()
    {
        // All icons are hidden first so that kids without interactions stay hidden after a
        // refresh.
        KidList.ToList().ForEach(icon => icon.gameObject.SetActive(false));
        // Disable all

        for (int i = 0; i < KidList.Length; i++)
        {
            // HasInteracted is read by kid index, so it needs at least KidList.Length entries. An
            // empty array only logs a warning on each pass and leaves every icon hidden.
            var userInteracted = GameManager.Instance.UserInfo.HasInteracted;
            if (userInteracted.Length <= 0)
            {
                /// This shouldn't happen, but to NOT COMPLETELY CRASH EVERYTHING
                Debug.LogWarning("There's an error in the save file! The Interactions list is empty!");
            }
            else if (userInteracted[i] > 0)
            {
                KidList[i].SetActive(true);
            }
        }


        /// Show a sticker for each kid the player has found success with, per day
        for (int day = 0; day < 6; day++)
        {
            // Days 0 to 5 are checked. Each kid marked a success that day gets that day's sticker,
            // and kids with no Stickers object are skipped.
            var successKids = GameManager.Instance.GetFriendshipSuccessByDay(day);
            successKids.ForEach(kid =>
            {
                var stickers = StickersObjects.FirstOrDefault(element => element.ForKid == kid);
                if (stickers)
                {
                    stickers.SetStickerForDay(day);
                }
            });
        }
    }

    private void UpdateKidInfo(KidDictionary.KidByName.CharacterName forKid)
    {
        // GamesKnown is a flag per game. With no flag set the text is ???, otherwise it lists each
        // known game by readable name with a capitalized first letter, one per line.
        var knownGames = GameManager.Instance.GetKidByName(forKid).GamesKnown;
        string content = string.Empty;
        var count = 0;
        knownGames.ToList().ForEach(known =>
        {
            if (known)
                ++count;
        });

        if (count == 0)
        {
            content = "???";
        }
        else
        {
            content = "Knows:\n";
            for (var i = 0; i < knownGames.Length; ++i)
            {
                // Flags are matched to games by position, so index i is cast to the Game enum.
                var nextGame = KidDictionary.Games.GetReadableName((KidDictionary.Games.Game) i);
                var nextGameCharArray = nextGame.ToCharArray();
                nextGameCharArray[0] = char.ToUpper(nextGameCharArray[0]);
                nextGame = new string(nextGameCharArray);

                if (knownGames[i])
                    content += nextGame + "\n";
            }
        }
                
        KidInfoTitle.text = KidDictionary.KidByName.GetReadableName(forKid);
        KidInfoText.text = content;
    }

    public void ShowKidInfo(KidDictionary.KidByName.CharacterName forKid)
    {
        // The journal opens first if it is hidden. The current right page is kept while the left
        // side changes to the detail page, which is filled after the pages switch.
        if (!gameObject.activeInHierarchy)
            Show(true);
        
        SetPages(LeftPages.KidDetail, _currentRightPage);
        UpdateKidInfo(forKid);
    }

    public void SetPages(LeftPages left, RightPages right)
    {
        // Disable all pages first
        LeftPageGameObjects.ToList().ForEach(o => o.SetActive(false));
        RightPageGameObjects.ToList().ForEach(o => o.SetActive(false));

        // Enable left and right pages
        LeftPageGameObjects[(int) left].SetActive(true);
        RightPageGameObjects[(int) right].SetActive(true);

        // Only Kids and Items are rebuilt here; the KidDetail page is filled by ShowKidInfo after
        // this call.
        switch (left)
        {
            case LeftPages.Kids:
                UpdateKidList();
                break;
            case LeftPages.KidDetail:
                break;
            default:
                throw new ArgumentOutOfRangeException("left", left, null);
        }

        switch (right)
        {
            case RightPages.Items:
                UpdateItemPage();
                break;
            case RightPages.PlayerDetail:
                break;
            default:
                throw new ArgumentOutOfRangeException("right", right, null);
        }

        // The pages are recorded last so that ShowKidInfo and OnTurnEndEvent can keep the right
        // page currently in use.
        _currentLeftPage = left;
        _currentRightPage = right;
    }

    private void OnTurnEndEvent()
    {
        // The kid list is refreshed before closing, so the next open shows the updated
        // interactions and stickers.
        SetPages(LeftPages.Kids, _currentRightPage);
        Close();
    }
}
