/*
 * Controls a kid the player can chat with and teach games to. Selecting the kid starts its intro
 * or daily chat. Every Kid listens for game-piece selections and teaching results, but acts only
 * when dialogue is open and it is ChatManager's current kid. A successful lesson then marks the
 * game as known in GamesKnown.
 */
using System;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Kid : Character
{
    public bool[] GamesKnown;
    public Vector2 MinPos, MaxPos;
    private Image _image;

    void Awake ()
    {
        Singleton<EventManager>.Instance.GameSelectEvent.AddListener(OnPlayerSelectGamePieceEvent);
        Singleton<EventManager>.Instance.EndTeachingEvent.AddListener(OnEndTeachingEvent);
        gameObject.name = CharacterName.ToString();
    }

    /// <summary>
    /// GamesKnown always gets one slot per game. A shorter input fills the front and leaves the
    /// rest false, while a longer one makes CopyTo throw, which is caught and logged.
    /// </summary>
    public void SetGamesKnown(bool[] gamesArray)
    {
        var length = Enum.GetNames(typeof (KidDictionary.Games.Game)).Length;
        GamesKnown = new bool[length];
        try
        {
            gamesArray.CopyTo(GamesKnown, 0);
        }
        catch (ArgumentException e)
        {
            if(gamesArray.Length != GamesKnown.Length)
            Debug.LogErrorFormat("Something sent an improperly sized list of known games to {0}", CharacterName);
        }
        
    }

    public override void OnSelect()
    {
        base.OnSelect();

        // This is read before the counter is raised below, so the first visit gets the Intro chat
        // and later visits get Daily.
        var hasntTalkedBefore = Singleton<GameManager>.Instance.UserInfo.HasInteracted[(int) CharacterName] == 0;
        
        var day = Singleton<GameManager>.Instance.UserInfo.CurrentDay;
        // Days past 6 reuse the day-6 chat.
        if(day > 6)
            day = 6;

        Singleton<ChatManager>.Instance.CurrentKid = this;

        var chatCategory = hasntTalkedBefore ? Chat.KidChat.Category.Intro : Chat.KidChat.Category.Daily;
        var path = Chat.KidChat.GetPath(CharacterName, chatCategory, day);

        Singleton<GameManager>.Instance.UserInfo.HasInteracted[(int)CharacterName]++;

        // Ensure that any history is cleared up
        Singleton<ChatManager>.Instance.ClearHistory();
        
        Singleton<InterfaceManager>.Instance.StartChat(Resources.Load(path) as TextAsset);
    }

    public void OnPlayerSelectGamePieceEvent(GamePieces whichPiece)
    {
        // Every Kid receives this event, so these checks keep only the kid in the open
        // conversation.
        if(Singleton<InterfaceManager>.Instance.State != InterfaceManager.InterfaceState.Dialogue)
            return;
        if (Singleton<ChatManager>.Instance.CurrentKid.CharacterName != CharacterName)
            return;

        // Slots 2 and 3 of ReplacementArgs get the piece name and its game for the chat text.
        Singleton<ChatManager>.Instance.ReplacementArgs[2] = whichPiece.ToString();
        Singleton<ChatManager>.Instance.ReplacementArgs[3] = KidDictionary.Games.GameByPiece[whichPiece];


        if (GamesKnown[(int)KidDictionary.Games.GameByPiece[whichPiece]])
            Singleton<InterfaceManager>.Instance.StartChat(Resources.Load(Chat.GeneralChat.Path[Chat.GeneralChat.Category.AlreadyKnowsGame]) as TextAsset);
        else
            OnKidCanLearnGame(whichPiece);
    }

    public void OnKidCanLearnGame(GamePieces whichPiece)
    {
        var toLoadPath = Chat.GeneralChat.Path[Chat.GeneralChat.Category.Success];
        // An empty kid-specific teaching path falls back to the general success chat.
        var k = Chat.KidChat.GetPath(CharacterName, Chat.KidChat.Category.TeachGame);
        if (k.Length > 0)
            toLoadPath = k;

        Singleton<InterfaceManager>.Instance.StartChat(Resources.Load(toLoadPath) as TextAsset);
    }

    private void OnEndTeachingEvent(GamePieces whichPiece, bool success)
    {
        if (Singleton<InterfaceManager>.Instance.State != InterfaceManager.InterfaceState.Dialogue)
            return;
        if (Singleton<ChatManager>.Instance.CurrentKid.CharacterName != CharacterName)
            return;

        // Only a successful lesson marks the game known, looked up through the piece-to-game map.
        if(!success)
            return;

        GamesKnown[(int)KidDictionary.Games.GameByPiece[whichPiece]] = true;
    }

    public void ChangePosition()
    {
        // A zero-vector bound turns off repositioning; otherwise a random point is picked inside
        // the box from MinPos to MaxPos.
        if(MinPos.sqrMagnitude <= 0 || MaxPos.sqrMagnitude <= 0)
            return;

        var rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(Random.Range(MinPos.x, MaxPos.x), Random.Range(MinPos.y, MaxPos.y));
    }
}
