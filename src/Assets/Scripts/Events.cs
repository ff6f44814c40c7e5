/*
 * Declares one concrete UnityEvent subclass for each argument signature. EventManager is a
 * singleton hub that holds one instance of each event, created in Awake. Other code reaches these
 * events through Singleton<EventManager>.Instance to add listeners or to invoke them. For example,
 * DaySixManager listens to DayStartEvent and DebugGameController invokes TurnEndEvent. Events that
 * take no arguments use the plain UnityEvent type.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.Events;

public class EventSelectKid : UnityEvent<Kid>
{
}

public class EventDialogueUpdate : UnityEvent<string>
{
}

public class EventMomConversation : UnityEvent<int>
{
}

/// <summary>
/// One signature serves two events. BefriendEvent and TeachEvent both carry a bool, a Kid, an int
/// and a string.
/// </summary>
public class EventInteractionAttempt : UnityEvent<bool, Kid, int, string>
{
}

public class EventAttemptBuyItem : UnityEvent<int, BuyGamePieceButton>
{
}

public class EventPlaydateSelectKid : UnityEvent<KidDictionary.KidByName.CharacterName>
{
}

public class EventCalendarSelectDate : UnityEvent<int>
{
}

public class EventGameSelect : UnityEvent<GamePieces>
{
}

/// <summary>
/// Carries four ints in one invocation.
/// </summary>
public class EventMoodChange : UnityEvent<int, int, int, int>
{
}

public class EventStartTeaching : UnityEvent<GamePieces>
{
}

/// <summary>
/// Carries the game piece together with a bool outcome.
/// </summary>
public class EventEndTeaching : UnityEvent<GamePieces, bool>
{
}

public class EventDayStart : UnityEvent<int>
{
}

public class DidSwitchViewEvent : UnityEvent<InterfaceManager.InterfaceState>
{
}

/// <summary>
/// Every event field is public, so any script holding the singleton can both subscribe and invoke.
/// </summary>
public class EventManager : Singleton<EventManager>
{
    public UnityEvent DayEndEvent;
    public UnityEvent TurnEndEvent;
    public UnityEvent PressCandyButtonEvent;
    public EventDayStart DayStartEvent;
    public EventCalendarSelectDate CalendarSelectDateEvent;

    public EventPlaydateSelectKid PlaydateSelectKidEvent;

    public EventDialogueUpdate DialogueUpdate;
    public EventInteractionAttempt BefriendEvent;
    public EventInteractionAttempt TeachEvent;
    public EventSelectKid SelectKidEvent;
    public EventMomConversation MomConversationEvent;
    public EventAttemptBuyItem AttemptBuyEvent;
    public EventGameSelect GameSelectEvent;
    public EventMoodChange MoodChangeEvent;
    public EventStartTeaching StartTeachingEvent;
    public EventEndTeaching EndTeachingEvent;

    /// <summary>
    /// Awake gives every field a new instance. Any listener added to an event before this runs is
    /// attached to an object that then gets replaced, so subscribers must run after this Awake.
    /// </summary>
    private void Awake()
    {
        
        PressCandyButtonEvent = new UnityEvent();
        DialogueUpdate = new EventDialogueUpdate();
        TeachEvent = new EventInteractionAttempt();
        BefriendEvent = new EventInteractionAttempt();
        DayEndEvent = new UnityEvent();
        SelectKidEvent = new EventSelectKid();
        MomConversationEvent = new EventMomConversation();
        TurnEndEvent = new UnityEvent();
        AttemptBuyEvent = new EventAttemptBuyItem();
        GameSelectEvent = new EventGameSelect();
        MoodChangeEvent = new EventMoodChange();
        CalendarSelectDateEvent = new EventCalendarSelectDate();
        PlaydateSelectKidEvent = new EventPlaydateSelectKid();
        StartTeachingEvent = new EventStartTeaching();
        EndTeachingEvent = new EventEndTeaching();
        DayStartEvent = new EventDayStart();
    }
}
