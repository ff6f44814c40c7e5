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
        private const string FirstLine = "I'm looking after Kimmy this week.";

        private static string[] Buttons(string screen)
        {
            var line = screen.Split('\n').Last(l => l.StartsWith("buttons: "));
            return line.Substring("buttons: ".Length).Split(", ", StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Shown(string screen, string name)
        {
            var line = screen.Split('\n').LastOrDefault(l => l.StartsWith(name + ": "));
            return line?.Substring(name.Length + 2);
        }

        private static JToken Options()
        {
            return JObject.Parse(File.ReadAllText(Game.SaveFile("options.json")))["Options"];
        }

        private static string Read(string options)
        {
            return JsonUtility.FromJson<OptionsJson>(options).Print();
        }

        [Fact]
        public void MainMenuStartsContinuesDeletesSavesAndQuits()
        {
            var game = Game.Start();
            var menu = Buttons(game.Do("look"));
            Assert.Contains("NewGame", menu);
            Assert.DoesNotContain("Continue", menu);
            Assert.Contains("scene: Intro", game.Do("click NewGame"));
            Assert.Contains("scene: Main", game.Do("wait 20"));

            game = new Session();
            menu = Buttons(game.Do("look"));
            Assert.Contains("Continue", menu);
            Assert.DoesNotContain("NewGame", menu);
            Assert.Contains("scene: Main", game.Do("click Continue"));

            game = new Session();
            game.Do("look");
            Assert.Contains("ConfirmText: Delete all save files?", game.Do("click DeleteSaves"));
            menu = Buttons(game.Do("click ConfirmDelete"));
            Assert.Contains("NewGame", menu);
            Assert.DoesNotContain("Continue", menu);
            Assert.False(File.Exists(Game.SaveFile("save.json")));
            Assert.Contains("scene: Intro", game.Do("click NewGame"));
            Assert.Contains("scene: Main", game.Do("click Skip"));

            game = new Session();
            game.Do("look");
            game.Do("click Quit");
            Assert.True(game.Ended);
        }

        [Fact]
        public void OptionsChangeTheGameAreSavedOnLeavingAndReset()
        {
            var game = Game.Start();
            game.Do("look");
            var defaults = Read(File.ReadAllText(Path.Combine(Game.Data, "Resources", "JSON", "options.json")));
            Assert.Equal(defaults, Read(Options().ToString()));

            game.Do("click Options");
            Assert.Contains("toggle SkipSeenDialogue on", game.Do("toggle SkipSeenDialogue"));
            game.Do("slide TextDelay 100");
            game.Do("slide AutoDelay 3000");
            game.Do("slide MusicVolume -20");
            AudioManager.Instance.MasterMixer.GetFloat("MusicVolume", out var music);
            Assert.Equal(-20f, music);
            Assert.Equal(20, (int)Options()["TextDelayMillis"]);

            game.Do("click NewGame");
            Assert.Equal(100, (int)Options()["TextDelayMillis"]);
            Assert.Equal(3000, (int)Options()["AutoModeDelayMillis"]);
            Assert.Equal(-20f, (float)Options()["VolumeMusic"]);
            Assert.True((bool)Options()["SkipSeenDialogue"]);
            var typing = Shown(game.Do("click Skip"), "Dialogue");
            Assert.StartsWith(typing, FirstLine);
            Assert.True(typing.Length < FirstLine.Length / 2, typing);

            game = new Session();
            game.Do("look");
            game.Do("click Options");
            Assert.Contains("slider TextDelay 100 ", game.Do("look"));
            game.Do("click ResetOptions");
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
            Assert.False(File.Exists(Game.SaveFile("autosave.json")));
            Assert.Equal(FirstLine, Shown(screen, "Dialogue"));
            Assert.Equal("Dana", Shown(screen, "Name"));

            game.Do("click Dialogue");
            Assert.Contains("KimmysHome", Buttons(game.Do("click Dialogue")));
            Assert.Contains("KimmysMom", Buttons(game.Do("click KimmysHome")));
            Assert.Equal("Kimmy's Mom", Shown(game.Do("click KimmysMom"), "Name"));
            game.Do("click Dialogue");
            game.Do("click Dialogue");
            Assert.True(GameManager.Instance.UserInfo.DidTutorial);
            Assert.True((bool)JObject.Parse(File.ReadAllText(Game.SaveFile("autosave.json")))["Player"]["DidTutorial"]);

            Assert.StartsWith("Good morning, Kimmy! It's day 1.", Shown(game.Do("wait 5"), "Dialogue"));
            game.Do("click Dialogue");
            screen = game.Do("click Dialogue");
            Assert.Equal("5 hours left", Shown(screen, "Hours"));
            Assert.Contains("Playground", Buttons(screen));
        }

        [Fact]
        public void DeleteSavesKeepsOptionsAndPersistentData()
        {
            var game = Game.Start();
            game.Do("click NewGame");
            game.Do("click Skip");
            File.Copy(Game.SaveFile("save.json"), Game.SaveFile("autosave.json"));
            File.Copy(Game.SaveFile("save.json"), Game.SaveFile("save.json.bak"));

            game = new Session();
            game.Do("look");
            game.Do("click DeleteSaves");
            game.Do("click ConfirmDelete");
            var left = Directory.GetFiles(Path.GetDirectoryName(Game.SaveFile("save.json"))).Select(Path.GetFileName).OrderBy(f => f);
            Assert.Equal(new[] { "options.json", "persistent.json" }, left);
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

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OnlyASaveWithoutTheTutorialStartsIt(bool didTutorial)
        {
            var game = Game.Start();
            game.Do("click NewGame");
            game.Do("click Skip");
            foreach (var file in new[] { "save.json", "daystart.json" })
                Game.EditSave(file, save => save["Player"]["DidTutorial"] = didTutorial);

            game = new Session();
            game.Do("look");
            var screen = game.Do("click Continue");
            Assert.Equal(!didTutorial, screen.Contains(FirstLine));
        }
    }
}
