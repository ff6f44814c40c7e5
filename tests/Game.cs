using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlayerHost.Tests
{
    /// Starts the player on a copy of the game's data and an empty save folder, as a user would start it.
    public static class Game
    {
        /// <summary>
        /// Walks up from the test binaries to the folder holding Assembly-CSharp.csproj; if none is
        /// found, dir is null and this throws.
        /// </summary>
        public static readonly string RepoSource = FindSource();

        public static string Data { get; private set; }

        public static string Saves { get; private set; }

        /// <summary>
        /// One root per process. Data and Saves are static, so tests run one at a time (see the
        /// assembly attribute).
        /// </summary>
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "dana-tests-" + Environment.ProcessId);

        public static Session Start(string scene = "Menu")
        {
            // Deletes every earlier copy from this process, so only the latest session's files
            // exist.
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            var root = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Data = Path.Combine(root, "src");
            Saves = Path.Combine(root, "saves");
            Copy(Path.Combine(RepoSource, "Resources"), Path.Combine(Data, "Resources"));
            Directory.CreateDirectory(Saves);
            // Points the game's data and save paths at the copy.
            Application.dataPath = Data;
            Application.persistentDataPath = Saves;
            // A fixed seed so random rolls repeat from run to run.
            UnityEngine.Random.InitState(0);
            return new Session(scene);
        }

        /// Plays a new game through the tutorial to day 1's map.
        public static Session ToDayOneMap()
        {
            var game = Start();
            // The tutorial's fixed click path; the waits cover its timed parts.
            foreach (var command in new[] { "click NewGame", "wait 20", "click Dialogue", "click Dialogue", "click KimmysHome", "click KimmysMom",
                "click Dialogue", "click Dialogue", "wait 5", "click Dialogue", "click Dialogue" })
            {
                game.Do(command);
            }
            return game;
        }

        /// The buttons that can be clicked on a printed screen.
        public static string[] Buttons(string screen)
        {
            // Reads the last "buttons: " line, so with several screens concatenated the latest
            // wins; Last throws if none exists.
            return screen.Split('\n').Last(l => l.StartsWith("buttons: ")).Substring("buttons: ".Length).Split(", ", StringSplitOptions.RemoveEmptyEntries);
        }

        /// What a printed screen last shows in the text NAME, or null.
        public static string Shown(string screen, string name)
        {
            return screen.Split('\n').LastOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);
        }

        public static string SaveFile(string name)
        {
            // Saves go under the "Default" folder.
            return Path.Combine(Saves, "Default", name);
        }

        /// Changes a save file the way a later point of the game would have written it.
        public static void EditSave(string name, Action<JObject> edit)
        {
            var path = SaveFile(name);
            var save = JObject.Parse(File.ReadAllText(path));
            edit(save);
            File.WriteAllText(path, save.ToString());
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            // The target tree is new, so File.Copy never has to overwrite.
            foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        private static string FindSource()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "src");
        }
    }
}
