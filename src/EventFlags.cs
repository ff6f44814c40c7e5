/*
 * Defines the event flag names in the Chat namespace. Members without explicit values number
 * upward from 0, so JournalPopup through CloseChatView are 0 to 22, and inserting or moving one
 * renumbers those after it. The last three are pinned to 999, 404 and 405.
 */
using System.Diagnostics.CodeAnalysis;

namespace Chat
{
    [SuppressMessage("ReSharper", "CheckNamespace")]
	public class EventFlags
	{
	    public enum Flags
	    {
	        JournalPopup,
	        RandomRoll,
	        GameImage,
	        GetQuarter,
	        FriendshipCheck,
	        FriendshipSuccess,
	        ShowNeighborhood,
	        Store,
	        TriggerDayEnd,
	        FriendshipSuccessOutro,
            UseTurn,
	        HidesCharacter,
	        OpenCalendar,
	        TutorialMap,
	        TutorialSlideshowA,
	        TriggerFade,
	        TriggerLongFade,
	        TriggerDayIntro,
	        MarkTutorialComplete,
	        StartPlaydate,
	        ShowPlaydateSelect,
	        StartKidTaughtGameChat,
            CloseChatView,
	        ShowEndScreen = 999,
            SendMessage = 404,
            ShowPrevious = 405
        }
	}
}
