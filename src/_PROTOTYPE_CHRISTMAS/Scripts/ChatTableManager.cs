/*
 * Tools for the chat JSON tables in Resources/JSON/ChatTables. ChatLineTable mirrors the JSON as
 * parallel arrays. VerifyFiles and AggregateChatLines scan every table, to report problems or to
 * dump all lines as text. The Correct methods fill missing sprite, event-flag and mood data in a
 * table. GetLineFromTable turns row i of a table into a ChatLine for playback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using PrototypingKit.UnityJSON;
using UnityEngine;
using Random = UnityEngine.Random;

public static class ChatManagerExtensions
{
    /// <summary>
    /// The arrays are indexed by line, and Text sets the line count. Each mood and sprite array
    /// belongs to one of four portrait slots: left A, left B, right C and right D. A sprite array
    /// may hold a single entry rather than one per line.
    /// </summary>
    [Serializable]
    public struct ChatLineTable
    {        
        public string[] Text;
        public string[] Name;
        public int[] EventFlags; // special conditions added to a chat file, this is used for DarkMode but can be wielded to trigger events as needed
        public string[] Friends; //relationship groups built into chat file
        public string[] Enemies;   //relationship groups built into chat file    
        public int[] NotificationLines;
        public int[] StickerGetLines;
        public string description;  //designer comment ignored by game code

        public int[] LeftMoodA;
        public int[] LeftMoodB;
        public int[] RightMoodC;
        public int[] RightMoodD;

        public string[] LeftSpriteA;
        public string[] LeftSpriteB;
        public string[] RightSpriteC;
        public string[] RightSpriteD;

        // Custom Event
        public string CustomEventMessage;
        public string CustomEventParamString;
        public string CustomEventParamInt;
    }
    
    /// <summary>
    /// Returns false for 0 or 1 entries, so short arrays are never flagged. For example, {3,3,3}
    /// gives true and {3} gives false.
    /// </summary>
    private static bool IsMoodTableAllSame(int[] table)
    {
        if (table.Length == 0 || table.Length == 1)
        {
            return false;
        }
        return table.All(i => i == table.First());
    }

    /// <summary>
    /// Also returns true for an empty array, because All on no elements is true.
    /// </summary>
    private static bool IsSpriteEmpty(string[] table)
    {
        return table.All(i => i == string.Empty);
    }

    /// <summary>
    /// Parses each table and passes it to ChatManager.EnqueueTable with the overwriteFile flag. It
    /// then lists the file in files_to_fix.txt when it fails to parse, or when a slot with a sprite
    /// has a mood array that never changes. It returns the log and also prints it.
    /// </summary>
    public static string VerifyFiles(bool overwriteFile = false)
    {
        string path = Application.dataPath + "/Resources/JSON/ChatTables";
        string[] files = Directory.GetFiles(path, "*.json");
        string log = string.Empty;
        log += string.Format("Found {0} json files", files.Length);
        string filesToFix = "Files to fix:\n";

        foreach (var file in files)
        {
            try
            {
                // Reads the whole file as bytes, then decodes it as UTF-8 text.
                FileStream filestream = File.Open(file, FileMode.Open);
                var data = new byte[filestream.Length];
                filestream.Read(data, 0, data.Length);
                filestream.Close();

                string json = System.Text.Encoding.UTF8.GetString(data);
                 
                var table = JsonUtility.FromJson<ChatLineTable>(json);
                ChatManager.EnqueueTable(table, file, overwriteFile:overwriteFile);

                // Once one slot is flagged, the later checks are skipped, so each file gets at
                // most one warning.
                bool isPartiallyAnimated = false;
                if (!IsSpriteEmpty(table.LeftSpriteA) && IsMoodTableAllSame(table.LeftMoodA))
                {
                    Debug.LogWarningFormat("[ChatManager] Table {0} has a Mood array that never changes. That's probably not correct! (a)", file);
                    isPartiallyAnimated = true;
                }

                if (!isPartiallyAnimated && !IsSpriteEmpty(table.LeftSpriteB) && IsMoodTableAllSame(table.LeftMoodB))
                {
                    Debug.LogWarningFormat("[ChatManager] Table {0} has a Mood array that never changes. That's probably not correct! (b)", file);
                    isPartiallyAnimated = true;
                }

                if (!isPartiallyAnimated && !IsSpriteEmpty(table.RightSpriteC) && IsMoodTableAllSame(table.RightMoodC))
                {
                    Debug.LogWarningFormat("[ChatManager] Table {0} has a Mood array that never changes. That's probably not correct! (c)", file);
                    isPartiallyAnimated = true;
                }

                if (!isPartiallyAnimated && !IsSpriteEmpty(table.RightSpriteD) && IsMoodTableAllSame(table.RightMoodD))
                {
                    Debug.LogWarningFormat("[ChatManager] Table {0} has a Mood array that never changes. That's probably not correct! (d)", file);
                    isPartiallyAnimated = true;
                }

                if (isPartiallyAnimated)
                {
                    // Strips the folder prefix and the leading separator, leaving the path
                    // relative to the ChatTables folder.
                    filesToFix += file.Substring(path.Length).TrimStart('/', '\\') + "\n";
                }

            }
            catch (ArgumentException e)
            {
                log += "\nJSON Check found error in " + file + " with message " + e.Message;
                filesToFix += file.Substring(path.Length).TrimStart('/', '\\') + "\n";
            }
            
        }

        // The file is written even when nothing needs fixing, and then it holds only the header
        // line.
        FileUtility.WriteToFile(Application.dataPath, "files_to_fix.txt", filesToFix);

        Debug.Log(log);
        return log;
    }
    
    /// <summary>
    /// Builds one text dump of every table. Each file's path is followed by one "name, tabs, text"
    /// line per chat line, with blank lines between files.
    /// </summary>
    public static string AggregateChatLines()
    {
        string path = Application.dataPath + "/Resources/JSON/ChatTables";
        string log = string.Empty;
        string[] files = Directory.GetFiles(path, "*.json");

        log += string.Format("Found {0} json files\n \n", files.Length);

        foreach (var file in files)
        {
            try 
            {
                FileStream filestream = File.Open(file, FileMode.Open);
                var data = new byte[filestream.Length];
                filestream.Read(data, 0, data.Length);
                filestream.Close();

                string json = System.Text.Encoding.UTF8.GetString(data);

                var table = JsonUtility.FromJson<ChatLineTable>(json);

                log += file + "\n\n";
                
                for (int i = 0; i < table.Text.Length; i++)
                {

                    string name = "NONAME";

                    // Names are used only when the Name array matches Text in length. Otherwise
                    // every line is labelled NONAME, and so is any null name.
                    if (table.Name.Length == table.Text.Length)
                    {
                        if (table.Name[i] != null)
                        {
                            name = table.Name[i];
                        }
                    }
                    
                    log += name + ":\t\t\t" + table.Text[i] + "\n";
                }
                log += "\n\n";
            }
            catch (ArgumentException e)
            {
                log += "\nJSON Check found error in " + file + " with message " + e.Message;
            }
           
        }
        return log;
    }
    
    /// <summary>
    /// The file name is appended to Application.dataPath plus ChatManager.ChatTablePath.
    /// </summary>
    public static ChatLineTable LoadTable(string filename)
    {
        string path = Application.dataPath + ChatManager.ChatTablePath + filename;
        var json = FileUtility.ReadStringFromFile(path);
        var table = JsonUtility.FromJson<ChatLineTable>(json);

        return table;
    }
    
    /// <summary>
    /// FromJsonOverwrite fills the given object in place and returns that same object. Fields
    /// absent from the JSON keep their current values.
    /// </summary>
    public static object LoadTableOverwrite(string filename, object toTable)
    {
        string path = Application.dataPath + ChatManager.ChatTablePath + filename;
        var json = FileUtility.ReadStringFromFile(path);
        JsonUtility.FromJsonOverwrite(json, toTable);
        return toTable;
    }

    /// <summary>
    /// The JSON is pretty-printed. The filename is passed to the writer as given, with no dataPath
    /// prefix.
    /// </summary>
    public static void SaveTable(string filename, object table, object _originalTable)
    {
        string json = JsonUtility.ToJson(table, true);

        FileUtility.WriteToFile(filename, json);
    }
    
    /// <summary>
    /// Leaves the table untouched when LeftSpriteB is already set. Otherwise it resets all four
    /// slots to one empty entry and assigns sprite names from the speakers, in lowercase. If the
    /// only names are Kimmy and Dana, Kimmy goes to left A and Dana to right D. Otherwise Dana goes
    /// to left B and Kimmy to left A. One other speaker goes to right D, and two go to right C and
    /// right D. With three or more other speakers, the right slots stay empty. Example: names
    /// {"Dana","Bob"} give left B "dana" and right D "bob".
    /// </summary>
    public static ChatLineTable CorrectMissingSpritesForTable(ChatLineTable table)
    {
        if (table.LeftSpriteB != null) // if this has the sprite array defined, don't touch this table
        {
            return table;
        }
        
        table.LeftSpriteA = new string[] { string.Empty };
        table.LeftSpriteB = new string[] { string.Empty };
        table.RightSpriteC = new string[] { string.Empty };
        table.RightSpriteD = new string[] { string.Empty };
        
        List<string> charList = new List<string>();
        int dana = 0;
        int kimmy = 0;
        // charList collects each distinct lowercase name. The flags use Contains, so a name like
        // "dana2" sets dana but stays in charList after the exact Remove calls below.
        table.Name.ToList().ForEach(n =>
        {
            if (!charList.Contains(n.ToLower()))
            {
                charList.Add(n.ToLower());
            }

            if (n.ToLower().Contains("dana"))
            {
                dana = 1;
            }

            if (n.ToLower().Contains("kimmy"))
            {
                kimmy = 1;
            }
        });
        
        if (dana + kimmy == 2 && charList.Count == 2)
        {
            table.LeftSpriteA = new string[] { "kimmy" };
            table.RightSpriteD = new string[] { "dana" };
        }
        else
        {
            if (dana == 1)
            {
                table.LeftSpriteB = new string[] { "dana" };
            }
            if (kimmy == 1)
            {
                table.LeftSpriteA = new string[] { "kimmy" };
            }
            charList.Remove("dana");
            charList.Remove("kimmy");

            if (charList.Count > 0)
            {
                if (charList.Count == 1)
                {
                    table.RightSpriteD = new string[] { charList[0] };
                    table.RightSpriteC = new string[] { string.Empty };
                }

                if (charList.Count == 2)
                {                                        
                    table.RightSpriteC = new string[] { charList[0] };
                    table.RightSpriteD = new string[] { charList[1] };
                }
            }
           
        }
        
        return table;
    }
    
    /// <summary>
    /// Expects a full path under dataPath plus ChatTablePath, and cuts that prefix off. The path
    /// must be at least that long, or Substring throws. Only names starting with "day" change, and
    /// day6 files are skipped. The checks run in order, and later matches overwrite earlier ones.
    /// For example, a name containing both "teachgame" and "mom" ends with {1}.
    /// </summary>
    public static ChatLineTable CorrectEventFlagsForTable(ChatLineTable table, string filename)
    {
        string basePath = Application.dataPath;
        string subPath = Application.dataPath + ChatManager.ChatTablePath;

        filename = filename.Substring(subPath.Length);

        if (filename.StartsWith("day"))
        {
            // exluding day 6 conversations
            if (filename.StartsWith("day6"))
            {
                return table;
            }
            
            // generic day start chat
            if (filename.Contains("daily1"))
            {
                table.EventFlags = new int[] { 0 };
            }
            
            if (filename.Contains("friendsuccess"))
            {
                table.EventFlags = new int[] { 5, 11 };
            }
            
            if (filename.Contains("taughtgame"))
            {
                table.EventFlags = new int[] { 4 };
            }
            
            if (filename.Contains("teachgame"))
            {
                table.EventFlags = new int[] { 2 };
            }
            
            if (filename.Contains("mom"))
            {
                table.EventFlags = new int[] { 1 };
            }
            
            if (filename.Contains("clerk_intro"))
            {
                table.EventFlags = new int[] { 1, 7 };
            }
            
            
        }
        
        if (filename.Contains("generic"))
        {
        }
        
        
        return table;
    } 
    
    /// <summary>
    /// Reads element [0] of every sprite array, so each one must be non-null and non-empty.
    /// CorrectMissingSpritesForTable guarantees that for tables it rebuilds. Each mood array is
    /// first resized to the Text length, then given speaking parity for its slot's sprite name.
    /// </summary>
    public static ChatLineTable CorrectMoodsForTable(ChatLineTable table)
    {
        int targetLength = table.Text.Length;
        
        table.LeftMoodA = CorrectMoodTable(targetLength, table.LeftMoodA);
        table.LeftMoodA = SetSpeakingMoodsForTable(table.LeftMoodA, table.Name, table.LeftSpriteA[0]);
        
        table.LeftMoodB = CorrectMoodTable(targetLength, table.LeftMoodB);
        table.LeftMoodB = SetSpeakingMoodsForTable(table.LeftMoodB, table.Name, table.LeftSpriteB[0]);
        
        table.RightMoodC = CorrectMoodTable(targetLength, table.RightMoodC);
        table.RightMoodC = SetSpeakingMoodsForTable(table.RightMoodC, table.Name, table.RightSpriteC[0]);
        
        table.RightMoodD = CorrectMoodTable(targetLength, table.RightMoodD);
        table.RightMoodD = SetSpeakingMoodsForTable(table.RightMoodD, table.Name, table.RightSpriteD[0]);
        
        return table;
    }
    
    /// <summary>
    /// Returns a new array of targetLength, filled with 1 and then overwritten by matching indexes
    /// from the old array. Extra old entries are dropped. Example: a target of 4 and {6,3} give
    /// {6,3,1,1}.
    /// </summary>
    static int[] CorrectMoodTable(int targetLength, int[] array)
    {
        List<int> baseTable = new List<int>();
        for (int i = 0; i < targetLength; i++)
        {
            baseTable.Add(1);
        }

        var newTable = baseTable.ToArray();

        for (int i = 0; i < newTable.Length; i++)
        {
            if (array.Length > i)
            {
                newTable[i] = array[i];
            }
        }
        return newTable;
    }
    
    /// <summary>
    /// Changes the given array in place, since newTable is the same array, and returns it. Lines
    /// spoken by forCharacter (names compared without case) get an even mood: odd values drop by
    /// one. All other lines get an odd mood: even values rise by one. Example: {1,2,5}, names
    /// {dana,bob,dana} and "dana" give {0,3,4}. The mood array must be at least as long as
    /// nametagList.
    /// </summary>
    static int[] SetSpeakingMoodsForTable(int[] table, string[] nametagList, string forCharacter)
    {
        int[] newTable = table;
        
        List<int> belongTo = new List<int>();
        List<int> doesntBelongTo = new List<int>();

        for (int i = 0; i < nametagList.Length; i++)
        {
            if (nametagList[i].ToLower().Equals(forCharacter.ToLower()))
            {
                belongTo.Add(i);   
            }
            else
            {
                doesntBelongTo.Add(i);
            }
        }
        
        belongTo.ForEach((index) =>
        {
            if (newTable[index] % 2!= 0)
            {
                newTable[index] = newTable[index] - 1;
            }
        });
        doesntBelongTo.ForEach((index) =>
        {
            if (newTable[index] % 2 == 0)
            {
                newTable[index] = newTable[index] + 1;
            }
        });
        
        return table;
    }

    
    /// <summary>
    /// Returns the moods in slot order: left A, left B, right C, right D.
    /// </summary>
    public static int[] GetMoodsForLine(ChatLine line)
    {
        int leftA = line.LeftMoodA;
        int leftB = line.LeftMoodB;
        int rightA = line.RightMoodC;
        int rightB = line.RightMoodD;

        return new int[] { leftA, leftB, rightA, rightB };

    }
    
    /// <summary>
    /// Uses the same slot order as GetMoodsForLine.
    /// </summary>
    public static string[] GetSpritesForLine(ChatLine line)
    {
        string leftA = line.LeftSpriteA;
        string leftB = line.LeftSpriteB;
        string rightA = line.RightSpriteC;
        string rightB = line.RightSpriteD;

        return new string[] { leftA, leftB, rightA, rightB };

    }

    /// <summary>
    /// i must be below Text.Length, because Text[i] is read outside the try. A repeated index in
    /// NotificationLines or StickerGetLines makes Dictionary.Add throw ArgumentException.
    /// </summary>
    public static ChatLine GetLineFromTable(ChatLineTable table, int i)
    {
        Dictionary<int, bool> notificationDictionary = new Dictionary<int, bool>();
        if (table.NotificationLines != null)
        {
            foreach (var notificationLine in table.NotificationLines)
            {
                notificationDictionary.Add(notificationLine, true);

            }
        }

        Dictionary<int, bool> stickerDictionary = new Dictionary<int, bool>();
        if (table.StickerGetLines != null)
        {
            foreach (var notificationLine in table.StickerGetLines)
            {
                stickerDictionary.Add(notificationLine, true);

            }
        }

        string name = string.Empty;
        // A short Name array leaves the name empty rather than throwing.
        if (table.Name.Length > i)
        {
            name = table.Name[i];
        }

        bool notify;
        // TryGetValue leaves notify false for lines that are not listed. The same holds for sticky
        // below.
        notificationDictionary.TryGetValue(i, out notify);

        bool sticky;
        stickerDictionary.TryGetValue(i, out sticky);

        ChatLine newLine = new ChatLine()

        {
            Text = table.Text[i],
            Name = name,
            Notify = notify,
            StickerGet = sticky,
            LeftMoodA = 1,
            LeftMoodB = 1,
            RightMoodD = 1,
            RightMoodC = 1,
            LeftSpriteA = string.Empty,
            LeftSpriteB = string.Empty,
            RightSpriteC = string.Empty,
            RightSpriteD = string.Empty
        };

        // Moods default to 1 and are copied only when their array matches Text in length. Sprites
        // are copied whenever their array exists. The copies run in order, so the first sprite
        // array that is too short ends the block. Example: single-entry sprite arrays with i = 2
        // throw at LeftSpriteA, so all four sprites stay empty while the moods are already set.
        try
        {
            if (table.LeftMoodA != null && table.LeftMoodA.Length == table.Text.Length)
            {
                newLine.LeftMoodA = table.LeftMoodA[i];
            }

            if (table.LeftMoodB != null && table.LeftMoodB.Length == table.Text.Length)
            {
                newLine.LeftMoodB = table.LeftMoodB[i];
            }

            if (table.RightMoodC != null && table.RightMoodC.Length == table.Text.Length)
            {
                newLine.RightMoodC = table.RightMoodC[i];
            }

            if (table.RightMoodD != null && table.RightMoodD.Length == table.Text.Length)
            {
                newLine.RightMoodD = table.RightMoodD[i];
            }
        
            if (table.LeftSpriteA != null)
            {
                newLine.LeftSpriteA = table.LeftSpriteA[i];
            }

            if (table.LeftSpriteB != null)
            {
                newLine.LeftSpriteB = table.LeftSpriteB[i];
            }

            if (table.RightSpriteC != null)
            {
                newLine.RightSpriteC = table.RightSpriteC[i];
            }

            if (table.RightSpriteD != null)
            {
                newLine.RightSpriteD = table.RightSpriteD[i];
            }
        }
        catch (IndexOutOfRangeException)
        {
            // Some chats only have 1 Sprite Column, this is fine.
        }
        
        return newLine;
    }
}
