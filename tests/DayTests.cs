/*
 * Plays day 1 through the text-driven Session. Results are read from printed screens, from
 * Host.Objects and from the live GameManager, ChatManager and AudioManager singletons. Most tests
 * start from Game.ToDayOneMap. DayOneWith instead reloads day 1 from an edited autosave, to begin
 * with pieces, money or known games the player could not yet have. Table rewrites a chat table in
 * the copied data before the click that opens it, and some tests call ChatManager or Mom directly.
 * Game.Start seeds UnityEngine.Random with 0 before every session.
 */
using System;
using System.IO;
using System.Linq;
using Chat;
using KidDictionary;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PlayerHost.Tests
{
    /// Playing a day: dialogue, the map, kids and the journal, teaching, the store, Mom's roll.
    public class DayTests
    {
        /// <summary>
        /// Indexes into the player's GamePieces and HasInteracted arrays, and into a kid's
        /// known-games array in the save.
        /// </summary>
        private const int Blythe = (int)KidByName.CharacterName.Blythe, Dice = (int)GamePieces.Dice, Yahtzee = (int)Games.Game.Yahtzee;

        /// <summary>
        /// Walks to the Playground and clicks through Blythe's first lines until her journal page
        /// shows.
        /// </summary>
        private static readonly string[] BlythesJournal = { "click Playground", "click Blythe", "click Dialogue", "click Dialogue" };

        private static string Run(Session game, params string[] commands)
        {
            // Concatenates every command's printed screen, so Contains checks match text from any
            // step, while Game.Buttons reads only the last buttons line, which is the final
            // screen.
            return string.Concat(commands.Select(game.Do));
        }

        private static GameObject Find(string name)
        {
            return Host.Objects.First(o => o.name == name);
        }

        /// The mood sprite a character's portrait on that side shows.
        private static int Mood(string side, string character)
        {
            // Finds the character's portrait under the named side, then reads its active child's
            // name as the mood number; it throws if no child is active or the name is not numeric.
            var portrait = Host.Objects.First(o => o.name == character && o.transform.parent?.name == side).transform;
            return int.Parse(Host.Objects.First(o => o.transform.parent == portrait && o.activeSelf).name);
        }

        private static UserInfo Player => GameManager.Instance.UserInfo;

        private static bool BlytheKnowsYahtzee => GameManager.Instance.GetKidByName(KidByName.CharacterName.Blythe).GamesKnown[Yahtzee];

        /// Day 1's map, reloaded from an autosave that a later point of the game would have written.
        private static Session DayOneWith(Action<JObject> edit)
        {
            var game = Game.ToDayOneMap();
            // ToDayOneMap has already written autosave.json, so going back to the main menu and
            // continuing reloads day 1 from the edited save.
            game.Do("click MainMenu");
            Game.EditSave("autosave.json", edit);
            game.Do("click Continue");
            return game;
        }

        private static void Table(string name, Action<JObject> edit)
        {
            // Edits the table inside the copied data; tests call it before the click that opens
            // that table.
            var path = Path.Combine(Game.Data, "Resources", "JSON", "ChatTables", name + ".json");
            var table = JObject.Parse(File.ReadAllText(path));
            edit(table);
            File.WriteAllText(path, table.ToString());
        }

        [Fact]
        public void DialogueTypesAtOptionSpeedWithNameTagsPortraitsMoodsAndHistory()
        {
            var game = Game.ToDayOneMap();
            // A text delay of 100 slows typing, so the screen right after a click shows a partly
            // typed line.
            Run(game, "click Options", "slide TextDelay 100", "click CloseOptions", "click Playground");
            var screen = game.Do("click Blythe");
            Assert.Contains("Dialogue: Hi! I'm", screen);
            Assert.DoesNotContain("Blythe.", screen);
            Assert.Contains("Name: Blythe", screen);
            Assert.Contains("Auto", Game.Buttons(screen));
            // Blythe's portrait shows mood 0 on her first line and mood 1 once Dana's line comes
            // up.
            Assert.Equal(0, Mood("SpritesRightD", "blythe"));
            // Clicking while a line is still typing completes it rather than moving on.
            Assert.Contains("Dialogue: Hi! I'm Blythe.", game.Do("click Dialogue"));
            screen = game.Do("click Dialogue");
            Assert.Contains("Name: Dana", screen);
            Assert.DoesNotContain("this is Kimmy.", screen);
            Assert.Equal(1, Mood("SpritesRightD", "blythe"));
            // History keeps each finished line as a bold name and text, separated by a blank line,
            // printed here with escaped newlines.
            Assert.Contains("HistoryText: <b>Blythe</b>: Hi! I'm Blythe.\\n\\n<b>Dana</b>: Hi! I'm Dana, and this is Kimmy.", game.Do("click History"));
            Assert.Contains("KidInfoTitle: Blythe", Run(game, "click Dialogue", "click Dialogue"));
        }

        [Fact]
        public void MapOpensEachNeighbourhoodWithItsPeopleAndMusicWithoutUsingTurns()
        {
            var game = Game.ToDayOneMap();
            var people = new[] { "Blythe", "AnthonyAmber", "Jimmy", "Donna", "Harold", "Dean", "Janey", "Linda", "Mom" };
            var places = new[]
            {
                ("Playground", "Blythe AnthonyAmber Jimmy", AudioManager.MusicState.Playground),
                ("Downtown", "Donna Harold Dean", AudioManager.MusicState.Downtown),
                ("KimmysHome", "Janey Linda", AudioManager.MusicState.KimmyHome),
                ("Home", "Mom", AudioManager.MusicState.DanaHome),
            };
            foreach (var (place, here, music) in places)
            {
                // Only the people's names are kept from the button list, and they must appear in
                // this order for each place.
                Assert.Equal(here, string.Join(" ", Game.Buttons(game.Do("click " + place)).Where(people.Contains)));
                Assert.Equal(music, AudioManager.Instance.MusicMixerState);
                game.Do("click Map");
                // Returning to the map always switches the music back to the day loop.
                Assert.Equal(AudioManager.MusicState.DayLoop, AudioManager.Instance.MusicMixerState);
            }
            // Visiting all four places and returning leaves all 5 turns.
            Assert.Equal(5, Player.TurnsRemaining);
        }

        [Fact]
        public void BagOpensAndClosesTheJournalInANeighbourhood()
        {
            var game = Game.ToDayOneMap();
            Run(game, "click Playground", "hover Bag");
            // The journal opens from the bag, and the same click with the bag hovered again closes
            // it.
            Assert.Contains("Journal", Game.Buttons(game.Do("click BagJournal")));
            game.Do("hover Bag");
            Assert.DoesNotContain("Journal", Game.Buttons(game.Do("click BagJournal")));
        }

        [Fact]
        public void TalkingToAKidLoadsIntroThenDailyAndOpensTheJournal()
        {
            var game = Game.ToDayOneMap();
            var screen = Run(game, BlythesJournal);
            Assert.Contains("KidInfoTitle: Blythe\nKidInfoText: ???", screen);
            // HasInteracted counts conversations: 1 after the intro and 2 after the second talk,
            // which loads the daily table instead.
            Assert.Equal(1, Player.HasInteracted[Blythe]);
            Assert.Contains("BlytheInfo", Game.Buttons(game.Do("click KidList")));
            Assert.Contains("Dialogue: Oh no, I don't have any game pieces.", game.Do("click NoPieces"));
            // With no pieces, the chat ends after this line and the Dialogue button goes away.
            Assert.DoesNotContain("Dialogue", Game.Buttons(game.Do("click Dialogue")));
            Assert.Contains("Dialogue: Hi again, Dana!", game.Do("click Blythe"));
            Assert.Equal(2, Player.HasInteracted[Blythe]);
        }

        [Fact]
        public void TeachingANewGameWithTheQuizAllRightMakesAFriend()
        {
            // One Dice through the save lets Blythe be offered Yahtzee, which she does not yet
            // know.
            var game = DayOneWith(save => save["Player"]["GamePieces"][Dice] = 1);
            Run(game, BlythesJournal);
            var screen = game.Do("click Dice");
            Assert.Contains("Dialogue: Do you know how to play Yahtzee?", screen);
            screen = Run(game, "click Dialogue", "click Dialogue");
            Assert.Contains("Choice1Text: First, we pick who goes first.", screen);
            Assert.True(Find("TeacherDice").activeSelf);
            var heights = Enumerable.Range(1, 3).Select(i => Find("Choice" + i).GetComponent<RectTransform>().anchoredPosition3D.y).OrderBy(y => y);
            // The three choice buttons stand at -100, 0 and 100; sorting by height makes the check
            // independent of which button sits where.
            Assert.Equal(new[] { -100f, 0f, 100f }, heights);
            // Choices 1, 2, 3 in that order answer the quiz correctly; the missed-quiz test picks
            // 2 first.
            Run(game, "click Choice1", "click Choice2", "click Choice3", "click Dialogue");
            Assert.Contains("GameZone", Game.Buttons(game.Do("click Dialogue")));
            // Teaching uses up the Dice and marks Yahtzee as known to Blythe.
            Assert.Equal(0, Player.GamePieces[Dice]);
            Assert.True(BlytheKnowsYahtzee);
            screen = Run(game, "click GameZone", "click Dialogue", "click Dialogue", "click Dialogue", "click Dialogue", "click Dialogue", "click Dialogue");
            Assert.Contains("Dialogue: Let's be friends! Here's a sticker.", screen);
            Assert.Contains("Hours", screen);
            Assert.Equal(new[] { Blythe }, Player.Friends);
            Assert.True(Find("BlytheSticker1").GetComponent<Image>().enabled);
            // Making a friend uses one turn, from 5 to 4, and Blythe no longer appears at the
            // Playground.
            Assert.Equal(4, Player.TurnsRemaining);
            Assert.DoesNotContain("Blythe", Game.Buttons(game.Do("click Playground")));
        }

        [Fact]
        public void StoreSellsTheDaysStockAndLeavingAfterBuyingUsesATurn()
        {
            var game = Game.ToDayOneMap();
            var screen = Run(game, "click Downtown", "click Dean");
            Assert.Contains("Dialogue: Welcome to the store! Have a look.", screen);
            screen = game.Do("click Dialogue");
            // Day 1's stock with prices in cents; the purse starts at 25¢, shown as $0.25.
            Assert.Contains("DicePrice: 10¢\nBouncyBallPrice: 5¢\nChalkPrice: 5¢\nPenPaperPrice: 5¢\nMarblesPrice: 10¢\nTwinePrice: 5¢\nPurse: $0.25", screen);
            screen = game.Do("click BuyDice");
            // Buying Dice takes its 10¢ price: 25 - 10 = 15, shown as $0.15.
            Assert.Contains("Purse: $0.15", screen);
            Assert.Equal(1, Player.GamePieces[Dice]);
            Assert.Contains("Dialogue: Thanks for shopping! Come again.", game.Do("click Leave"));
            Assert.Contains("KimmysHome", Game.Buttons(game.Do("click Dialogue")));
            // A turn is used only because something was bought; the refused-purchase test keeps
            // all 5.
            Assert.Equal(4, Player.TurnsRemaining);
        }

        [Fact]
        public void MomsChatEndsInARollAndATurnAndMomIsGoneForTheDay()
        {
            var game = Game.ToDayOneMap();
            var screen = Run(game, "click Home", "click Mom", "click Dialogue", "click Dialogue");
            // The roll's outcome is not fixed here, so either Mom line is accepted.
            Assert.True(screen.Contains("Sorry, honey, I didn't find anything.") || screen.Contains("Here, I found a "));
            // Clicks through at most three more lines, stopping once the map's KimmysHome button
            // appears.
            for (var i = 0; i < 3 && !Game.Buttons(screen).Contains("KimmysHome"); i++) screen = game.Do("click Dialogue");
            Assert.Equal(4, Player.TurnsRemaining);
            Assert.DoesNotContain("Mom", Game.Buttons(game.Do("click Home")));
        }

        [Fact]
        public void LinesReplaceKidDayPieceGameAndItem()
        {
            var game = Game.ToDayOneMap();
            // The line uses placeholders 0 to 4: the kid and day come from the game, and 2 to 4
            // are preset below, so the Games value prints as Yahtzee.
            Table("day1_blythe_intro", t => t["Text"] = new JArray("{0} on day {1}: {2} for {3}, found a {4}."));
            ChatManager.Instance.ReplacementArgs[2] = "Dice";
            ChatManager.Instance.ReplacementArgs[3] = Games.Game.Yahtzee;
            ChatManager.Instance.ReplacementArgs[4] = "nickel";
            Assert.Contains("Dialogue: Blythe on day 1: Dice for Yahtzee, found a nickel.", Run(game, "click Playground", "click Blythe"));
        }

        [Fact]
        public void EventFlagsRunTheirCasesWhenTheTableEnds()
        {
            var game = Game.ToDayOneMap();
            // Flags 3 and 12 on Blythe's intro and 405 on Jimmy's intro run only when each table
            // ends.
            Table("day1_blythe_intro", t => t["EventFlags"] = new JArray(3, 12));
            Table("day1_jimmy_intro", t => t["EventFlags"] = new JArray(405));
            Run(game, "click Playground", "click Jimmy", "click Dialogue", "click Dialogue");
            // Flag 405 leaves the player exploring.
            Assert.Equal(InterfaceManager.InterfaceState.Explore, InterfaceManager.Instance.State);
            Run(game, "click Blythe", "click Dialogue", "click Dialogue");
            Assert.Equal(50, Player.Money);
            // Together, flags 3 and 12 raise money from 25 to 50 and leave the calendar open.
            Assert.Equal(InterfaceManager.InterfaceState.Calendar, InterfaceManager.Instance.State);
        }

        [Fact]
        public void AutoButtonIsForSeenDialogueUnlessAlwaysOnAndSeenDialogueCanPlayItself()
        {
            var game = Game.ToDayOneMap();
            // Toggling AutoModeAlwaysAvailable off hides Auto on lines not yet seen, so Blythe's
            // first chat, including the no-pieces line, has no Auto.
            Run(game, "click Options", "toggle AutoModeAlwaysAvailable", "click CloseOptions", "click Playground");
            Assert.DoesNotContain("Auto", Game.Buttons(game.Do("click Blythe")));
            Assert.DoesNotContain("Auto", Game.Buttons(Run(game, "click Dialogue", "click Dialogue", "click NoPieces")));
            game.Do("click Dialogue");
            // Jimmy's chat reaches the no-pieces line already seen with Blythe, so Auto appears
            // there.
            var screen = Run(game, "click Jimmy", "click Dialogue", "click Dialogue", "click NoPieces");
            Assert.Contains("Auto", Game.Buttons(screen));
            game.Do("click Auto");
            // In auto mode, one second is enough for the rest of the seen chat to play and close.
            Assert.DoesNotContain("Dialogue", Game.Buttons(game.Do("wait 1")));
            Run(game, "click Options", "toggle SkipSeenDialogue", "click CloseOptions");
            Assert.Contains("Dialogue", Game.Buttons(Run(game, "click AnthonyAmber", "click Dialogue", "click Dialogue", "click NoPieces")));
            // With SkipSeenDialogue on, AnthonyAmber's seen line still shows Dialogue at first,
            // then finishes on its own within a second.
            Assert.DoesNotContain("Dialogue", Game.Buttons(game.Do("wait 1")));
        }

        [Fact]
        public void ChatPathsFollowTheirRules()
        {
            Assert.Equal("JSON/ChatTables/day2_blythe_intro", KidChat.GetPath(KidByName.CharacterName.Blythe, KidChat.Category.Intro, 2));
            Assert.Equal("JSON/ChatTables/day3_anthonyamber_daily1", KidChat.GetPath(KidByName.CharacterName.AnthonyAmber, KidChat.Category.Daily, 3));
            Assert.Equal("JSON/ChatTables/day5_outro_1", GeneralChat.GetPath(GeneralChat.Category.Outro, 5, 1));
            Assert.Equal("JSON/ChatTables/day3_clerk_intro", StoreChat.GetPath(StoreChat.Category.Intro, 3));
            // The store outro path ignores the day given.
            Assert.Equal("JSON/ChatTables/clerk_outro", StoreChat.GetPath(StoreChat.Category.Outro, 3));
            Assert.Equal("JSON/ChatTables/day2_mom", MomChat.GetPath(MomChat.Category.Daily, 2));
        }

        [Fact]
        public void StoreRefusesTooLittleMoneyAndLaterVisitsSkipTheClerk()
        {
            // 5¢ is less than the 10¢ Dice price, so the purchase is refused.
            var game = DayOneWith(save => save["Player"]["Money"] = 5);
            var screen = Run(game, "click Downtown", "click Dean", "click Dialogue", "click BuyDice");
            Assert.Contains("BuyDice", Game.Buttons(screen));
            Assert.Equal(5, Player.Money);
            Assert.Equal(0, Player.GamePieces[Dice]);
            // Leaving without buying returns to Downtown with Dean still there and no turn used.
            Assert.Contains("Dean", Game.Buttons(game.Do("click Leave")));
            screen = game.Do("click Dean");
            // A second visit goes straight to the shop, with a Leave button and no clerk dialogue.
            Assert.Contains("Leave", Game.Buttons(screen));
            Assert.DoesNotContain("Dialogue", Game.Buttons(screen));
            Assert.Equal(5, Player.TurnsRemaining);
        }

        [Fact]
        public void MomsRollGivesNothingANickelOrAPieceAndCandyOnlyWhenEnabled()
        {
            Run(Game.ToDayOneMap(), "click Home", "click Mom", "click Dialogue");
            // The roll value is passed in directly: 1 finds nothing, while 3 and 5 each find a
            // nickel, taking money from 25 to 35.
            Mom.OnConversationEnd(1);
            Assert.EndsWith("<b>Mom</b>: Sorry, honey, I didn't find anything.\n\n", ChatManager.Instance.History.text);
            Assert.Equal(25, Player.Money);
            Mom.OnConversationEnd(3);
            Assert.EndsWith("<b>Mom</b>: Here, I found a nickel for you.\n\n", ChatManager.Instance.History.text);
            Mom.OnConversationEnd(5);
            Assert.Equal(35, Player.Money);
            // Even rolls 2, 4 and 6, 300 times, give exactly one piece each, so the total is 300,
            // with Basketball among them and no Candy.
            for (var i = 0; i < 300; i++) Mom.OnConversationEnd(2 + 2 * (i % 3));
            Assert.Equal(300, Player.GamePieces.Sum());
            Assert.Equal(0, Player.GamePieces[(int)GamePieces.Candy]);
            Assert.True(Player.GamePieces[(int)GamePieces.Basketball] > 0);
            StoreInventoryManager.Instance.EnableCandy = true;
            // Candy can only come up once the store enables it.
            for (var i = 0; i < 300; i++) Mom.OnConversationEnd(6);
            Assert.True(Player.GamePieces[(int)GamePieces.Candy] > 0);
        }

        [Fact]
        public void KidWhoKnowsTheGameAsksForAnotherAndBackLeaves()
        {
            var game = DayOneWith(save =>
            {
                save["Player"]["GamePieces"][Dice] = 1;
                // Marks Yahtzee as known in Blythe's saved known-games array.
                save["Blythe"][Yahtzee] = true;
            });
            var screen = Run(game, BlythesJournal);
            Assert.Contains("KidInfoText: Knows:\\nYahtzee\\n", screen);
            Assert.Contains("Dialogue: I already know how to play Yahtzee!", game.Do("click Dice"));
            Assert.Contains("Back", Game.Buttons(game.Do("click Dialogue")));
            // Back ends the chat without teaching, so the Dice stays and no turn is used.
            Assert.DoesNotContain("Dialogue", Game.Buttons(game.Do("click Back")));
            Assert.Equal(1, Player.GamePieces[Dice]);
            Assert.Equal(5, Player.TurnsRemaining);
        }

        [Fact]
        public void QuizWithAMissFailsUsesATurnAndKeepsThePiece()
        {
            var game = DayOneWith(save => save["Player"]["GamePieces"][Dice] = 1);
            Run(game, BlythesJournal);
            Run(game, "click Dice", "click Dialogue", "click Dialogue");
            // The first answer is a miss, so the quiz fails: one turn is used, but the piece and
            // Blythe's ignorance of Yahtzee remain.
            var screen = Run(game, "click Choice2", "click Choice2", "click Choice3", "click Dialogue", "click Dialogue");
            Assert.Contains("KimmysHome", Game.Buttons(screen));
            Assert.Equal(4, Player.TurnsRemaining);
            Assert.Equal(1, Player.GamePieces[Dice]);
            Assert.Empty(Player.Friends);
            Assert.False(BlytheKnowsYahtzee);
        }

        [Fact]
        public void JournalInventoryTurnsPagesOfSixPieces()
        {
            var game = DayOneWith(save =>
            {
                save["Player"]["GamePieces"][Dice] = 3;
                save["Player"]["GamePieces"][(int)GamePieces.Chalk] = 5;
            });
            var screen = game.Do("click Journal");
            // 3 Dice and 5 Chalk make 8 slots; page one holds the first six.
            Assert.Contains("Slot1: Dice\nSlot2: Dice\nSlot3: Dice\nSlot4: Chalk\nSlot5: Chalk\nSlot6: Chalk", screen);
            screen = game.Do("click NextPage");
            // Page two holds the last two Chalk and an empty third slot, and being the last page
            // it has no NextPage.
            Assert.Contains("Slot1: Chalk\nSlot2: Chalk\nSlot3: \n", screen);
            Assert.DoesNotContain("NextPage", Game.Buttons(screen));
            Assert.Contains("Slot1: Dice", game.Do("click PreviousPage"));
        }
    }
}
