/*
 * Drives the designers' chat editor through a text command session: Game.Start opens a scene, and
 * each Do sends a command such as look, click, pick, type, toggle or key and returns the screen as
 * text, which Game.Shown and Game.Buttons read. The checks fall on three things: that screen text,
 * the editor's in-memory CurrentTable, and the JSON tables on disk, which Read parses afresh each
 * time. Most tests open clerk_outro.json through OpenClerkOutro, and two rewrite that file on disk
 * before the editor loads it. One test runs the aggregate command in the Main scene instead.
 */
using System;
using System.IO;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Table = ChatManagerExtensions.ChatLineTable;

namespace PlayerHost.Tests
{
    /// The designers' chat editor (scene ChatEditor) and the table checks run in Main.
    public class ChatEditorTests
    {
        /// <summary>
        /// The single line clerk_outro.json holds before any edit; later asserts expect it on
        /// screen, in the preview, in the backup and in the aggregate output.
        /// </summary>
        private const string ClerkLine = "Thanks for shopping! Come again.";

        private static string Folder => Path.Combine(Game.Data, "Resources", "JSON", "ChatTables");

        /// <summary>
        /// Parses the file with JsonUtility on every call, so it shows what is on disk, apart from
        /// the editor's table that Current returns.
        /// </summary>
        private static Table Read(string file)
        {
            return JsonUtility.FromJson<Table>(File.ReadAllText(Path.Combine(Folder, file)));
        }

        /// <summary>
        /// The editor's live table, which edits change before anything is saved: the asserts below
        /// read it without a Save click.
        /// </summary>
        private static Table Current => Singleton<ChatEditor>.Instance.CurrentTable;

        /// The editor with clerk_outro.json open: the only file of the Clerk category.
        private static Session OpenClerkOutro()
        {
            var game = Game.Start("ChatEditor");
            game.Do("look");
            game.Do("pick CategorySelect 10");
            return game;
        }

        /// <summary>
        /// Reads the Image colour of the first object named after the field; First throws if no
        /// object has that name.
        /// </summary>
        private static Color Background(string field)
        {
            return Host.Objects.First(o => o.name == field).GetComponent<Image>().color;
        }

        [Fact]
        public void ListFilterStepAndPreviewTables()
        {
            var game = Game.Start("ChatEditor");
            game.Do("look");
            game.Do("click ListAll");
            var names = Singleton<ChatEditor>.Instance.FileDropdown.options.Select(o => o.text).ToList();
            // Sorting both sides makes the check ignore dropdown order; Directory.GetFiles without
            // a search option looks only at the top folder, so files under backup are not expected
            // in the list.
            Assert.Equal(Directory.GetFiles(Folder, "*.json").Select(Path.GetFileName).OrderBy(f => f), names.OrderBy(f => f));
            var screen = game.Do("look");
            Assert.Equal(names[0], Game.Shown(screen, "FileDropdownLabel"));
            // The Lines input shows the table's Text entries joined by a literal backslash and n,
            // not by a line break.
            Assert.Contains("input Lines \"" + string.Join("\\n", Read(names[0]).Text) + "\"", screen);

            var clerk = Read("clerk_outro.json");
            clerk.NotificationLines = new[] { 0 };
            File.WriteAllText(Path.Combine(Folder, "clerk_outro.json"), JsonUtility.ToJson(clerk));
            game.Do("pick CategorySelect 6");
            game.Do("pick CategorySelect 10");
            screen = game.Do("look");
            Assert.Equal("clerk_outro.json", Game.Shown(screen, "FileDropdownLabel"));
            Assert.Contains("input CustomMessage \"\"", screen);
            Assert.Contains("input Names \"Dean\"", screen);
            Assert.Contains("input LineText \"" + ClerkLine + "\"", screen);
            Assert.Contains("toggle FlagUseTurn on", screen);
            var preview = Game.Shown(screen, "Preview");
            Assert.Contains("<color=green>[dean]</color>", preview);
            Assert.Contains("<color=lime><i>Neutral</i></color>", preview);
            Assert.Contains("0 <b>DEAN:</b> <color=magenta><i>Notifies</i></color>\\n      " + ClerkLine, preview);

            game.Do("pick CategorySelect 1");
            // Category 1 with person 1 lists the day1_blythe_ files; NextFile and PreviousFile
            // step between them, and Shift with Right goes forward like NextFile.
            game.Do("pick PersonSelect 1");
            var first = Game.Shown(game.Do("look"), "FileDropdownLabel");
            Assert.StartsWith("day1_blythe_", first);
            var next = Game.Shown(game.Do("click NextFile"), "FileDropdownLabel");
            Assert.StartsWith("day1_blythe_", next);
            Assert.NotEqual(first, next);
            Assert.Equal(first, Game.Shown(game.Do("click PreviousFile"), "FileDropdownLabel"));
            Assert.Equal(next, Game.Shown(game.Do("key Shift Right"), "FileDropdownLabel"));
        }

        [Fact]
        public void FieldsAndLineEditorChangeTheTable()
        {
            var game = OpenClerkOutro();
            // A backslash and n inside a typed value splits the field into entries, as the
            // two-entry arrays asserted below show.
            game.Do("type Lines Thanks!\\nBye.");
            game.Do("type Names Dean\\nDana");
            game.Do("type MoodB 1\\n0");
            game.Do("type MoodC 1\\n1");
            game.Do("type MoodD 0\\n1");
            game.Do("type SpriteC dean\\nkimmy");
            game.Do("type Description Edited.");
            game.Do("type CustomMessage DidTalkToCharacter");
            game.Do("type CustomMessageParam Dean");
            game.Do("type Friends blythe, janey");
            game.Do("type Enemies jimmy");
            game.Do("type Notifications 1");
            game.Do("toggle FlagStore");
            game.Do("toggle FlagUseTurn");
            var table = Current;
            Assert.Equal(new[] { "Thanks!", "Bye." }, table.Text);
            Assert.Equal(new[] { "Dean", "Dana" }, table.Name);
            Assert.Equal(new[] { 1, 0 }, table.LeftMoodB);
            Assert.Equal(new[] { "dean", "kimmy" }, table.RightSpriteC);
            Assert.Equal(("Edited.", "DidTalkToCharacter", "Dean"), (table.description, table.CustomEventMessage, table.CustomEventParamString));
            Assert.Equal(new[] { "blythe", "janey" }, table.Friends);
            Assert.Equal(new[] { "jimmy" }, table.Enemies);
            Assert.Equal(new[] { 1 }, table.NotificationLines);
            Assert.Equal(new[] { 6, 7 }, table.EventFlags);

            // Mood column A was never typed, so it has one entry against two lines: its count
            // reads 1 and its field shows BadColor while SpriteA shows GoodColor; typing two MoodA
            // values turns it good.
            Assert.Contains("MoodACount: 1", game.Do("look"));
            var counter = UnityEngine.Object.FindObjectOfType<LineCounter>();
            Assert.Equal(counter.BadColor, Background("MoodA"));
            Assert.Equal(counter.GoodColor, Background("SpriteA"));
            game.Do("type MoodA 1\\n1");
            Assert.Equal(counter.GoodColor, Background("MoodA"));

            // LineNumber is one-based: 1 is the first line, and NextLine then shows the second,
            // Bye.; the Left and Right keys step back and forward the same way.
            game.Do("type LineNumber 1");
            game.Do("click NextLine");
            Assert.Contains("input LineText \"Bye.\"", game.Do("look"));
            game.Do("key Left");
            Assert.Contains("input LineText \"Thanks!\"", game.Do("look"));
            game.Do("key Right");
            Assert.Contains("input LineName \"Dana\"", game.Do("look"));
            game.Do("type LineText See you.");
            game.Do("click HappySpeaking");
            Assert.Equal("See you.", Current.Text[1]);
            Assert.Equal(2, Current.LeftMoodB[1]);
            game.Do("key Up");
            Assert.Equal(4, Current.LeftMoodB[1]);
            game.Do("key Down");
            Assert.Equal(2, Current.LeftMoodB[1]);

            game.Do("click InsertLineAfter");
            Assert.Equal(new[] { "Thanks!", "See you.", "" }, Current.Text);
            Assert.Contains("input LineNumber \"3\"", game.Do("look"));
            game.Do("click DeleteLine");
            Assert.Equal(new[] { "Thanks!", "See you." }, Current.Text);
            game.Do("toggle AutoSave");
            game.Do("click NextLine");
            game.Do("click InsertLineBefore");
            Assert.Equal(new[] { "Thanks!", "", "See you." }, Current.Text);
            Assert.Contains("input LineNumber \"2\"", game.Do("look"));
        }

        [Fact]
        public void FieldsTakeBlankAndStrayEntries()
        {
            var game = OpenClerkOutro();
            // A trailing blank entry reads as 0, so 2 then blank gives {2, 0}; a stray trailing
            // comma is dropped, so 0, gives {0}.
            game.Do("type MoodA 2\\n");
            Assert.Equal(new[] { 2, 0 }, Current.LeftMoodA);
            game.Do("type Notifications 0,");
            Assert.Equal(new[] { 0 }, Current.NotificationLines);
            game.Do("type SpriteD ");
            game.Do("type LineNumber ");
            var screen = game.Do("look");
            Assert.Contains("input LineNumber \"1\"", screen);
            Assert.Contains("input LineSpriteD \"\"", screen);
        }

        [Fact]
        public void InsertAndDeleteKeepTheSpriteColumnsInLine()
        {
            var game = OpenClerkOutro();
            // Read goes to disk with no Save click, so inserting and deleting reach the file here;
            // the sprite columns grow and shrink with the lines, an empty RightSpriteD entry
            // landing ahead of dean after the insert, and the delete bringing back the one-entry
            // columns.
            game.Do("click InsertLineBefore");
            Assert.Equal(new[] { "", "dean" }, Read("clerk_outro.json").RightSpriteD);
            game.Do("click DeleteLine");
            var table = Read("clerk_outro.json");
            Assert.Equal(new[] { "kimmy" }, table.LeftSpriteA);
            Assert.Equal(new[] { "dean" }, table.RightSpriteD);
        }

        [Fact]
        public void ATableWithoutEventFlagsOpensWithItsLine()
        {
            var game = Game.Start("ChatEditor");
            game.Do("look");
            // JObject removes the EventFlags key outright, which a JsonUtility round trip would
            // write back; the file changes after the first look and before category 10 is picked,
            // so the editor opens the flagless table.
            var clerk = JObject.Parse(File.ReadAllText(Path.Combine(Folder, "clerk_outro.json")));
            clerk.Remove("EventFlags");
            File.WriteAllText(Path.Combine(Folder, "clerk_outro.json"), clerk.ToString());
            game.Do("pick CategorySelect 10");
            var screen = game.Do("look");
            Assert.Contains("toggle FlagUseTurn off", screen);
            Assert.Contains("input LineText \"" + ClerkLine + "\"", screen);
        }

        [Fact]
        public void SaveKeepsABackupAndNewFileCopiesTheTemplate()
        {
            var game = OpenClerkOutro();
            game.Do("type LineText Changed.");
            // Save writes the edited table and keeps the previous content as
            // backup/BACKUP_clerk_outro.json under the tables folder.
            game.Do("click Save");
            Assert.Equal(new[] { "Changed." }, Read("clerk_outro.json").Text);
            Assert.Equal(new[] { ClerkLine }, Read(Path.Combine("backup", "BACKUP_clerk_outro.json")).Text);

            game.Do("type NewFileName day7_new.json");
            // NewFile takes its name from NewFileName, copies template.json unchanged under that
            // name and opens the new file.
            var screen = game.Do("click NewFile");
            Assert.Equal("day7_new.json", Game.Shown(screen, "FileDropdownLabel"));
            Assert.Equal(File.ReadAllText(Path.Combine(Folder, "template.json")), File.ReadAllText(Path.Combine(Folder, "day7_new.json")));
            Assert.Contains("input Lines \"" + Read("template.json").Text[0] + "\"", game.Do("look"));
        }

        [Fact]
        public void AggregatePrintsEveryTablesLinesInMain()
        {
            var game = Game.Start("Main");
            game.Do("look");

            var said = game.Do("aggregate");
            // Each table prints as its full path, a blank line, then one row per line: speaker, a
            // colon, three tabs and the text, as Dean: followed by ClerkLine here.
            Assert.Contains(Path.Combine(Folder, "clerk_outro.json") + "\n\nDean:\t\t\t" + ClerkLine + "\n", said);
        }

        [Fact]
        public void SaveRefusesATableWhoseNamesAndLinesDiffer()
        {
            var game = OpenClerkOutro();
            var before = File.ReadAllText(Path.Combine(Folder, "clerk_outro.json"));
            // Two names against one line: Save leaves the file as it was and makes no backup
            // folder.
            game.Do("type Names Dean\\nDana");
            game.Do("click Save");
            Assert.Equal(before, File.ReadAllText(Path.Combine(Folder, "clerk_outro.json")));
            Assert.False(Directory.Exists(Path.Combine(Folder, "backup")));
        }

        [Fact]
        public void MoodButtonsFollowTheSpeakersMoodCount()
        {
            var game = OpenClerkOutro();
            game.Do("type Names Blythe");
            game.Do("type SpriteD blythe");
            var buttons = Game.Buttons(game.Do("type LineNumber 1"));
            Assert.Equal(4, buttons.Count(b => b.EndsWith("Speaking") && !b.EndsWith("NotSpeaking")));
        }
    }
}
