/*
 * Checks the way from launch to day 1's map. It covers which menu buttons show with and without
 * saves, how options apply and when they reach options.json, the tutorial and the save files it
 * writes, auto-mode timing, and that a save marked past the tutorial skips it. Each new Session
 * reopens the game on the same save folder Game.Start made, which is how settings, saves and
 * playtime are checked across runs.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace PlayerHost.Tests
{
    /// The way from the menu to day 1: main menu, options, new game and tutorial.
    public class MenuTests
    {
        /// <summary>
        /// Dana's first tutorial line, used both to check typing speed and to check that continuing
        /// a finished tutorial never shows it.
        /// </summary>
        private const string FirstLine = "I'm looking after Kimmy this week.";

        private static JToken Options()
        {
            // The options block as last written to the save folder's options.json.
            return JObject.Parse(File.ReadAllText(Game.SaveFile("options.json")))["Options"];
        }

        private static string Read(string options)
        {
            // Parses and prints options, so the data folder's defaults and the saved block compare
            // through the same printed form.
            return JsonUtility.FromJson<OptionsJson>(options).Print();
        }

        [Fact]
        public void MainMenuStartsContinuesDeletesSavesAndQuits()
        {
            var game = Game.Start();
            var menu = Game.Buttons(game.Do("look"));
            Assert.Contains("NewGame", menu);
            Assert.DoesNotContain("Continue", menu);
            Assert.Contains("scene: Intro", game.Do("click NewGame"));
            // Waiting 20 lets the intro play through into the Main scene.
            Assert.Contains("scene: Main", game.Do("wait 20"));

            // A new Session on the same save folder now offers Continue instead of NewGame.
            game = new Session();
            menu = Game.Buttons(game.Do("look"));
            Assert.Contains("Continue", menu);
            Assert.DoesNotContain("NewGame", menu);
            Assert.Contains("scene: Main", game.Do("click Continue"));

            game = new Session();
            game.Do("look");
            Assert.Contains("ConfirmText: Delete all save files?", game.Do("click DeleteSaves"));
            menu = Game.Buttons(game.Do("click ConfirmDelete"));
            Assert.Contains("NewGame", menu);
            Assert.DoesNotContain("Continue", menu);
            var left = Directory.GetFiles(Path.GetDirectoryName(Game.SaveFile("save.json"))).Select(Path.GetFileName).OrderBy(f => f);
            // Deleting saves keeps only options.json and persistent.json.
            Assert.Equal(new[] { "options.json", "persistent.json" }, left);
            Assert.Contains("scene: Intro", game.Do("click NewGame"));
            // Skip leaves the intro at once instead of waiting.
            Assert.Contains("scene: Main", game.Do("click Skip"));

            game = new Session();
            game.Do("look");
            game.Do("click Quit");
            Assert.True(game.Ended);
        }

        [Fact]
        public void OptionsChangeTheGameAreSavedOnQuitAndReset()
        {
            var game = Game.Start();
            game.Do("look");
            var defaults = Read(File.ReadAllText(Path.Combine(Game.Data, "Resources", "JSON", "options.json")));
            // A first launch writes options.json with the default values.
            Assert.Equal(defaults, Read(Options().ToString()));

            game.Do("click Options");
            Assert.Contains("toggle SkipSeenDialogue on", game.Do("toggle SkipSeenDialogue"));
            game.Do("slide TextDelay 100");
            game.Do("slide AutoDelay 3000");
            game.Do("slide MusicVolume -20");
            AudioManager.Instance.MasterMixer.GetFloat("MusicVolume", out var music);
            Assert.Equal(-20f, music);
            // Volume applies at once, but options.json still holds the default text delay of 20
            // until Quit writes the new values.
            Assert.Equal(20, (int)Options()["TextDelayMillis"]);

            game.Do("click Quit");
            Assert.Equal(100, (int)Options()["TextDelayMillis"]);
            Assert.Equal(3000, (int)Options()["AutoModeDelayMillis"]);
            Assert.Equal(-20f, (float)Options()["VolumeMusic"]);
            Assert.True((bool)Options()["SkipSeenDialogue"]);

            game = new Session();
            game.Do("look");
            game.Do("click Options");
            // The next launch reads the saved options back into the sliders.
            Assert.Contains("slider TextDelay 100 ", game.Do("look"));
            game.Do("click CloseOptions");
            game.Do("click NewGame");
            var typing = Game.Shown(game.Do("click Skip"), "Dialogue");
            Assert.StartsWith(typing, FirstLine);
            // With a delay of 100, the shown text is a prefix of the first line and under half its
            // length right after Skip.
            Assert.True(typing.Length < FirstLine.Length / 2, typing);
            game.Do("quit");
            // Quitting also records play time in persistent.json.
            Assert.True((float)JObject.Parse(File.ReadAllText(Game.SaveFile("persistent.json")))["Persistent"]["Playtime"] > 0);

            game = new Session();
            game.Do("look");
            game.Do("click Options");
            game.Do("click ResetOptions");
            // Reset brings the text delay back to 20 and writes the defaults to options.json.
            Assert.Contains("slider TextDelay 20 ", game.Do("look"));
            Assert.Equal(defaults, Read(Options().ToString()));
        }

        [Fact]
        public void NewGamePlaysTheTutorialIntoDayOne()
        {
            var game = Game.Start();
            game.Do("click NewGame");
            var screen = game.Do("wait 20");
            Assert.True(File.Exists(Game.SaveFile("save.json")));
            Assert.True(File.Exists(Game.SaveFile("daystart.json")));
            // Starting the tutorial writes save and daystart, while autosave appears only once the
            // tutorial ends.
            Assert.False(File.Exists(Game.SaveFile("autosave.json")));
            Assert.Equal(FirstLine, Game.Shown(screen, "Dialogue"));
            Assert.Equal("Dana", Game.Shown(screen, "Name"));

            game.Do("click Dialogue");
            Assert.Contains("KimmysHome", Game.Buttons(game.Do("click Dialogue")));
            Assert.Contains("KimmysMom", Game.Buttons(game.Do("click KimmysHome")));
            Assert.Equal("Kimmy's Mom", Game.Shown(game.Do("click KimmysMom"), "Name"));
            game.Do("click Dialogue");
            game.Do("click Dialogue");
            Assert.True(GameManager.Instance.UserInfo.DidTutorial);
            // Finishing the tutorial both sets DidTutorial and writes it into autosave.json.
            Assert.True((bool)JObject.Parse(File.ReadAllText(Game.SaveFile("autosave.json")))["Player"]["DidTutorial"]);

            Assert.StartsWith("Good morning, Kimmy! It's day 1.", Game.Shown(game.Do("wait 5"), "Dialogue"));
            game.Do("click Dialogue");
            screen = game.Do("click Dialogue");
            Assert.Equal("5 hours left", Game.Shown(screen, "Hours"));
            Assert.Contains("Playground", Game.Buttons(screen));
        }

        [Theory]
        [InlineData(500, true)]
        [InlineData(5000, false)]
        public void AutoModeWaitsTheAutoDelay(int delay, bool advanced)
        {
            var game = Game.Start();
            game.Do("look");
            game.Do("click Options");
            game.Do("slide AutoDelay " + delay);
            game.Do("click NewGame");
            game.Do("click Skip");
            var screen = game.Do("click Auto") + game.Do("wait 1");
            Assert.Equal(advanced, screen.Contains("Let's go to my house first, Dana!"));
        }

        [Fact]
        public void ASaveWithTheTutorialDoneDoesNotStartItAgain()
        {
            var game = Game.Start();
            game.Do("click NewGame");
            game.Do("click Skip");
            foreach (var file in new[] { "save.json", "daystart.json" })
                Game.EditSave(file, save => save["Player"]["DidTutorial"] = true);

            game = new Session();
            game.Do("look");
            var screen = game.Do("click Continue");
            Assert.DoesNotContain(FirstLine, screen);
        }
    }
}
