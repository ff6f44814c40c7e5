using System;
using System.Collections.Generic;
using System.Linq;
using Assets.PrototypingKit;
using Assets.PrototypingKit.Patterns;
using Chat;
using KidDictionary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChatManager : Singleton<ChatManager>
{
    public enum State
    {
        NoDialogue, PreDialogue, DialogueInProgress, DialogueEnded, DialogueExit, DialoguePause
    }

    public static readonly string ChatTablePath = "/Resources/JSON/ChatTables/";
    public static string LastChatPath;

    /// All the ChatLines for the current dialogue
    private Queue<ChatLine> _queue;

    /// Teaching interfaces; while any of them is active, the chat pauses after a dialogue exits.
    public GameObject[] TeacherManagers;

    private bool _playerHasSeenThisDialogueBefore;

    /// Controls for Auto mode
    public GameObject AutoButton;

    private float _autoDisplayTimer;
    public bool AutoDisplayMode;

    /// State of Chat Manager
    public State ChatManagerState;

    /// Master GameObject; the chat interface
    public GameObject Control;

    /// Kid who is talking - usually stationed in the Teaching Canvas
    public Kid CurrentKid;

    /// Determines whether or not the player skipped the current dialogue or not to prevent side effects
    public bool DidPlayerSkip;

    /// List of names declared negative - should be stored in a file?
    public string[] EnemyInfo;

    /// List of names declared positive - should be stored in a file?
    public string[] FriendInfo;

    /// UI scroll thing for when future-you reads the history
    public Text History;

    /// UI scroll bar for when future-you reads the history
    public Scrollbar HistoryScrollbar;

    public GameObject[] NameTags;
    public Queue<EventFlags.Flags> NextOnEndFlags;

    /// Trigger IDs for the end of the current queue
    public Queue<EventFlags.Flags> OnEndFlags;

    /// An object variable to be replaced when found in dialogue
    public object[] ReplacementArgs;

    /// Successor of the updater functions related to the large dialogue box. Signal here to update the UI, and leave the logic in Chat View.
    public TypewriterText TextBox;

    public CanvasTransformShake DialogueBoxShake;
    private const float DialogueBoxShakeTime = .2f;
    private const float DialogueBoxShakeIntensity = 5f;

    private string _customEventMessage;
    private string _customEventParamString;
    private string _customEventParamInt;

    public ChatManagerExtensions.ChatLineTable CurrentTable;
    private int[] _previousMoods;
    private readonly string[] _doggieStrings = {"*woof*", "*pant*", "*sniff*", "*wag*", "*lick*", "*bork*", "*arf*", "*woof-woof*", "*bark*", "*bark-bark*"};


	/// <summary>
	/// Queue up first
	/// </summary>
	private void Start ()
	{
	    _queue = new Queue<ChatLine>();
	    OnEndFlags = new Queue<EventFlags.Flags>();
	    NextOnEndFlags = new Queue<EventFlags.Flags>();
	    // One slot per Replace.With member. Line text and names use these as string.Format
	    // arguments, so a placeholder index must stay below this length.
	    ReplacementArgs = new object[Enum.GetNames(typeof(Replace.With)).Length];
	    ChatManagerState = State.NoDialogue;
        EventManager.Instance.EndTeachingEvent.AddListener(OnEndTeaching);

        // If we're in Dogge mode, let's make a change here as well
        var sounds = Control.GetComponentInChildren<ChatClickSoundSwitcher>();
        if (GameManager.Instance.DoggeMode) {
            sounds.SetSqueak();
        }
        else {
            sounds.SetDefault();
        }
        // Baseline moods for the four sprite slots; the first line's mood changes are compared
        // against these.
        _previousMoods = new []{1, 1, 1, 1};
	}


    /// <summary>
	/// Drives the dialogue state machine every frame.
	/// </summary>
	private void Update ()
    {
        // While suspended nothing advances, including the auto-mode countdown.
        if (ChatView.Instance.SuspendChat) return;

		switch (ChatManagerState)
		{
		    case State.NoDialogue:

                if (_queue.Count > 0)
		        {
		            ChatManagerState = State.PreDialogue;
		        }

		        break;

		    case State.PreDialogue:

                // Only one frame to see this... but it's there if we want to do anything

                ChatManagerState = State.DialogueInProgress;

                break;

		    case State.DialogueInProgress:

                // Re-enables the chat interface every frame while a dialogue is active, in case
                // something else hid it.
                if (!Control.activeInHierarchy)
                {
                    Control.SetActive(true);
                }

                if (AutoDisplayMode)
		        {
                    AutoDisplay();
		        }
		        break;

		    case State.DialogueEnded:
		        
                if (!Control.activeInHierarchy)
                {
                    Control.SetActive(true);
                }

                if (AutoDisplayMode)
                {
                    AutoDisplay();
                }

                break;

		    case State.DialogueExit:
		        
                if (_queue.Count == 0)
		        {
		            ChatManagerState = State.NoDialogue;
                }
		        else
                {
                    ChatManagerState = State.PreDialogue;
                    
                    // Flags held back while the previous dialogue ran now become the end flags of
                    // the dialogue about to start.
                    while (NextOnEndFlags.Count > 0)
                    {
                        OnEndFlags.Enqueue(NextOnEndFlags.Dequeue());
                    }
		        }

                // Any active teaching interface overrides the transition chosen above, even when
                // more lines are queued. No case of Update or Continue leaves DialoguePause;
                // OnEndTeaching sets NoDialogue again.
                foreach (GameObject teacher in TeacherManagers)
                {
                    if (teacher.activeInHierarchy)
                    {
                        ChatManagerState = State.DialoguePause;
                    }
                }

                break;

		    case State.DialoguePause:

                break;

		    default:
		        throw new ArgumentOutOfRangeException();
		}
	}


    /// <summary>
    /// This internal method can be bound to an event controller that can tell the ChatManager to continue based on some form of input.
    /// </summary>
    private void Continue()
    {
        switch (ChatManagerState)
        {
            // If flags are pending but no lines are queued, jump straight to DialogueEnded so the
            // next Continue runs OnDialogueEnd for them.
            case State.NoDialogue:

                // Here we check if we've got a new build of event flags ready to go.
                if (NextOnEndFlags.Count > 0)
                {
                    while (NextOnEndFlags.Count > 0)
                    {
                        OnEndFlags.Enqueue(NextOnEndFlags.Dequeue());
                    }
                    //We're done lets do our last ending flags
                    ChatManagerState = State.DialogueEnded;
                }

                break;

            case State.PreDialogue:

                ChatManagerState = State.DialogueInProgress;
                break;

            case State.DialogueInProgress:
                    // Input advances a line only when the dialogue view is showing and the
                    // typewriter has finished. Otherwise the same input is used to bring up the
                    // queued view.
                    if (InterfaceManager.Instance.DialogueView.activeInHierarchy)
                    {
                        if (TextBox.DidFinish())
                        {
                            DisplayNextLine(0);
                        }
                    }
                    else
                    {
                        InterfaceManager.Instance.TrySwitchToQueuedView();
                    }
                    break;

            case State.DialogueEnded:

                // OnDialogueEnd waits until the last line has finished typing.
                if (TextBox.DidFinish())
                {
                    OnDialogueEnd();
                }

                // Transition time! OnDialogueEnd will take care with the EventFlags
                break;

            case State.DialogueExit:
                break;

            case State.DialoguePause:
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void ToggleAutoMode()
    {
        AutoDisplayMode = !AutoDisplayMode;
    }

    public void SetAutoMode(bool toState){
        AutoDisplayMode = toState;
    }

    /// <summary>
    /// The ChatManager knows what has to be updated onscreen and how; it'll grab stuff from the View Patterns - sprites, text, etc
    /// </summary>
    public void DisplayNextLine(int whichBox)
    {
        // Precondition: the queue is non-empty, since Queue.Dequeue throws
        // InvalidOperationException when empty. DialogueInProgress is only entered with lines
        // queued, and DialogueEnded is set once the last one is taken.
        ChatLine newline = _queue.Dequeue();        
        
        // Slower to speak if we're in autodisplay mode
        _autoDisplayTimer = OptionsModule.Instance.Options.AutoModeDelayMillis/1000.0f;

        // Now for the replacement bit
        UpdateReplacements();

        // The replacement will fail if we don't pass an object for every field. For stuff we don't
        // use, pass an empty string.
        // For some reason these become nulls, unless we make a copy with 4 place holder strings.
        var replacements = new object[ReplacementArgs.Length];
        // Work on a copy so that turning index 3 into a readable name does not overwrite the Game
        // value kept in ReplacementArgs.
        ReplacementArgs.CopyTo(replacements, 0);
        // Index 3 is expected to hold a KidDictionary.Games.Game; the cast throws
        // InvalidCastException for any other non-null type.
        if (replacements[3] != null)
        {
            var replacement = (KidDictionary.Games.Game)replacements[3];
            var readable = KidDictionary.Games.GetReadableName(replacement);
            replacements[3] = readable;
        }

        // string.Format throws FormatException if a line uses a placeholder index at or beyond the
        // array length. A null entry formats as an empty string.
        string dialogue = string.Format(newline.Text, replacements);

        // Here I ensure the first character is always upper-cased (replace formats send us lowercase strings)
        char[] letters = dialogue.ToCharArray();
        // Guards an empty formatted line, which would otherwise index past the array.
        if (letters.Length > 0) letters[0] = char.ToUpper(letters[0]);
        dialogue = new string(letters);

        if (GameManager.Instance.DoggeMode)
        {
            // Random.Range with int arguments excludes the maximum, so every prefix string can be
            // picked. The trailer is added only when the roll is 0 out of 0 to 9, a 1-in-10
            // chance.
            dialogue = dialogue.Insert(0, _doggieStrings[UnityEngine.Random.Range(0, _doggieStrings.Length)] + " ");
            var trailer = UnityEngine.Random.Range(0, 10);
            if(trailer == 0) dialogue += " " + _doggieStrings[UnityEngine.Random.Range(0, _doggieStrings.Length)];
        }
        // Stick it in the ChatView
        TextBox.UpdateString(dialogue, AutoDisplayMode);

        
        // The speaker name is formatted against ReplacementArgs itself, not the copy, so {3} in a
        // name gets the raw Game value rather than its readable name.
        string speakerName = string.Format(newline.Name, ReplacementArgs);
        // Sprites
        // Nametags off
        var nameTags = NameTags.ToList();
        // All nametags are turned off first; only the slots matched below are turned back on.
        nameTags.ForEach(tag => tag.SetActive(false));
        var sprites = new[]{
            newline.LeftSpriteA,
            newline.LeftSpriteB,
            newline.RightSpriteC,
            newline.RightSpriteD
        };
        // We're going to do a couple of checks to set the nametags as we need
        for (int i = 0; i < sprites.Length; i++)
        {
            // Null sprite entries (ReadSpriteTable can return arrays of nulls) become empty, so
            // the ToLower comparison below cannot throw.
            if (string.IsNullOrEmpty(sprites[i])) sprites[i] = string.Empty;
            // A literal "{0}" sprite slot means the kid being taught, and CurrentKid must be set.
            // Only AnthonyAmber replaces the sprite name, with one of the two names picked at
            // random per line; other kids pass "{0}" on to SetSprite unchanged.
            if (sprites[i] == "{0}") // The kid being taught!
            {
                var name = KidByName.GetReadableName(CurrentKid.CharacterName);
                switch (CurrentKid.CharacterName)
                {
                    case KidByName.CharacterName.AnthonyAmber:
                        name = UnityEngine.Random.Range(0, 2) > 0 ? "Anthony" : "Amber";
                        sprites[i] = name;
                        break;
                }
                SetNametag(i, name);
            }
            else if (speakerName.ToLower().Equals(sprites[i].ToLower()))
            {
                SetNametag(i, speakerName);
            }

            ChatView.Instance.SetSprite(i, sprites[i]);
        }
        
        // Update History
        History.text += "<b>"+speakerName+"</b>: "+dialogue+"\n\n";

        if (newline.StickerGet)
        {
            // Display the sticker notification box.
            ChatView.Instance.StickerNotifyImage.Show(2f);
        }



        // Faces
        EventManager.Instance.MoodChangeEvent.Invoke(newline.LeftMoodA, newline.LeftMoodB, newline.RightMoodC, newline.RightMoodD);

        // Check for specific emotional changes that we might want to do stuff with
        int[] moods = { newline.LeftMoodA, newline.LeftMoodB,  newline.RightMoodC,  newline.RightMoodD };
        // The shake is skipped in auto mode.
        if (!AutoDisplayMode && CharacterBecameSurprised(sprites, moods))
        {
            DialogueBoxShake.StartShake(DialogueBoxShakeTime, DialogueBoxShakeIntensity);
        }

        // Stored after the surprise check, so the next line compares its moods against this one.
        _previousMoods = moods;

        // Reaching the last line moves to DialogueEnded; the next Continue after the typewriter
        // finishes then runs OnDialogueEnd.
        if (_queue.Count > 0) return;
        
        Debug.Log("[ChatManager] Dialogue file completed.");
        ChatManagerState = State.DialogueEnded;
    }


    /// <summary>
    /// Intersect compares case-sensitively, so only sprite names written exactly in lowercase
    /// qualify, and each name is checked once. The index used is the last slot holding that name.
    /// The sound plays on moving into mood 6 or 7 from anything else, but true is returned only on
    /// moving into 6.
    /// </summary>
    private bool CharacterBecameSurprised(string[] sprites, int[] moods)
    {
        var checkThese = new List<string> { "jimmy", "blythe", "dana" };
        var matches = sprites.ToList().Intersect(checkThese).ToList();

        // Only applicable to these three characters
        // to avoid oft-happening sound, only apply when they would actually make a sound
        if(matches.Count == 0) return false;

        var foundChange = false;
        matches.ForEach(characterName => {
            var toExpressions = new List<int>() { 6, 7 };
            int index = -1;
            for (int i = 0; i < sprites.Length; i++) if (sprites[i].ToLower() == characterName) index = i;
            if (toExpressions.Contains(moods[index]) && !toExpressions.Contains(_previousMoods[index]))
            {
                AudioManager.Instance.FxSource.PlayOneShot(AudioManager.Instance.ChatSurpriseAudioClip);
            }

            var fromExpressions = new List<int>() { 6 };
            if(index<0) return;
            if (fromExpressions.Contains(_previousMoods[index])) return;
            if (!fromExpressions.Contains(moods[index])) return;
            foundChange = true;
        });
        return foundChange;
    }


    /// <summary>
    /// Enum names are lowercased before the Intersect, so a sprite matches only if it is written in
    /// lowercase. The clip plays and true is returned only when a slot moves into mood 2 from a
    /// different mood.
    /// </summary>
    private bool CharacterBecameHappy(string[] sprites, int[] moods)
    {
        var possibleNames = Enum.GetNames(typeof (KidByName.CharacterName));
        
        var checkThese = new List<string>();
        possibleNames.ToList().ForEach(element => checkThese.Add(element.ToLower()));

        var matches = sprites.ToList().Intersect(checkThese).ToList();

        // Only applicable to named characters
        if (matches.Count == 0) return false;

        var foundChange = false;
        matches.ForEach(characterName => {
            // Check for "smiling" face
            var fromExpressions = new List<int>(){ 2 };
            int index = -1;
            for (int i = 0; i < sprites.Length; i++) if (sprites[i].ToLower() == characterName) index = i;
            if (index < 0) return;
            if (fromExpressions.Contains(_previousMoods[index])) return;
            if (!fromExpressions.Contains(moods[index])) return;
            foundChange = true;
            AudioManager.Instance.FxSource.PlayOneShot(AudioManager.Instance.ChatGoodAudioClip);
        });
        return foundChange;
    }


    /// <summary>
    /// When in auto mode, this timed function will run continue()
    /// </summary>
    private void AutoDisplay()
    {
        // Counts down in real seconds with Time.deltaTime. When it reaches zero it calls Continue
        // and restarts the full delay, so each step is one delay apart.
        if (_autoDisplayTimer <= 0)
        {
            Continue();

            // Reset timer
            _autoDisplayTimer = OptionsModule.Instance.Options.AutoModeDelayMillis/1000.0f;
        }
        else
        {
            _autoDisplayTimer -= Time.deltaTime;
        }
    }

    public static void SetNametag(int which, string nameString)
    {
        KidByName.CharacterName character;
        var tag = Instance.NameTags[which];
        try
        {
            // Any casing of "kimmymom" is normalised, because Enum.Parse here matches names
            // case-sensitively and throws ArgumentException on no match.
            if (nameString.ToLower() == "kimmymom") nameString = "KimmyMom";
            character = (KidByName.CharacterName)Enum.Parse(typeof(KidByName.CharacterName), nameString);
        }
        catch (ArgumentException) // Don't do any lookup, configure on the fly
        {
            // "Anthony" and "Amber" share one enum value. Any other unknown string is shown as-is
            // and returns early, so it never gets the doge suffix.
            if (nameString.ToLower() == "anthony" || nameString.ToLower() == "amber")
            {
                character = KidByName.CharacterName.AnthonyAmber;
            }
            else
            {
                Debug.LogError("[Chat Manager] Nametag sent string that's not a character name!");
                tag.SetActive(true);
                tag.GetComponentInChildren<Text>().text = nameString;
                return; // No characters, so we're done.
            }
        }
        // Switch the nametag on
        tag.SetActive(true);
        if (character == KidByName.CharacterName.KimmyMom)
        {
            // The displayed name depends on whether the tutorial is done.
            nameString = GameManager.Instance.UserInfo.DidTutorial ? "Mrs. Munro" : "Kimmy's Mom";
        }
        if (GameManager.Instance.DoggeMode) {
            nameString += "-doge";
        }
        tag.GetComponentInChildren<Text>().text = nameString;
    }


    /// <summary>
    /// Clean up the UI, then trigger any custom events.
    /// [!NOTE!]
    /// The general cleanup method will EndUI() - but this custom event may dictate to stagger that cleanup.
    /// We can handle concatenation of events like "give point" and [ChangeInterface] - we just need to order the [case] statements appropriately
    /// If we really need a higher level of control, we can write a switch statement to also take a gameobject parameter about the .activeInHierarchy status
    /// </summary>
    private void OnDialogueEnd()
    {
        // Interface-changing flags only record a request here. The single SwitchInterface call
        // after the loop means the last such flag wins.
        var newInterfaceRequested = InterfaceManager.InterfaceState.None;
        var buttons = Control.GetComponentsInChildren<Button>().ToList();
        // Re-enables every button under the chat interface before the end flags run.
        buttons.ForEach(button => button.interactable = true);
        
        // The queue is drained destructively, and flags enqueued inside the loop are handled in
        // the same pass. For example, StartPlaydate with playdates disabled adds TriggerDayIntro,
        // which runs before the loop exits.
        while (OnEndFlags.Count > 0)
        {
            //-- Custom event triggers will destructively step through the event queue.
            
            EventFlags.Flags thisFlag = OnEndFlags.Dequeue();
            Debug.Log($"[ChatManager] Event flag {thisFlag}");
            switch (thisFlag)
            {
                case EventFlags.Flags.JournalPopup:
                    // Update journal!
                    if (CurrentKid)
                    {
                        var journalController = InterfaceManager.Instance.JournalView.GetComponent<JournalController>();
                        journalController.ShowKidInfo(CurrentKid.CharacterName);
                        journalController.PlayOpenJournalSound();
                    }
                    var piecesList = GameManager.Instance.UserInfo.GamePieces.ToList();
                    if (!piecesList.Any(piece => piece > 0))
                    {
                        JournalController.Instance.NoGameButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        ChatView.Instance.EnableBackButton();
                    }
                    break;
                case EventFlags.Flags.RandomRoll:
                    // Temporary/testing random roll of the dice
                    Mom.OnConversationEnd(UnityEngine.Random.Range(1, 7));
                    break;
                case EventFlags.Flags.GameImage:
                    // ReplacementArgs[2] is turned into a string and parsed as a GamePieces name;
                    // Enum.Parse throws ArgumentException if it is not a member.
                    var gameId = ReplacementArgs[2];
                    var teachGame = (GamePieces) Enum.Parse(typeof (GamePieces), gameId + "");
                    EventManager.Instance.StartTeachingEvent.Invoke(teachGame);
                    break;
                case EventFlags.Flags.GetQuarter:
                    // Adds 25 to the player's money.
                    GameManager.Instance.UserInfo.Money += 25;
                    break;
                case EventFlags.Flags.FriendshipCheck:
                    InterfaceManager.Instance.QueueChat(Resources.Load(Chat.KidChat.GetPath(CurrentKid.CharacterName, Chat.KidChat.Category.FriendSuccess)) as TextAsset);
                    break;
                case EventFlags.Flags.FriendshipSuccess:
                    // The player does something while he's with a friend, that friend will tell him he can start hanging out.
                    GameManager.Instance.UpdateFriendshipCompleteForDay(CurrentKid.CharacterName);
                    GameManager.Instance.AddFriend(CurrentKid.CharacterName);
                    InterfaceManager.Instance.QueueChat(Resources.Load(Chat.GeneralChat.Path[Chat.GeneralChat.Category.SuccessOutro]) as TextAsset);
                    InterfaceManager.Instance.Fade.DoFade();
                    break;
                case EventFlags.Flags.ShowNeighborhood:
                    // Load in next scene = NeighborhoodMap
                    newInterfaceRequested = InterfaceManager.InterfaceState.Map;
                    break;
                case EventFlags.Flags.Store:
                    newInterfaceRequested = InterfaceManager.InterfaceState.Store;
                    break;
                case EventFlags.Flags.TriggerDayEnd:
                    // This is a big one; it is the natural end to every day
                    // Going to turn.dayDidEnd on the interfacechangeend, and the corresponding event to the day structure is handled there
                    TurnHelper.Instance.EndDayOnNextInterfaceChangeDidFinish();
                    break;
                case EventFlags.Flags.FriendshipSuccessOutro:
                    // nothing for now
                    break;
                case EventFlags.Flags.UseTurn:
                    TurnHelper.Instance.UseTurnOnNextInterfaceChangeDidFinish();
                    break;
                case EventFlags.Flags.HidesCharacter:
                    ExploreView.Instance.HideKid(CurrentKid.CharacterName);
                    break;
                case EventFlags.Flags.OpenCalendar:
                    // If we ever do have a calendar
                    newInterfaceRequested = InterfaceManager.InterfaceState.Calendar;
                    break;
                case EventFlags.Flags.TutorialMap:
                    newInterfaceRequested = InterfaceManager.InterfaceState.TutorialMap;
                    break;
                case EventFlags.Flags.TutorialSlideshowA:
                    newInterfaceRequested = InterfaceManager.InterfaceState.TutorialSlideshow;
                    break;
                case EventFlags.Flags.TriggerFade:
                    InterfaceManager.Instance.Fade.DoFade();
                    break;
                case EventFlags.Flags.TriggerLongFade:
                    InterfaceManager.Instance.LongFade.DoFade();
                    break;
                case EventFlags.Flags.TriggerDayIntro:

                    TurnHelper.Instance.StartNextDayOnInterfaceChangeDidFinish();

                    break;
                case EventFlags.Flags.MarkTutorialComplete:
                    GameManager.Instance.UserInfo.DidTutorial = true;
                    GameManager.Instance.Autosave();
                    break;
                case EventFlags.Flags.StartPlaydate:
                    if (GameManager.Instance.EnablePlaydates)
                    {
                        InterfaceManager.Instance.StartChat(Resources.Load(Chat.GeneralChat.Path[Chat.GeneralChat.Category.PlaydateSelect]) as TextAsset);
                    }
                    else
                    {
                        OnEndFlags.Enqueue(EventFlags.Flags.TriggerDayIntro);
                    }
                    break;
                case EventFlags.Flags.ShowPlaydateSelect:
                    if (GameManager.Instance.EnablePlaydates)
                    {
                        InterfaceManager.Instance.SwitchInterface(InterfaceManager.InterfaceState.PlaydateSelect);
                    }
                    break;
                case EventFlags.Flags.ShowEndScreen:
                    // Do this now
                    PersistentSaveManager.Instance.OnCompletedGame();
                    
                    SceneManager.LoadScene("End");
                    break;
                case EventFlags.Flags.SendMessage:
                    // Only an int parameter that is present and not negative is sent. An empty one
                    // keeps -1 and the string parameter is sent instead. All three fields are
                    // cleared afterwards, so the message fires once.
                    if (_customEventMessage.Length > 0)
                    {
                        int convertedInt = -1;
                        if (!string.IsNullOrEmpty(_customEventParamInt))
                        {
                            int.TryParse(_customEventParamInt, out convertedInt);
                        }
                        if(convertedInt > -1) SendMessage(_customEventMessage, convertedInt);
                        else SendMessage(_customEventMessage, _customEventParamString);
                        _customEventParamInt = string.Empty;
                        _customEventMessage = string.Empty;
                        _customEventParamString = string.Empty;
                    }
                    break;
                case EventFlags.Flags.StartKidTaughtGameChat:
                    ChatView.Instance.ShowGameZone();
                    AudioManager.Instance.FxDucksSource.PlayOneShot(AudioManager.Instance.GameZoneAudioClip);

                    // Builds a Resources path from the day and the lowercased kid name; on day 2
                    // this gives "JSON/ChatTables/day2_<name>_taughtgame".
                    var gameTaught = "JSON/ChatTables/day"+TurnHelper.Instance.Day + "_"+ CurrentKid.CharacterName.ToString().ToLowerInvariant()+"_taughtgame";
                    InterfaceManager.Instance.QueueChat(Resources.Load(gameTaught)as TextAsset);
                    break;
                case EventFlags.Flags.CloseChatView:
                    InterfaceManager.Instance.SwitchInterface(InterfaceManager.InterfaceState.Explore);
                    break;
                case EventFlags.Flags.ShowPrevious:
                    InterfaceManager.Instance.SwitchInterface(InterfaceManager.Instance.PreviousState);
                    break;
                default:
                    // An unknown flag throws out of the loop: the remaining flags stay queued, and
                    // the state is never set to DialogueExit.
                    throw new ArgumentOutOfRangeException("flag", thisFlag, null);
            }
        }
        // Take actions that adjust the UI
        if (newInterfaceRequested != InterfaceManager.InterfaceState.None)
        {
            InterfaceManager.Instance.SwitchInterface(newInterfaceRequested);
        }

        // Set after all flags are processed; Update then decides between NoDialogue, PreDialogue
        // or DialoguePause.
        ChatManagerState = State.DialogueExit;        

        // Turn off notifications, they shouldn't show up w/o chat
        ChatView.Instance.StickerNotifyImage.Hide();

        Debug.Log("[ChatManager] Exiting dialogue");
        // Auto mode never carries over into the next dialogue unless EnqueueTable turns it back
        // on.
        SetAutoMode(false);
    }

    /// <summary>
    /// When a teach game is called, this method will be invoked at the end of the game.
    /// </summary>
    /// <param name="whichPiece">Which piece (GamePieces enum)</param>
    /// <param name="didSucceed">true if they succeeded, false otherwise</param>
    private void OnEndTeaching(GamePieces whichPiece, bool didSucceed)
    {
        // This resets the state from DialoguePause; the queued success or fail chat then starts
        // through the NoDialogue to PreDialogue path.
        ChatManagerState = State.NoDialogue;
        if (didSucceed)
        {
            string path = Chat.GeneralChat.GetTeachSuccessChat();

            // Queue up the success lines!
            InterfaceManager.Instance.QueueChat(Resources.Load(path) as TextAsset);

            // Remove the taught game piece.
            GameManager.Instance.RemoveGamePiece(whichPiece);

            AudioManager.Instance.FxSource.PlayOneShot(AudioManager.Instance.TeachGameSuccessAudioClip);
        }
        else
        {
            // Queue up the fail lines!
            string path = Chat.GeneralChat.GetTeachFailChat();
            InterfaceManager.Instance.QueueChat(Resources.Load(path) as TextAsset);
            AudioManager.Instance.FxSource.PlayOneShot(AudioManager.Instance.TeachGameFailAudioClip);
        }
    }

    private void Enqueue(ChatLine newline)
    {
        _queue.Enqueue(newline);
    }


    public void Clear()
    {
        if (_queue!=null) _queue.Clear();
    }

    public void ClearHistory()
    {
        History.text = string.Empty;
        var transform = History.rectTransform;
        var rect = transform.rect;
        rect.Set(0,0,rect.width,rect.height);
        HistoryScrollbar.value = 1f;
        // Restores the same baseline as Start, so the next line's mood checks compare against it
        // rather than the last dialogue.
        _previousMoods = new []{1, 1, 1, 1};
    }




    public void UpdateReplacements()
    {
        // Slots filled here: 0 is the kid's readable name, 1 the current day, 5 the games the kid
        // knows. Slot 2 is set elsewhere; 0 and 5 keep their old values when no kid is set.
        ReplacementArgs[1] = GameManager.Instance.UserInfo.CurrentDay.ToString();
        //ReplacementArgs[2] - this gets updated when the prompt gets called to relay back what the kid signals they're interested in
        if (CurrentKid)
        {
            ReplacementArgs[5] = CurrentKid.GamesKnown;
            ReplacementArgs[0] = KidByName.GetReadableName(CurrentKid.CharacterName);
        }
    }

    /// <summary>
    /// We've got a new file to load. It may just want to be sent to the back of the line.
    /// </summary>
    /// <param name="file"></param>
    /// <param name="clearQueue"></param>
    public static void EnqueueTable(TextAsset file, bool clearQueue = false)
    {
        // The overload below clears again with the same flag.
        if (clearQueue) Instance.Clear();

        ChatManagerExtensions.ChatLineTable table;

        try
        {
            table = JsonUtility.FromJson<ChatManagerExtensions.ChatLineTable>(file.ToString());
        }
        catch (NullReferenceException e)
        {
            // Logged and rethrown, so the caller still sees the failure.
            Debug.Log(string.Format("[ChatManager] Loading {0} failed with message: {1}", file.name, e.Message));
            throw;
        }

        Debug.Log("[ChatManager] Loaded dialogue file " + file.name);

        EnqueueTable(table, file.name, clearQueue);
    }

    /// <summary>
    /// This overload defaults clearQueue to true, while the TextAsset overload defaults it to
    /// false.
    /// </summary>
    public static void EnqueueTable(ChatManagerExtensions.ChatLineTable table, string filename, bool clearQueue = true, bool overwriteFile = false)
    {
        // This is easy actually..
        Instance.CurrentTable = table;
        if (clearQueue) Instance.Clear();


        // For now this is a one-time check, but theoretically, the user really just needs to check this thing at initiation
        // Then, I'm going to auto-display everything after that
        // BUT what if this is a first-time viewing of a dialogue file?
        // Then we need to pass the values [DONE - see table.DisplayMode] and the first time, needs to write it somewhere
        // For now let me just try to read it any old time
        Instance._playerHasSeenThisDialogueBefore = GameManager.Instance.UpdateViewedDialogueFiles(filename);
        var autoButton = Instance.AutoButton.GetComponent<Button>();
        if (Instance._playerHasSeenThisDialogueBefore)
        {
            if (OptionsModule.Instance.Options.SkipSeenDialogue)
            {
                Instance.SetAutoMode(true);
            }
            autoButton.interactable = true;
        }
        else
        {
            autoButton.interactable = false;
            autoButton.interactable = OptionsModule.Instance.Options.AutoDisplayModeAlwaysAvailable;
        }

        // Copy the Teacher and Player Information to this manager so that modifications can be made if needs be. I.e. Bugsy = true;
        Instance.FriendInfo = table.Friends ?? new string[0];
        Instance.EnemyInfo = table.Enemies ?? new string[0];


        // Transfer the notification lines
        var notifyLines = new Dictionary<int, bool>();
        // Dictionary.Add throws ArgumentException if a line index appears twice in the list.
        if (table.NotificationLines != null) foreach (int i in table.NotificationLines) notifyLines.Add(i, true);

        // And the stickers
        var stickerLines = new Dictionary<int, bool>();
        if (table.StickerGetLines != null) foreach (int i in table.StickerGetLines) stickerLines.Add(i, true);

        // Do we need a dialogue switch if we're already in a dialogue?
        var targetList = (Instance.ChatManagerState != State.NoDialogue) ? Instance.NextOnEndFlags : Instance.OnEndFlags;

        // Add the event flags
        if (table.EventFlags != null && table.EventFlags.Length > 0)
        {
            // Integers from the table are cast to flags without a range check. A value that is not
            // handled reaches the default case in OnDialogueEnd and throws there.
            table.EventFlags.ToList().ForEach(element => targetList.Enqueue((EventFlags.Flags) element));
        }

        // Reset on every table load, so a table without a custom message drops one that an earlier
        // table set but has not yet fired.
        Instance._customEventMessage = string.Empty;
        Instance._customEventParamString = string.Empty;
        Instance._customEventParamInt = string.Empty;
        if (!string.IsNullOrEmpty(table.CustomEventMessage))
        {
            if (table.CustomEventMessage.Length > 0)
            {
                Instance._customEventMessage = table.CustomEventMessage;
            }
            if (!string.IsNullOrEmpty(table.CustomEventParamString) && table.CustomEventParamString.Length > 0)
            {
                Instance._customEventParamString = table.CustomEventParamString;
            }
            if (!string.IsNullOrEmpty(table.CustomEventParamInt))
            {
                Instance._customEventParamInt = table.CustomEventParamInt;
            }
        }

        // WARNING: AT THIS POINT the Lines might be overwritten to be up to an array, so it is important to run the Corrections functions
        // without passing the table into any other function versions that we're going to use
        var correctedTable = table;
        // The table is corrected and saved only when overwriteFile is set; the lines are still
        // built from the table as passed in.
        if(overwriteFile) ChatManagerExtensions.SaveTable(filename, CorrectChatTableErrors(table, filename), correctedTable);

        // And sprites
        var differentialDetails = new bool[4];
        // After this, every sprite array is non-null and exactly Text.Length long, so indexing by
        // line below stays in range.
        table.LeftSpriteA = ReadSpriteTable(table.LeftSpriteA, table.Text.Length, out differentialDetails[0]);
        table.LeftSpriteB = ReadSpriteTable(table.LeftSpriteB, table.Text.Length, out differentialDetails[1]);
        table.RightSpriteC = ReadSpriteTable(table.RightSpriteC, table.Text.Length, out differentialDetails[2]);
        table.RightSpriteD = ReadSpriteTable(table.RightSpriteD, table.Text.Length, out differentialDetails[3]);

        // Queue up the individual lines into the queue, along with a new sprite set, name, and dialogue
        for (int i = 0; i < table.Text.Length; i++)
        {
            var name = string.Empty;
            // Lines past the end of the name list get an empty speaker name.
            if (table.Name.Length > i) name = table.Name[i];

            // Notifications
            bool notify;
            // TryGetValue leaves false for lines not listed.
            notifyLines.TryGetValue(i, out notify);
            
            // Stickers
            bool sticker;
            stickerLines.TryGetValue(i, out sticker);

            var builder = new ChatLine
            {
                Text = table.Text[i],
                Name = name,
                Notify = notify,
                StickerGet = sticker,
                LeftMoodA = 0,
                LeftMoodB = 0,
                RightMoodD = 0,
                RightMoodC = 0,
                LeftSpriteA = string.Empty,
                LeftSpriteB = string.Empty,
                RightSpriteC = string.Empty,
                RightSpriteD = string.Empty
            };

            try
            {
                // A mood array is used only when its length matches the text exactly; otherwise
                // every line keeps mood 0.
                if (table.LeftMoodA != null && table.LeftMoodA.Length == table.Text.Length) builder.LeftMoodA = table.LeftMoodA[i];
                if (table.LeftMoodB != null && table.LeftMoodB.Length == table.Text.Length) builder.LeftMoodB = table.LeftMoodB[i];
                if (table.RightMoodC != null && table.RightMoodC.Length == table.Text.Length) builder.RightMoodC = table.RightMoodC[i];
                if (table.RightMoodD != null && table.RightMoodD.Length == table.Text.Length) builder.RightMoodD = table.RightMoodD[i];

                if (table.LeftSpriteA != null) builder.LeftSpriteA = table.LeftSpriteA[i];
                if (table.LeftSpriteB != null) builder.LeftSpriteB = table.LeftSpriteB[i];
                if (table.RightSpriteC != null) builder.RightSpriteC = table.RightSpriteC[i];
                if (table.RightSpriteD != null) builder.RightSpriteD = table.RightSpriteD[i];
            }
            catch (IndexOutOfRangeException e)
            {
                Debug.LogErrorFormat("[ChatManager] Error in file {0} with message {1}!", filename, e.Message);
            }
            
            // The line is still queued after an index error, with whatever fields were set before
            // it.
            Instance.Enqueue(builder);
        }
    }


    /// <summary>
    /// If someone defines a sprite list but it mismatches the text table length we can do a few things.
    /// 1. If it's shorter - this is treated as a data input mistake
    ///     --Just one sprite is given? Use that for every dialogue step
    ///     --Else, how? 
    /// 2. If it's longer - then seems to be an error or intended that we just cut the last few sprites from the list
    ///     We can cut the excess sprite data here to make sure it never loads
    /// </summary>
    /// <param name="source">Input array</param>
    /// <param name="targetLength">Length of the output array if no issues are found</param>
    /// <param name="madeChange">Reference for whether the array needed some modification</param>
    /// <returns></returns>
    public static string[] ReadSpriteTable(string[] source, int targetLength, out bool madeChange)
    {
        // Null check? If it's a one-expression file we shouldn't even have to send in a sprite list
        if (source == null || source.Length == 0) {
            Debug.LogWarning("[ChatManager] This dialogue is missing sprites!");
            madeChange = false;
            return new string[targetLength];
        }

        // Otherwise go!
        var src = new string[targetLength];

        // Equals is cool, just give back the value
        if (source.Length == targetLength)
        {
            madeChange = false;
            return source;
        }

        // Longer = easy too, just return the selection
        if (source.Length >= targetLength)
        {
            for (int i = 0; i < src.Length; i++)
            {
                src[i] = source[i];
            }
            madeChange = false;
            return src;
        }

        // Tricky part , shorter can be something like 1
        if (source.Length == 1)
        {
            for (int i = 0; i < src.Length; i++)
            {
                src[i] = source[0];
            }
        }
        else
        {
            Debug.LogWarning("[ChatManager] Sprite list is too short!");
            for (int i = 0; i < src.Length; i++)
            {
                // Slots past the end of the source fall back to the first sprite.
                src[i] = source[0];
                if(i < source.Length) src[i] = source[i];
            }
        }
        madeChange = true;
        return src;
    }

    /// <summary>
    /// This function only passes control over to other correction functions. The general structure is that each type graph gets a separate function, and that
    /// correction is only code we want. If something doesn't need correcting, it doesn't go in here
    /// </summary>
    /// <param name="table"></param>
    /// <param name="filename"></param>
    /// <returns></returns>
    private static ChatManagerExtensions.ChatLineTable CorrectChatTableErrors(ChatManagerExtensions.ChatLineTable table, string filename)
    {
        // Event flags are corrected before moods; each step replaces the table passed to the next.
        table = ChatManagerExtensions.CorrectEventFlagsForTable(table, filename);
        table = ChatManagerExtensions.CorrectMoodsForTable(table);
        return table;
    }
}
