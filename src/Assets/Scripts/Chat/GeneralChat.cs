/*
 * Builds the resource paths of chat tables under "JSON/ChatTables/" for general, tutorial, kid,
 * store and mom conversations. Fixed tables are looked up in static Path dictionaries that are
 * filled once in each static constructor. Day-specific tables are named by GetPath methods, which
 * join a day number, an optional speaker and the lowercased category name. Most GetPath calls also
 * store the result in ChatManager.LastChatPath. The dictionary lookups, the random teach chats and
 * the store outro return without touching ChatManager.LastChatPath.
 */
using System.Collections.Generic;
using Assets.PrototypingKit.Patterns;
using UnityEngine;

namespace Chat
{
    /// <summary>
    /// General purpose conversations used during a Playdate
    /// </summary>
    public class GeneralChat
    {
        /// <summary>
        /// Maps each category to a fixed table path. Intro and Outro have no entry, so indexing
        /// Path with them throws KeyNotFoundException.
        /// </summary>
        public static readonly IDictionary<Category, string> Path;

        /// <summary>
        /// Sets how many numbered teach-fail tables exist; GetTeachFailChat picks one of them,
        /// numbered from 1.
        /// </summary>
        private const int FailChats = 3;
        private const int SuccessChats = 3;

        static GeneralChat()
        {
            Path = new Dictionary<Category, string>
            {
                {Category.Success, "JSON/ChatTables/generic_success_1"},
                {Category.TeachGameFail, "JSON/ChatTables/generic_teach_game_fail"},
                {Category.AlreadyKnowsGame, "JSON/ChatTables/generic_knows_game"},
                {Category.SuccessIntro, "JSON/ChatTables/generic_success_intro"},
                {Category.SuccessOutro, "JSON/ChatTables/generic_success_outro"},
                {Category.Fail, "JSON/ChatTables/generic_fail"},
                {Category.NoPieces, "JSON/ChatTables/generic_zero_game_pieces"},
                {Category.PlaydateSelect, "JSON/ChatTables/generic_playdate_1"},
                {Category.PlaydateEnd, "JSON/ChatTables/generic_playdate_end_1"}
            };
        }
        public enum Category
        {
            Intro,
            Success,
            TeachGameFail,
            SuccessIntro,
            SuccessOutro,
            Fail,
            Outro,
            NoPieces,
            PlaydateSelect,
            PlaydateEnd,
            AlreadyKnowsGame,
        }

        /// <summary>
        /// Joins the day and the lowercased category name. For example, (Success, 2) gives
        /// "JSON/ChatTables/day2_success", and (Success, 2, 3) gives
        /// "JSON/ChatTables/day2_success_3". A conversation value of 0 adds no suffix.
        /// </summary>
        public static string GetPath(Category whichChat, int whichDay, int whichConversation = 0)
        {
            var p = "JSON/ChatTables/day" + whichDay + "_" + whichChat.ToString().ToLowerInvariant();
            if (whichConversation != 0)
            {
                p += "_" + whichConversation;
            }
            ChatManager.LastChatPath = p;
            return p;
        }

        public static string GetTeachFailChat()
        {
            // The int overload of Random.Range excludes its maximum, so the result is 0 to 2,
            // which becomes 1 to 3 after the +1.
            var roll = Random.Range(0, FailChats) + 1;
            var p = "JSON/ChatTables/generic_teach_game_fail_" + roll;
            return p;

        }

        public static string GetTeachSuccessChat()
        {
            // Picks 1 to SuccessChats in the same way, giving for example
            // "generic_teach_game_success_2".
            var roll = Random.Range(0, SuccessChats) + 1;
            var p = "JSON/ChatTables/generic_teach_game_success_" + roll;
            return p;
        }


    }
    public static class TutorialChat
    {
        public static readonly IDictionary<Category, string> Path;

        static TutorialChat()
        {
            Path = new Dictionary<Category, string>
            {
                {Category.PartOne, "JSON/ChatTables/intro_part_1"},
                {Category.PartTwo, "JSON/ChatTables/intro_part_2"}
            };
        }
        public enum Category
        {
            PartOne,
            PartTwo
        }

    }

    public static class KidChat{
        private const string Path = "JSON/ChatTables/";

        /// <summary>
        /// A day of 0 means the player's current day from GameManager. Only Daily gets the
        /// conversation number, and it is appended with no underscore. For example, day 3, Daily,
        /// conversation 2 gives "JSON/ChatTables/day3_&lt;kid&gt;_daily2".
        /// </summary>
        public static string GetPath(KidDictionary.KidByName.CharacterName whichKid, Category whichChat, int whichDay = 0, int whichConversation = 1)
        {

            if (whichDay == 0)
            {
                whichDay = Singleton<GameManager>.Instance.UserInfo.CurrentDay;
            }
            var p = Path + "day" + whichDay + "_" + whichKid.ToString().ToLowerInvariant() + "_" + whichChat.ToString().ToLowerInvariant();

            if (whichChat == Category.Daily)
            {
                p += whichConversation;
            }

            ChatManager.LastChatPath = p;
            return p;
        }

        public enum Category
        {
            Intro,
            Daily,
            FriendSuccess,
            TeachGame,
            TaughtGame
        }

    }

    public class StoreChat
    {
        private const string Path = "JSON/ChatTables/";

        /// <summary>
        /// Outro returns "JSON/ChatTables/clerk_outro" at once and does not set LastChatPath. Intro
        /// on day 1 gives "JSON/ChatTables/day1_clerk_intro". Generic gets no day prefix, giving
        /// "JSON/ChatTables/_clerk_generic" with a leading underscore.
        /// </summary>
        public static string GetPath(Category whichChat, int whichDay = 1, int whichConversation = 1)
        {
            if (whichChat == Category.Outro)
            {
                return Path + "clerk_outro";
            }
            var p = Path + (whichChat == Category.Intro ? "day" + whichDay : string.Empty) + "_clerk_" + whichChat.ToString().ToLowerInvariant();

            ChatManager.LastChatPath = p;
            return p;
        }


        public enum Category
        {
            Generic,
            Intro,
            Outro,
        }
    }

    public class MomChat
    {
        /// <summary>
        /// Only Success and Fail have fixed tables; Daily goes through GetPath.
        /// </summary>
        public static readonly IDictionary<Category, string> Path;

        static MomChat()
        {
            Path = new Dictionary<Category, string>
            {
                {Category.Success, "JSON/ChatTables/mom_roll_success"},
                {Category.Fail, "JSON/ChatTables/mom_roll_fail"}
            };
        }
        public enum Category
        {
            Daily,
            Success,
            Fail
        }

        /// <summary>
        /// The category name is never appended. Daily on day 2 gives "JSON/ChatTables/day2_mom",
        /// and every other category gives "JSON/ChatTables/_mom".
        /// </summary>
        public static string GetPath(Category whichChat, int whichDay = 1, int whichConversation = 1)
        {
            var p = "JSON/ChatTables/" + (whichChat == Category.Daily ? "day" + whichDay : string.Empty) + "_mom" ;

            ChatManager.LastChatPath = p;
            return p;
        }
    }

}
