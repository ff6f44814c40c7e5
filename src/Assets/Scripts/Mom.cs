/*
 * Controls the mom character, who is shown only on days before 6. Selecting her plays that day's
 * chat or, on day 6, starts the game outro, and then hides her. OnConversationEnd turns a roll
 * into a reward: a random game piece, a nickel or a failure chat.
 */
using Assets.PrototypingKit.Patterns;
using UnityEngine;

public class Mom : Character
{
    void Awake()
    {
        Singleton<EventManager>.Instance.DayStartEvent.AddListener(OnDayStartEvent);
        
    }

    public override void OnSelect()
    {
        base.OnSelect();

        var day = Singleton<GameManager>.Instance.UserInfo.CurrentDay;

        if (day < 6)
        {
            Singleton<InterfaceManager>.Instance.StartChat(
            Resources.Load(Chat.MomChat.GetPath(Chat.MomChat.Category.Daily, day)) as TextAsset);
        }
        else if (day == 6)
        {
            Singleton<TurnHelper>.Instance.StartGameOutro();
        }


        // Hiding her after any selection limits her to one visit per day, until the next day-start
        // event.
        gameObject.SetActive(false);
    }

    private void OnDayStartEvent(int whichDay)
    {
        gameObject.SetActive(whichDay < 6);
    }

    /// <summary>
    /// Rolls other than 1 to 6 match no case and queue nothing.
    /// </summary>
    public static void OnConversationEnd(int roll)
    {
        // There are 6 outcomes going on:
        //  1   fail
        //  2   get any piece
        //  3   get 5 cents
        //  4   any piece
        //  5   nickel
        //  6   piece


        switch (roll)
        {
            case 1:
                Singleton<InterfaceManager>.Instance.QueueChat(Resources.Load(Chat.MomChat.Path[Chat.MomChat.Category.Fail]) as TextAsset);
                break;
            case 2:
            case 4:
            case 6:
                // Random.Range excludes its upper bound. Without EnableCandy the index runs from 0
                // to count-2 and the last enum entry is skipped; with it the bound becomes the
                // count, so any entry can be picked.
                var offset = Singleton<StoreInventoryManager>.Instance.EnableCandy ? -1 : 0;
                var piece = Random.Range(0, System.Enum.GetNames(typeof(GamePieces)).Length - 1 - offset);
                try
                {
                    Singleton<GameManager>.Instance.UserInfo.GamePieces[piece]++;
                    Singleton<ChatManager>.Instance.ReplacementArgs[4] = System.Enum.GetNames(typeof (GamePieces))[piece];
                    Singleton<InterfaceManager>.Instance.QueueChat(Resources.Load(Chat.MomChat.Path[Chat.MomChat.Category.Success]) as TextAsset);
                }
                catch (System.IndexOutOfRangeException e)
                {
                    Debug.LogError("Mom rolling tried to add a game piece that doesn't exist!");
                    throw;
                }
                break;
            case 3:
            case 5:
                // Money is counted in cents; ReplacementArgs[4] names the reward for the success
                // chat.
                Singleton<GameManager>.Instance.UserInfo.Money += 5;
                Singleton<ChatManager>.Instance.ReplacementArgs[4] = "nickel";
                Singleton<InterfaceManager>.Instance.QueueChat(Resources.Load(Chat.MomChat.Path[Chat.MomChat.Category.Success]) as TextAsset);
                break;
        }

    }
}
