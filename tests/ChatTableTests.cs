/*
 * Checks the chat-table JSON files in a fresh copy of the game's data, and the `verify` command
 * that scans them. Rows lists every path the chat scripts build, with the event flags and custom
 * event message each table must carry. The first test loads each table through Resources and
 * compares it with its row. It then checks that the folder holds exactly those files plus
 * template, and runs verify expecting no errors. The other tests write broken or altered tables
 * into the copied folder before running verify, so each one starts from Game.Start to get an
 * untouched copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chat;
using KidDictionary;
using UnityEngine;
using Xunit;
using Table = ChatManagerExtensions.ChatLineTable;

namespace PlayerHost.Tests
{
    /// The chat tables of a whole playthrough, and the checks `verify` runs on them.
    public class ChatTableTests
    {
        /// <summary>
        /// Game.Data is reassigned by every Game.Start, so this path points into the current test's
        /// own temporary copy and is only meaningful after Start.
        /// </summary>
        private static string Folder => Path.Combine(Game.Data, "Resources", "JSON", "ChatTables");

        /// <summary>
        /// Reads from disk rather than through Resources, so it sees tables a test has just written
        /// or that `verify fix` has rewritten; the name is given without ".json".
        /// </summary>
        private static Table Read(string file)
        {
            return JsonUtility.FromJson<Table>(File.ReadAllText(Path.Combine(Folder, file + ".json")));
        }

        /// Every path the scripts build, with the flags (and custom event message) of its row in chat-flow.md.
        private static IEnumerable<(string Path, int[] Flags, string Message)> Rows()
        {
            // The first seven CharacterName values are cast as the kids; each of them gets per-day
            // and day-6 rows below.
            var kids = Enumerable.Range(0, 7).Select(k => (KidByName.CharacterName)k).ToList();
            yield return (TutorialChat.Path[TutorialChat.Category.PartOne], new[] { 13 }, null);
            // Flags are compared with SequenceEqual, so order matters: part two must list 18
            // before 14, not just contain both.
            yield return (TutorialChat.Path[TutorialChat.Category.PartTwo], new[] { 18, 14 }, null);
            // General intros run to day 6, but the per-kid loop stops at day 5 because day-6 kid
            // tables carry different flags and are listed after it.
            for (var day = 1; day <= 6; day++) yield return (GeneralChat.GetPath(GeneralChat.Category.Intro, day), new[] { 6 }, null);
            for (var day = 1; day <= 5; day++)
            {
                foreach (var kid in kids)
                {
                    yield return (KidChat.GetPath(kid, KidChat.Category.Intro, day), new[] { 0 }, null);
                    yield return (KidChat.GetPath(kid, KidChat.Category.Daily, day), new[] { 0 }, null);
                    yield return (KidChat.GetPath(kid, KidChat.Category.TeachGame, day), new[] { 2 }, null);
                    yield return (KidChat.GetPath(kid, KidChat.Category.TaughtGame, day), new[] { 4 }, null);
                    // Friend-success tables also get a StickerGetLines check of exactly {0},
                    // matched in the test by the "friendsuccess" path suffix.
                    yield return (KidChat.GetPath(kid, KidChat.Category.FriendSuccess, day), new[] { 5, 11 }, null);
                }
                yield return (MomChat.GetPath(MomChat.Category.Daily, day), new[] { 1 }, null);
                yield return (StoreChat.GetPath(StoreChat.Category.Intro, day), new[] { 7 }, null);
                // Day 3's first outro raises event 404 with ShowBabyImage instead of the usual
                // flag 19; its second part follows the loop with EndDayThreeCutscene.
                yield return day == 3
                    ? (GeneralChat.GetPath(GeneralChat.Category.Outro, 3, 1), new[] { 404 }, "ShowBabyImage")
                    : (GeneralChat.GetPath(GeneralChat.Category.Outro, day, 1), new[] { 19 }, null);
            }
            yield return (GeneralChat.GetPath(GeneralChat.Category.Outro, 3, 2), new[] { 404 }, "EndDayThreeCutscene");
            foreach (var kid in kids)
            {
                // On day 6, every kid's intro and daily raise 404 with DidTalkToCharacter,
                // followed by 11 and 22.
                yield return (KidChat.GetPath(kid, KidChat.Category.Intro, 6), new[] { 404, 11, 22 }, "DidTalkToCharacter");
                yield return (KidChat.GetPath(kid, KidChat.Category.Daily, 6), new[] { 404, 11, 22 }, "DidTalkToCharacter");
            }
            yield return (StoreChat.GetPath(StoreChat.Category.Intro, 6), new[] { 404, 7 }, "DidTalkToCharacter");
            yield return (GeneralChat.GetPath(GeneralChat.Category.Outro, 6, 1), new[] { 999 }, null);
            // StoreChat's outro is built without a day, so a single clerk_outro file serves every
            // day.
            yield return (StoreChat.GetPath(StoreChat.Category.Outro), new[] { 10, 6 }, null);
            yield return (GeneralChat.Path[GeneralChat.Category.NoPieces], new[] { 22 }, null);
            yield return (GeneralChat.Path[GeneralChat.Category.AlreadyKnowsGame], new[] { 0 }, null);
            yield return (GeneralChat.Path[GeneralChat.Category.SuccessOutro], new[] { 10, 6 }, null);
            yield return (GeneralChat.Path[GeneralChat.Category.PlaydateSelect], new[] { 20 }, null);
            yield return (GeneralChat.Path[GeneralChat.Category.PlaydateEnd], new[] { 17 }, null);
            yield return (MomChat.Path[MomChat.Category.Success], new[] { 10, 6 }, null);
            yield return (MomChat.Path[MomChat.Category.Fail], new[] { 10, 6 }, null);
            // These tables have no path helper here, so their resource paths are spelled out;
            // rolls 1 to 3 add six files, a success and a fail for each.
            yield return ("JSON/ChatTables/playdate_kid", new[] { 404 }, "ResolvePlaydate");
            for (var roll = 1; roll <= 3; roll++)
            {
                yield return ("JSON/ChatTables/generic_teach_game_success_" + roll, new[] { 21 }, null);
                yield return ("JSON/ChatTables/generic_teach_game_fail_" + roll, new[] { 10, 6 }, null);
            }
        }

        [Fact]
        public void EveryTableLoadsWithItsFlagsAndVerifyFindsNoError()
        {
            var game = Game.Start("Main");
            game.Do("look");
            var rows = Rows().ToList();
            foreach (var (path, flags, message) in rows)
            {
                var asset = Resources.Load(path) as TextAsset;
                Assert.True(asset != null, path);
                var table = JsonUtility.FromJson<Table>(asset.text);
                // Every table needs at least one Text line and one Name per line; the path is the
                // failure message, so a failing row names its file.
                Assert.True(table.Text.Length > 0 && table.Name.Length == table.Text.Length, path);
                // On a mismatch, the message lists the flags actually found in the table.
                Assert.True(flags.SequenceEqual(table.EventFlags), path + " flags " + string.Join(",", table.EventFlags));
                // A row with no message expects an empty string in the table, not a missing or
                // null field.
                Assert.Equal(message ?? "", table.CustomEventMessage);
                // None of the four sprite lists may be empty; ReadSpriteTable, checked at the end
                // of this class, stretches short lists to the line count.
                Assert.All(new[] { table.LeftSpriteA, table.LeftSpriteB, table.RightSpriteC, table.RightSpriteD }, sprites => Assert.NotEmpty(sprites));
                if (path.EndsWith("friendsuccess")) Assert.Equal(new[] { 0 }, table.StickerGetLines);
            }
            // Day-6 tables also name their character in CustomEventParamString, used alongside the
            // DidTalkToCharacter message.
            Assert.Equal("Dean", Read("day6_clerk_intro").CustomEventParamString);
            Assert.Equal("AnthonyAmber", Read("day6_anthonyamber_daily1").CustomEventParamString);
            var files = Directory.GetFiles(Folder, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(f => f);
            // Both sides are sorted by name, so the folder must hold exactly the row files plus
            // template: a stray or missing JSON fails here.
            Assert.Equal(rows.Select(r => Path.GetFileName(r.Path)).Append("template").OrderBy(f => f), files);

            var said = game.Do("verify");
            // verify also counts template.json, hence the row count plus one.
            Assert.Contains("Found " + (rows.Count + 1) + " json files", said);
            Assert.DoesNotContain("error", said);
            // With nothing to report, the report file holds only its header line.
            Assert.Equal("Files to fix:\n", File.ReadAllText(Path.Combine(Game.Data, "files_to_fix.txt")));
        }

        [Fact]
        public void VerifyListsBrokenFilesAndMoodsThatNeverChange()
        {
            var game = Game.Start("Main");
            game.Do("look");
            // A JSON array cut off mid-way, which cannot be parsed.
            File.WriteAllText(Path.Combine(Folder, "broken.json"), "{\"Text\":[\"Hi\"");
            var flat = Read("day1_intro");
            // A valid table whose first left mood list stays at 1 on both lines; verify must list
            // it even though it parses.
            flat.LeftMoodA = new[] { 1, 1 };
            File.WriteAllText(Path.Combine(Folder, "flat.json"), JsonUtility.ToJson(flat));

            var said = game.Do("verify");
            Assert.Contains("JSON Check found error in " + Path.Combine(Folder, "broken.json"), said);
            // Skipping the header leaves bare file names, sorted because the order of verify's
            // output is not relied on.
            var toFix = File.ReadAllLines(Path.Combine(Game.Data, "files_to_fix.txt")).Skip(1).OrderBy(f => f);
            Assert.Equal(new[] { "broken.json", "flat.json" }, toFix);
        }

        [Fact]
        public void VerifyFixSetsTheFlagsCorrectEventFlagsForTableNames()
        {
            var game = Game.Start("Main");
            game.Do("look");
            // These flags are kept before running verify, to show that day-6 and generic tables
            // come through unchanged.
            var day6 = Read("day6_blythe_intro").EventFlags;
            var generic = Read("generic_teach_game_fail_1").EventFlags;
            var store = Read("day1_clerk_intro");
            store.EventFlags = new int[0];
            // The clerk's table is saved under a kid's daily name with no flags, so any flags it
            // ends up with must come from the file name alone.
            File.WriteAllText(Path.Combine(Folder, "day2_jimmy_daily1.json"), JsonUtility.ToJson(store));

            game.Do("verify fix");
            Assert.Equal(new[] { 1, 7 }, Read("day1_clerk_intro").EventFlags);
            // The renamed copy gets the kid daily flag 0, not the clerk's flags.
            Assert.Equal(new[] { 0 }, Read("day2_jimmy_daily1").EventFlags);
            Assert.Equal(new[] { 1 }, Read("day3_mom").EventFlags);
            Assert.Equal(new[] { 5, 11 }, Read("day4_linda_friendsuccess").EventFlags);
            Assert.Equal(day6, Read("day6_blythe_intro").EventFlags);
            Assert.Equal(generic, Read("generic_teach_game_fail_1").EventFlags);
        }

        /// <summary>
        /// The result always has exactly `lines` entries. An empty list gives nulls, a longer list
        /// is cut, and a shorter non-empty list repeats from the start, so a,b over 3 lines gives
        /// a,b,a. madeChange is true only in the repeating cases.
        /// </summary>
        [Theory]
        [InlineData(new string[0], 2, new string[] { null, null }, false)]
        [InlineData(new[] { "a", "b" }, 2, new[] { "a", "b" }, false)]
        [InlineData(new[] { "a", "b", "c" }, 2, new[] { "a", "b" }, false)]
        [InlineData(new[] { "a" }, 3, new[] { "a", "a", "a" }, true)]
        [InlineData(new[] { "a", "b" }, 3, new[] { "a", "b", "a" }, true)]
        public void ReadSpriteTableFitsSpritesToTheLineCount(string[] sprites, int lines, string[] expected, bool changed)
        {
            Assert.Equal(expected, ChatManager.ReadSpriteTable(sprites, lines, out var madeChange));
            Assert.Equal(changed, madeChange);
        }
    }
}
