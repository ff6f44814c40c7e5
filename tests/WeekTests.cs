/*
 * Drives a scripted Session with text commands ("click X", "wait N", "look", "slide X v") and
 * checks the returned screen text, its button list, save JSON on disk and the state of singleton
 * managers. Play and Through chain commands, Continued builds a day-one save, rewrites its JSON
 * and reloads it through Continue so a test can start at any day or turn count, and Save reads a
 * named save file back. The managers are shared singletons, so each assertion reads their state
 * only after the command that should have changed it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using CN = KidDictionary.KidByName.CharacterName;
using MS = AudioManager.MusicState;

namespace PlayerHost.Tests
{
    /// The week: turns and days, saving and loading, day 3's cutscene, day six and the end, playdates, the stuck helper, music.
    public class WeekTests
    {
        /// <summary>
        /// Runs each command in order and joins every returned screen into one string, so a
        /// Contains check passes if the text appeared on any intermediate screen, not only the
        /// last.
        /// </summary>
        private static string Play(Session game, params string[] commands)
        {
            // Select is lazy; Concat enumerates it once, which is what makes the commands actually
            // run, in array order.
            return string.Concat(commands.Select(game.Do));
        }

        /// Clicks the dialogue box until no chat is left.
        private static string Through(Session game)
        {
            var all = "";
            // At most 12 clicks, so a chat that never closes ends the loop instead of hanging the
            // test.
            for (var i = 0; i < 12; i++)
            {
                var screen = game.Do("click Dialogue");
                all += screen;
                // Stops after the click whose screen no longer offers Dialogue, so the closing
                // screen is still part of the result.
                if (!Game.Buttons(screen).Contains("Dialogue")) break;
            }
            return all;
        }

        /// Day 1's map, saved, the save edited as a later point would have written it, then continued.
        private static Session Continued(Action<JObject> edit)
        {
            var game = Game.ToDayOneMap();
            // The save must exist on disk before EditSave can rewrite it.
            game.Do("click Save");
            Game.EditSave("save.json", edit);
            // Going back to the menu and pressing Continue reloads from the edited file, so the
            // edits become the running state.
            Play(game, "click MainMenu", "click Continue");
            return game;
        }

        private static JObject Save(string name)
        {
            return JObject.Parse(File.ReadAllText(Game.SaveFile(name)));
        }

        /// <summary>
        /// Read fresh on each use, so it reflects the mixer after the latest command.
        /// </summary>
        private static MS Music => AudioManager.Instance.MusicMixerState;

        [Fact]
        public void FifthTurnEndsTheDayAndTheNextDayStarts()
        {
            var stock = new int[21];
            stock[(int)GamePieces.Chalk] = 1;
            var game = Continued(s => { s["Player"]["TurnsRemaining"] = 1; s["KidVisible"][0] = false; s["MomVisible"] = false; s["StoreInventory"] = new JArray(stock); });
            // With KidVisible[0] cleared, Blythe is missing from the playground until the next
            // day.
            Assert.DoesNotContain("Blythe", Game.Buttons(Play(game, "click Playground")));
            // SkipDay only asks for confirmation; CancelSkip backs out without ending the day.
            Assert.Contains("ConfirmSkip", Game.Buttons(Play(game, "click Map", "click SkipDay")));
            // With one turn left, this purchase spends the last turn, so the chat that follows
            // ends the day.
            Play(game, "click CancelSkip", "click Downtown", "click Dean", "click Dialogue", "click BuyChalk", "click Leave");
            Assert.Contains("DayEnd: The day is over.", Through(game));
            var outro = game.Do("wait 3");
            Assert.Contains("That's all for today", outro);
            Assert.Contains("Janey", Game.Buttons(outro));
            // Two clicks through the outro and one second of waiting reach day 2's intro.
            var nextDay = Play(game, "click Dialogue", "click Dialogue", "wait 1");
            Assert.Contains("It's day 2", nextDay);
            Assert.Contains("CalendarDay: Day 2", nextDay);
            Assert.NotNull(GameObject.Find("DayIntroSlideshow"));
            Assert.Contains("Hours: 5 hours left", Through(game));
            Assert.Contains("Blythe", Game.Buttons(Play(game, "click Playground")));
            Assert.Contains("Mom", Game.Buttons(Play(game, "click Map", "click Home")));
            Assert.True(StoreInventoryManager.Instance.GetCurrentStock().Sum() > 0);
            // Both the autosave and the day-start save are rewritten for day 2.
            Assert.Equal(2, (int)Save("autosave.json")["Player"]["CurrentDay"]);
            Assert.Equal(2, (int)Save("daystart.json")["Player"]["CurrentDay"]);
        }

        [Fact]
        public void SaveContinueRestartDayAndTheBrowser()
        {
            var game = Game.ToDayOneMap();
            Play(game, "click Downtown", "click Dean", "click Dialogue", "click BuyChalk", "click Leave");
            Through(game);
            // One store visit spends one of the five turns, and the autosave is already written by
            // the end of that chat.
            Assert.Equal(4, (int)Save("autosave.json")["Player"]["TurnsRemaining"]);
            Play(game, "click CloseWatch", "click Save", "click MainMenu");
            var continued = game.Do("click Continue");
            Assert.Contains("Money: $0.20", continued);
            Assert.Contains("Hours: 4 hours left", continued);
            // The reloaded state no longer offers chalk at Dean's.
            Assert.DoesNotContain("BuyChalk", Game.Buttons(Play(game, "click Downtown", "click Dean")));
            Play(game, "click Leave", "click Map", "click SkipDay", "click ConfirmSkip");
            Through(game);
            // Money drops from $0.20 to $0.10, so the frisbee costs ten cents.
            Assert.Contains("Money: $0.10", Play(game, "click Downtown", "click Dean", "click Dialogue", "click BuyFrisbee", "click Leave"));
            Through(game);
            // RestartDay goes back to the start of day 2: the frisbee money returns ($0.20) and
            // the hours reset to 5.
            var restarted = game.Do("click RestartDay");
            Assert.Contains("Money: $0.20", restarted);
            Assert.Contains("Hours: 5 hours left", restarted);
            var browser = Play(game, "click MainMenu", "click LoadGame");
            // One SaveFileText line per entry; three entries are expected in the browser.
            Assert.Equal(3, browser.Split('\n').Count(l => l.StartsWith("SaveFileText: ")));
            // The first entry loads the save made on day 1 with 4 hours left.
            Assert.Contains("Hours: 4 hours left", game.Do("click SaveFileButton(Clone) 1"));
        }

        [Fact]
        public void DayThreeEndsWithTheBabyPicturesAndAQuarter()
        {
            var game = Continued(s => { s["Player"]["CurrentDay"] = 3; s["Player"]["TurnsRemaining"] = 2; });
            // Skipping day 3 and clicking through two lines of chat brings up the baby pictures.
            var pictures = Play(game, "click SkipDay", "click ConfirmSkip", "click Dialogue", "click Dialogue");
            Assert.Contains("Baby1", Game.Buttons(pictures));
            Assert.Equal(MS.DayThreeCutscene, Music);
            // The three pictures are clicked in order before the quarter message shows.
            Assert.Contains("Mom left you a quarter", Play(game, "click Baby1", "click Baby2", "click Baby3"));
            var dayFour = Play(game, "click Dialogue", "click Dialogue");
            Assert.Contains("It's day 4", dayFour);
            // Day 4 opens with the quarter already counted in the $0.50.
            Assert.Contains("Money: $0.50", dayFour);
        }

        [Fact]
        public void DaySixGoodbyesBringMomAndTheEnd()
        {
            var game = Continued(s =>
            {
                s["Player"]["CurrentDay"] = 6;
                // History keys are day numbers, so Blythe is marked complete on day 2 and, next
                // line, Blythe and Harold on day 4.
                s["History"]["2"]["FriendshipComplete"] = new JArray("Blythe");
                s["History"]["4"]["FriendshipComplete"] = new JArray("Blythe", "Harold");
            });
            // Mom stays off the home screen until every goodbye is done.
            Assert.DoesNotContain("Mom", Game.Buttons(Play(game, "click Home")));
            Play(game, "click Map", "click Playground");
            // The list mixes kids with Map and place buttons that move between screens; a click
            // that opens a chat gets two dialogue clicks, Dean also needs Leave to close the
            // store, and "look" otherwise just refreshes.
            foreach (var kid in new[] { "Blythe", "AnthonyAmber", "Jimmy", "Map", "Downtown", "Donna", "Harold", "Dean", "Map", "KimmysHome", "Janey", "Linda", "Map" })
            {
                if (game.Do("click " + kid).Contains("Dialogue: ")) Play(game, "click Dialogue", "click Dialogue", kid == "Dean" ? "click Leave" : "look");
            }
            Assert.Contains("Mom", Game.Buttons(Play(game, "click Home")));
            game.Do("click Mom");
            Assert.Contains("scene: End", Through(game));
            var finished = 0;
            // The listener is added after the end scene has loaded, so finished counts only the
            // end slideshow's completion.
            UnityEngine.Object.FindObjectOfType<SlideshowPlayer>().OnFinish.AddListener(() => finished++);
            Assert.Equal(MS.End, Music);
            var persistent = JObject.Parse(File.ReadAllText(Game.SaveFile("persistent.json")))["Persistent"];
            Assert.Equal(1, (int)persistent["CompletePlaythroughs"]);
            // Stickers are indexed by day: Blythe completed on days 2 and 4 gives 1 at indexes 2
            // and 4; Harold only on day 4 gives the single 1 at index 4.
            Assert.Equal(new[] { 0, 0, 1, 0, 1 }, persistent["StickersBlythe"].ToObject<int[]>());
            Assert.Equal(new[] { 0, 0, 0, 0, 1 }, persistent["StickersHarold"].ToObject<int[]>());
            // Finishing a playthrough deletes all three run saves; only persistent.json remains.
            Assert.DoesNotContain(new[] { "save.json", "autosave.json", "daystart.json" }, f => File.Exists(Game.SaveFile(f)));
            Assert.Contains("scene: Menu", game.Do("wait 16"));
            // After 16 seconds the slideshow has finished exactly once and the menu scene is
            // loaded.
            Assert.Equal(1, finished);
        }

        [Fact]
        public void PlaydateWithAFriendOfTheDayIsRecorded()
        {
            // Blythe and Janey are marked complete in day 0's history, and friends 0 and 1 are
            // set.
            var game = Continued(s => { s["History"]["0"]["FriendshipComplete"] = new JArray("Blythe", "Janey"); s["Player"]["Friends"] = new JArray(0, 1); });
            // Playdates are switched on before the day ends so the playdate choice appears.
            GameManager.Instance.EnablePlaydates = true;
            Play(game, "click SkipDay", "click ConfirmSkip");
            var select = Game.Buttons(Through(game));
            Assert.Contains("PlaydateJaney", select);
            Assert.Contains("PlaydateBlythe", select);
            // Jimmy, not in that history, is not offered.
            Assert.DoesNotContain("PlaydateJimmy", select);
            game.Do("click PlaydateJaney");
            Assert.Contains("It's day 2", Through(game));
            // Split gives one more piece than there are matches, so 2 means the line appeared
            // exactly once.
            Assert.Equal(2, ChatManager.Instance.History.text.Split("That was so much fun!").Length);
            game.Do("click Save");
            // The playdate is stored under history key "0" with Janey as its first kid.
            Assert.Equal("Janey", (string)Save("save.json")["History"]["Playdates"]["0"]["Kids"][0]);
        }

        [Fact]
        public void StuckHelperShowsTheDogUntilTheNextDay()
        {
            // Three turns, no stock and Mom hidden put the player in the stuck state, so the dog
            // shows right after loading.
            var game = Continued(s => { s["Player"]["TurnsRemaining"] = 3; s["MomVisible"] = false; s["StoreInventory"] = new JArray(new int[21]); });
            Assert.Contains("Dogglet: Woof!", game.Do("look"));
            Play(game, "click SkipDay", "click ConfirmSkip");
            Through(game);
            Assert.DoesNotContain("Dogglet", game.Do("look"));
            // A new day clears the stuck flag as well as hiding the dog.
            Assert.False(PlayerStuckChecker.Instance.PlayerIsStuck);
        }

        [Fact]
        public void MusicFollowsTheGameAndVolumesReachTheMixer()
        {
            var game = Game.Start();
            // Each pair is a command and the mixer state expected right after it.
            var steps = new (string Command, MS State)[]
            {
                ("look", MS.MainMenu), ("click NewGame", MS.NewGameCutscene),
                ("wait 20", MS.Interstitial), ("click Dialogue", MS.Interstitial),
                ("click Dialogue", MS.Interstitial), ("click KimmysHome", MS.Interstitial),
                ("click KimmysMom", MS.Interstitial), ("click Dialogue", MS.Interstitial),
                ("click Dialogue", MS.Interstitial), ("wait 5", MS.DayLoop),
                ("click Dialogue", MS.DayLoop), ("click Dialogue", MS.DayLoop),
                ("click Playground", MS.Playground), ("click Map", MS.DayLoop),
                ("click Downtown", MS.Downtown), ("click Dean", MS.Downtown),
                ("click Dialogue", MS.Shop), ("click Leave", MS.Downtown),
                ("click Map", MS.DayLoop), ("click SkipDay", MS.DayLoop),
                ("click ConfirmSkip", MS.Outro), ("wait 3", MS.Interstitial),
                ("click Dialogue", MS.Interstitial), ("click Dialogue", MS.Intro),
                ("wait 3", MS.DayLoop),
            };
            foreach (var step in steps)
            {
                game.Do(step.Command);
                // The failure message names the command and the state actually found.
                Assert.True(step.State == Music, step.Command + ": " + Music);
            }
            Play(game, "click Options", "slide MusicVolume -20", "slide AmbientVolume -10");
            AudioManager.Instance.MasterMixer.GetFloat("MusicVolume", out var music);
            AudioManager.Instance.MasterMixer.GetFloat("AmbientVolume", out var ambient);
            // The slider values reach the mixer parameters unchanged.
            Assert.Equal((-20f, -10f), (music, ambient));
        }

        [Fact]
        public void SaveThenLoadRestoresEveryPart()
        {
            var game = Game.ToDayOneMap();
            var gm = GameManager.Instance;
            // Each of the following lines changes a different part of the saved state, so the
            // round trip below covers all of them.
            gm.UserInfo.Money = 7;
            gm.UserInfo.TurnsRemaining = 3;
            gm.UserInfo.GamePieces[2] = 2;
            gm.UserInfo.UsedStoreToday = true;
            gm.AddFriend(CN.Janey);
            gm.UpdateFriendshipCompleteForDay(CN.Janey);
            gm.UpdateInteractionHistory(CN.Donna);
            gm.UpdatePlaydateHistory(new PlaydateManager.PlaydateInfo { InvolvedKids = new List<CN> { CN.Janey, CN.Linda }, Date = 2 });
            gm.UpdateViewedDialogueFiles("day1_janey_intro");
            gm.GetKidByName(CN.Janey).GamesKnown[3] = true;
            StoreInventoryManager.Instance.CurrentStock[0] = 0;
            ExploreView.Instance.HideKid(CN.Blythe);
            gm.TheMoms.gameObject.SetActive(false);
            game.Do("click Save");
            var before = Save("save.json");
            Play(game, "click MainMenu", "click Continue", "click Save");
            var after = Save("save.json");
            // SaveTime differs between the two writes, so it is dropped before comparing.
            before.Remove("SaveTime");
            after.Remove("SaveTime");
            // Saving, reloading and saving again must give byte-identical JSON apart from the
            // time.
            Assert.Equal(before.ToString(), after.ToString());
            Assert.Equal(2, (int)after["History"]["Playdates"]["0"]["Date"]);
            Assert.Equal(new[] { "Janey", "Linda" }, after["History"]["Playdates"]["0"]["Kids"].ToObject<string[]>());
            Assert.False(ExploreView.Instance.KidButtons[(int)CN.Blythe].activeSelf);
            Assert.False(gm.TheMoms.gameObject.activeSelf);
        }

        [Fact]
        public void ASaveListingMoreGamesForAKidStillLoadsTheOtherKids()
        {
            // Blythe's list gets one entry more than it had; Janey's Yahtzee flag must still load
            // despite it.
            Continued(s => { s["Blythe"] = new JArray(s["Blythe"].Append(true)); s["Janey"][(int)KidDictionary.Games.Game.Yahtzee] = true; });
            Assert.True(GameManager.Instance.GetKidByName(CN.Janey).GamesKnown[(int)KidDictionary.Games.Game.Yahtzee]);
        }

        [Fact]
        public void ContinueTakesTheNewestSaveAndRestartDayTheDayStart()
        {
            Game.ToDayOneMap().Do("click Save");
            var files = new[] { "save.json", "autosave.json", "daystart.json" };
            for (var i = 0; i < files.Length; i++)
            {
                // Gives 11, 22 and 33 cents; the manual save keeps the current time while the
                // autosave is an hour older and the day-start save two hours older.
                var cents = 11 * (i + 1);
                Game.EditSave(files[i], s => { s["Player"]["Money"] = cents; s["Player"]["DidTutorial"] = true; });
                File.SetLastWriteTimeUtc(Game.SaveFile(files[i]), DateTime.UtcNow.AddHours(i == 0 ? 0 : -i));
            }
            // A fresh session reads the files already on disk.
            var game = new Session();
            // Continue picks the newest file, the manual save with $0.11, and RestartDay the
            // day-start save with $0.33.
            Assert.Contains("Money: $0.11", game.Do("click Continue"));
            Assert.Contains("Money: $0.33", game.Do("click RestartDay"));
        }

        [Fact]
        public void LoadingADayWithNoTurnsLeftEndsItAndTheNextDayResetsTheCounters()
        {
            // Loading with zero turns ends the day at once instead of waiting for a move.
            var game = Continued(s => { s["Player"]["TurnsRemaining"] = 0; s["Player"]["UsedStoreToday"] = true; });
            Assert.Contains("That's all for today", game.Do("look"));
            Through(game);
            var player = GameManager.Instance.UserInfo;
            // The next day resets turns to 5 and clears the store-used flag.
            Assert.Equal((2, 5, false), (player.CurrentDay, player.TurnsRemaining, player.UsedStoreToday));
            Assert.Equal((2, 5), (TurnHelper.Instance.Day, TurnHelper.Instance.TurnsRemaining));
        }

        [Fact]
        public void DaySixCountsHiddenKidsAndTheClerkBeforeMomComes()
        {
            var game = Continued(s =>
            {
                s["Player"]["CurrentDay"] = 6;
                s["Player"]["TurnsRemaining"] = 4;
                // The first six kid slots are hidden, the seventh visible.
                s["KidVisible"] = new JArray(false, false, false, false, false, false, true);
            });
            var chat = GameObject.Find("ChatManager");
            // Hidden kids already count as done; slot 6 (the visible kid) and slot 7 (the clerk)
            // start false.
            Assert.Equal(new[] { true, true, true, true, true, true, false, false }, DaySixManager.Instance.AllKids);
            // SendMessage calls DidTalkToCharacter on the ChatManager object, as a finished chat
            // would.
            chat.SendMessage("DidTalkToCharacter", "Clerk");
            Assert.True(DaySixManager.Instance.AllKids[7]);
            // Once the clerk is counted, Dean's button is disabled.
            Assert.False(DaySixManager.Instance.Dean.GetComponent<Button>().interactable);
            Assert.DoesNotContain("Mom", Game.Buttons(Play(game, "click Home")));
            // Talking to Linda completes the list, and Mom appears without changing screens.
            chat.SendMessage("DidTalkToCharacter", "Linda");
            Assert.Contains("Mom", Game.Buttons(game.Do("look")));
        }

        [Fact]
        public void PlayerIsStuckOnlyWithoutAUsefulPieceMoneyOrMom()
        {
            Game.ToDayOneMap();
            var player = GameManager.Instance.UserInfo;
            // Sets turns, money, Mom and the dice count and clears all other pieces on each call,
            // so cases don't leak into each other.
            bool Stuck(int turns, int money, bool mom, bool dice = false)
            {
                player.TurnsRemaining = turns;
                player.Money = money;
                GameManager.Instance.TheMoms.gameObject.SetActive(mom);
                Array.Clear(player.GamePieces);
                player.GamePieces[(int)GamePieces.Dice] = dice ? 1 : 0;
                return PlayerStuckChecker.Instance.PlayerStuck();
            }
            // Owning dice, having no turns, having money or Mom being visible each keep the player
            // from being stuck.
            Assert.False(Stuck(3, 0, false, dice: true));
            Assert.False(Stuck(0, 0, false));
            Assert.False(Stuck(3, 5, false));
            Assert.False(Stuck(3, 0, true));
            Assert.True(Stuck(3, 0, false));
            // With one turn left, money alone still counts as a way out.
            Assert.False(Stuck(1, 5, false));
            Assert.True(Stuck(1, 0, false));
            // Once every kid already knows Yahtzee, dice stop counting, and the same inputs that
            // were not stuck now are.
            GameManager.Instance.Kids.ForEach(kid => kid.GamesKnown[(int)KidDictionary.Games.Game.Yahtzee] = true);
            Assert.True(Stuck(3, 0, false, dice: true));
        }

        [Fact]
        public void EndSceneButtonReturnsToTheMenu()
        {
            // Starts directly in the end scene without playing through a week.
            var game = Game.Start("End");
            Assert.Contains("scene: Menu", game.Do("click MainMenu"));
        }
    }
}
