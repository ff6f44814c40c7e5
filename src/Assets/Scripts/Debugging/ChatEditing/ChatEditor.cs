/*
 * Edits chat line tables stored as JSON files in the project's Resources/JSON/ChatTables folder.
 * File names are listed into FileDropdown, either all of them or filtered by prefix or substring.
 * LoadTable reads the chosen file twice: once into CurrentTable, which the Update* handlers
 * overwrite field by field from input text, and once into _originalTable, which keeps the file as
 * it was read. Refresh reloads from disk and writes every table field back into the input fields.
 * Save validates, writes CurrentTable under the dropdown caption plus the loaded copy into a
 * backup folder, then refreshes. GetLine assembles one ChatLine from the current table's parallel
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChatEditor : Singleton<ChatEditor> {
    public Text TextObject;
    public InputField DialogueEditor;
    public InputField NameEditor;
    public Dropdown FileDropdown;

    /// <summary>
    /// Holds the table as it was read from disk; Save writes it to the backup folder so the version
    /// before the edits is kept.
    /// </summary>
    private ChatManagerExtensions.ChatLineTable _originalTable;
    public ChatManagerExtensions.ChatLineTable        CurrentTable;

    public InputField DescriptionField;
    public PreviewDialogue PreviewDialogue;

    public UnityEvent FileSelectEvent;
    public InputField ManualField;

    public InputField[] MoodFields;
    public InputField[] SpriteFields;

    public InputField CustomMessageField;
    public InputField CustomMessageParamField;

    public Toggle CreateInsteadOfLoad;

    // Use this for initialization
    public void Awake() {
        // Assigning a new event replaces anything serialized in the inspector, so listeners for
        // FileSelectEvent must be added in code after Awake.
        FileSelectEvent = new UnityEvent();
    }

    /// <summary>
    /// Creates a table file by copying template.json to the name typed into ManualField, then loads
    /// it. An empty name does nothing, and a name without ".json" is rejected with an error.
    /// File.Copy throws if the target file already exists.
    /// </summary>
    public void MakeNewFile() {
        string     textDirectory = Application.dataPath + "/Resources/JSON/ChatTables/";
        const string    templateFile = "template.json";

        string filename = ManualField.text;
        if (filename.Length == 0)
            return;

        if (!filename.EndsWith(".json")) {
            Debug.LogError("Filename must include .json!");
            return;
        }

        // The caption is set first because Save takes its file name from FileDropdown's caption.
        FileDropdown.captionText.text = filename;
        File.Copy(textDirectory + templateFile, textDirectory + filename);
        LoadTable(filename);
        Refresh();
    }

    /// <summary>
    /// Parses one mood number per line into the array chosen by whichList: 0 and 1 are the left A
    /// and B arrays, 2 and 3 the right C and D arrays; any other value discards the result.
    /// </summary>
    public void UpdateMood(int whichList, string input) {

        // Every newline character is a separator and each piece is trimmed, so "3\n\n5" becomes
        // ["3","","5"].
        string[] moods = input.Split(Environment.NewLine.ToCharArray()).Select(sValue => sValue.Trim()).ToArray();
        int[] converted = new int[moods.Length];
        // A length mismatch only warns and the array is still stored; GetLine later ignores any
        // mood array whose length differs from Text.
        if (moods.Length != CurrentTable.Text.Length) {
            Debug.LogWarning("Mood array and line array lengths don't match!");
        }

        for (int i = 0; i < converted.Length; i++) {
            // A failed parse leaves 0, so ["3","","5"] becomes [3,0,5].
            int.TryParse(moods[i], out converted[i]);
        }
        switch (whichList) {
            case 0:
                CurrentTable.LeftMoodA = converted;
                break;
            case 1:
                CurrentTable.LeftMoodB = converted;
                break;
            case 2:
                CurrentTable.RightMoodC = converted;
                break;
            case 3:
                CurrentTable.RightMoodD = converted;
                break;
        }
    }

    public void NextFile() {
        // The new value is shown and onValueChanged is invoked so that listeners load the newly
        // selected file.
        FileDropdown.value++;
        FileDropdown.RefreshShownValue();
        FileDropdown.onValueChanged.Invoke(FileDropdown.value);
    }

    public void PreviousFile() {
        FileDropdown.value--;
        FileDropdown.RefreshShownValue();
        FileDropdown.onValueChanged.Invoke(FileDropdown.value);
    }

    /// <summary>
    /// Works like UpdateMood but keeps the trimmed strings as sprite names, with the same whichList
    /// mapping and the same warning on length mismatch.
    /// </summary>
    public void UpdateSprite(int whichList, string input) {
        
        string[] sprites = input.Split(Environment.NewLine.ToCharArray()).Select(sValue => sValue.Trim()).ToArray();
        if (sprites.Length != CurrentTable.Text.Length) {
            Debug.LogWarning("Sprite array and line array lengths don't match!");
        }

        switch (whichList) {
            case 0:
                CurrentTable.LeftSpriteA = sprites;
                break;
            case 1:
                CurrentTable.LeftSpriteB = sprites;
                break;
            case 2:
                CurrentTable.RightSpriteC = sprites;
                break;
            case 3:
                CurrentTable.RightSpriteD = sprites;
                break;
        }
    }

    public void UpdateFriends(string input) {
        // Splits on commas and trims; an empty input gives one empty string, not an empty array.
        string[] freinds = input.Split(',').Select(sValue => sValue.Trim()).ToArray();
        CurrentTable.Friends = freinds;
    }

    public void UpdateEnemies(string input) {
        string[] enemies = input.Split(',').Select(sValue => sValue.Trim()).ToArray();
        CurrentTable.Enemies = enemies;
    }

    public void UpdateNotifications(string input) {
        // Empty input clears the list. Otherwise entries that do not parse are dropped rather than
        // turned into 0, so "2, x, 5" gives [2,5].
        if (input.Length > 0) {
            IEnumerable<string> tmp = input.Split(',').Select(sValue => sValue.Trim());

            List<int> intValues = new List<int>();
            tmp.ToList().ForEach(val => {
                int line;
                if (int.TryParse(val, out line)) intValues.Add(line);
            });
            CurrentTable.NotificationLines = intValues.ToArray();
        } else {
            CurrentTable.NotificationLines = new int[0];
        }
    }

    public void UpdateLines(string input) {
        string[] lines = input.Split(Environment.NewLine.ToCharArray()).Select(sValue => sValue.Trim()).ToArray();
        CurrentTable.Text = lines;
    }

    public void UpdateNames(string input) {
        string[] lines = input.Split(Environment.NewLine.ToCharArray()).Select(sValue => sValue.Trim()).ToArray();
        CurrentTable.Name = lines;
    }

    public void UpdateDescription(string input) {
        CurrentTable.description = input;
    }

    public void UpdateCustomMessage(string input) {
        CurrentTable.CustomEventMessage = input;
    }

    public void UpdateCustomMessageParams(string input) {
        CurrentTable.CustomEventParamString = input;
    }

    /// <summary>
    /// When CreateInsteadOfLoad is on, a new file is made from the template first.
    /// </summary>
    public void LoadTable(string file) {
        if (CreateInsteadOfLoad.isOn) {
            // The toggle is cleared before MakeNewFile because MakeNewFile calls LoadTable, which
            // would otherwise call MakeNewFile again without end.
            CreateInsteadOfLoad.isOn = false;
            MakeNewFile();
        }
        CurrentTable = new ChatManagerExtensions.ChatLineTable();
        _originalTable = new ChatManagerExtensions.ChatLineTable();
        // The same file is loaded twice, each time into its own fresh table; the second copy is
        // the one Save writes as the backup.
        CurrentTable = ((ChatManagerExtensions.ChatLineTable) ChatManagerExtensions.LoadTableOverwrite(file, CurrentTable));
        _originalTable = (ChatManagerExtensions.ChatLineTable) ChatManagerExtensions.LoadTableOverwrite(file, _originalTable);
    }

    public void Refresh() {
        // Reloads from the file named in PreviewDialogue's dropdown, so any Update* edits not yet
        // saved are thrown away.
        LoadTable(PreviewDialogue.GetComponent<Dropdown>().captionText.text);
        DescriptionField.text = string.Empty;
        if (CurrentTable.description.Length > 0) {
            DescriptionField.text = CurrentTable.description;
        }
        PreviewDialogue.Text.text = PreviewDialogue.Display(CurrentTable);

        // The fields are cleared first because the loops below append to them with +=.
        DialogueEditor.text = string.Empty;
        NameEditor.text = string.Empty;
        foreach (InputField field in MoodFields) {
            field.text = string.Empty;
        }
        foreach (InputField field in SpriteFields) {
            field.text = string.Empty;
        }

        CurrentTable.Text.ToList().ForEach(line => {
            DialogueEditor.text += line + "\n";
        });

        // Drops the trailing newline so the field does not end in a blank line, which would come
        // back as an extra empty entry when split. Example: ["a","b"] becomes "a\nb\n" and then
        // "a\nb".
        DialogueEditor.text = DialogueEditor.text.TrimEnd(Environment.NewLine.ToCharArray());

        CurrentTable.Name.ToList().ForEach(line => {
            NameEditor.text += line + "\n";
        });

        NameEditor.text = NameEditor.text.TrimEnd(Environment.NewLine.ToCharArray());

        CurrentTable.LeftMoodA.ToList().ForEach(line => {
            MoodFields[0].text += line + "\n";
        });

        CurrentTable.LeftMoodB.ToList().ForEach(line => {
            MoodFields[1].text += line + "\n";
        });

        CurrentTable.RightMoodC.ToList().ForEach(line => {
            MoodFields[2].text += line + "\n";
        });

        CurrentTable.RightMoodD.ToList().ForEach(line => {
            MoodFields[3].text += line + "\n";
        });

        // The same trailing newline trim is applied to all four mood fields at once.
        MoodFields.ToList().ForEach(field => {
            field.text = field.text.TrimEnd(Environment.NewLine.ToCharArray());
        });

        CurrentTable.LeftSpriteA.ToList().ForEach(line => {
            SpriteFields[0].text += line + "\n";
        });

        CurrentTable.LeftSpriteB.ToList().ForEach(line => {
            SpriteFields[1].text += line + "\n";
        });

        CurrentTable.RightSpriteC.ToList().ForEach(line => {
            SpriteFields[2].text += line + "\n";
        });

        CurrentTable.RightSpriteD.ToList().ForEach(line => {
            SpriteFields[3].text += line + "\n";
        });

        SpriteFields.ToList().ForEach(field => {
            field.text = field.text.TrimEnd(Environment.NewLine.ToCharArray());
        });

        CustomMessageField.text = string.Empty;
        if (CurrentTable.CustomEventMessage != string.Empty) {
            CustomMessageField.text = CurrentTable.CustomEventMessage;
        }

        CustomMessageParamField.text = string.Empty;
        if (CurrentTable.CustomEventParamString != string.Empty) {
            CustomMessageParamField.text = CurrentTable.CustomEventParamString;
        }

        // Fires only after every field has been filled, so listeners see the loaded table.
        FileSelectEvent.Invoke();


        ManualField.text = string.Empty;
    }

    /// <summary>
    /// Appends every .json file name in the folder to the dropdown without clearing it first, so
    /// calling this again adds the same names a second time.
    /// </summary>
    public void ListAll() {
        string path = Application.dataPath + "/Resources/JSON/ChatTables";
        string[] files = Directory.GetFiles(path, "*.json");

        Debug.Log(string.Format("Found {0} json files", files.Length));

        foreach (string file in files) {
            try {
                // Removes the folder path and its separator character, leaving only the file name.
                string filename = file.Remove(0, path.Length + 1);
                TextObject.text += filename + "\n";

                Dropdown.OptionData option = new Dropdown.OptionData {
                    text = filename
                };
                FileDropdown.options.Add(option);

            } catch (ArgumentException e) {
                Debug.Log("JSON Check found error in " + file + " with message " + e.Message);
            }
        }
        FileDropdown.RefreshShownValue();
    }

    /// <summary>
    /// Rebuilds the dropdown from the files whose names start with the query. The query is
    /// lowercased and loses one leading underscore, and names are compared with their case
    /// unchanged. Example: "_Ab" becomes "ab", which matches "ab_intro.json".
    /// </summary>
    public void ListFilesStartingWith(string with) {
        with = with.ToLower();
        if (with.StartsWith("_")) {
            with = with.Remove(0, 1);
        }
        string path = Application.dataPath + "/Resources/JSON/ChatTables";
        string[] filesOrig = Directory.GetFiles(path, "*.json");
        var files = filesOrig.Where(p => p.Remove(0, path.Length + 1).StartsWith(with)).ToList();
        Debug.Log(string.Format("Found {0} json files for search {1}", files.Count, with));

        FileDropdown.ClearOptions();

        files.ToList().ForEach(element => {
            Dropdown.OptionData option = new Dropdown.OptionData {
                text = element.Remove(0, path.Length + 1)
            };
            FileDropdown.options.Add(option);
        });
        FileDropdown.RefreshShownValue();
        // The first option is selected automatically only when at least one file matched.
        if (files.Count > 0)
            PreviewDialogue.AutoSelectFirstOption();
    }

    /// <summary>
    /// Same as ListFilesStartingWith, except that the query may appear anywhere in the file name.
    /// </summary>
    public void ListFilesContaining(string contains) {
        contains = contains.ToLower();
        if (contains.StartsWith("_")) {
            contains = contains.Remove(0, 1);
        }
        string path      = Application.dataPath + "/Resources/JSON/ChatTables";

        string[]            filesOrig = Directory.GetFiles(path, "*.json");
        var files = filesOrig.Where(p => p.Remove(0, path.Length + 1).Contains(contains)).ToList();
        Debug.Log(string.Format("Found {0} json files for search {1}", files.Count, contains));

        FileDropdown.ClearOptions();

        files.ToList().ForEach(element => {
            Dropdown.OptionData option = new Dropdown.OptionData {
                text = element.Remove(0, path.Length + 1)
            };
            FileDropdown.options.Add(option);
        });
        FileDropdown.RefreshShownValue();
        if (files.Count > 0)
            PreviewDialogue.AutoSelectFirstOption();
    }

    /// <summary>
    /// Refuses to write a table that fails validation.
    /// </summary>
    public void Save() {
        if (!ValidateTable(CurrentTable)) {
            Debug.LogError("Did not save table because of validation error");
            return;
        }
        string jsonString = JsonUtility.ToJson(CurrentTable, true);
        string basicDirectory = Application.dataPath + "/Resources/JSON/ChatTables";
        string backupDir = basicDirectory + "/backup";
        FileUtility.WriteToFile(basicDirectory, FileDropdown.captionText.text, jsonString);
        // The backup holds _originalTable, the state read at the last load. The Refresh below
        // reloads it from the saved file, so the next backup holds this save.
        FileUtility.WriteToFile(backupDir, "BACKUP_" + FileDropdown.captionText.text, JsonUtility.ToJson(_originalTable, true));
        Refresh();
    }

    /// <summary>
    /// The only rule checked is that Name and Text have the same number of entries.
    /// </summary>
    private static bool ValidateTable(ChatManagerExtensions.ChatLineTable table) {
        bool   passed           = true;
        string firstReplacement = string.Empty;

        if (table.Name.Length != table.Text.Length) {
            passed           = false;
            firstReplacement = "Nametag names and line count don't match!";
        }
        if (!passed)
            Debug.LogError(firstReplacement);

        return passed;
    }

    /// <summary>
    /// Builds the ChatLine at index which. Text and Name are read outside the try block, so an
    /// index beyond them throws to the caller. Moods and sprites fall back to 0 and empty when
    /// their arrays are missing or do not fit.
    /// </summary>
    public ChatLine GetLine(int which, out bool fullSpriteTable) {
        ChatLine line = new ChatLine
        {
            Text         = CurrentTable.Text[which],
            Name         = CurrentTable.Name[which],
            Notify       = CurrentTable.NotificationLines.Contains(which),
            LeftMoodA    = 0,
            LeftMoodB    = 0,
            RightMoodD   = 0,
            RightMoodC   = 0,
            LeftSpriteA  = string.Empty,
            LeftSpriteB  = string.Empty,
            RightSpriteC = string.Empty,
            RightSpriteD = string.Empty
        };
        bool[] fullTablesBools = new bool[4];

        try {
            // A mood array is used only when it is present and has exactly one entry per text
            // line.
            if (CurrentTable.LeftMoodA != null && CurrentTable.LeftMoodA.Length == CurrentTable.Text.Length)
                line.LeftMoodA = CurrentTable.LeftMoodA[which];
            if (CurrentTable.LeftMoodB != null && CurrentTable.LeftMoodB.Length == CurrentTable.Text.Length)
                line.LeftMoodB = CurrentTable.LeftMoodB[which];
            if (CurrentTable.RightMoodC != null && CurrentTable.RightMoodC.Length == CurrentTable.Text.Length)
                line.RightMoodC = CurrentTable.RightMoodC[which];
            if (CurrentTable.RightMoodD != null && CurrentTable.RightMoodD.Length == CurrentTable.Text.Length)
                line.RightMoodD = CurrentTable.RightMoodD[which];

            int       expectedLength = CurrentTable.Text.Length;
            string[] tmpResult      = ChatManager.ReadSpriteTable(CurrentTable.LeftSpriteA, expectedLength, out fullTablesBools[0]);
            // A null result from ReadSpriteTable leaves the empty sprite set above.
            if (tmpResult != null) {
                line.LeftSpriteA = tmpResult[which];
            }
            tmpResult = ChatManager.ReadSpriteTable(CurrentTable.LeftSpriteB, expectedLength, out fullTablesBools[1]);
            if (tmpResult != null) {
                line.LeftSpriteB = tmpResult[which];
            }
            tmpResult = ChatManager.ReadSpriteTable(CurrentTable.RightSpriteC, expectedLength, out fullTablesBools[2]);
            if (tmpResult != null) {
                line.RightSpriteC = tmpResult[which];
            }
            tmpResult = ChatManager.ReadSpriteTable(CurrentTable.RightSpriteD, expectedLength, out fullTablesBools[3]);
            if (tmpResult != null) {
                line.RightSpriteD = tmpResult[which];
            }
        }
        catch (IndexOutOfRangeException) {
            // ignored
        }
        // Reports true only when ReadSpriteTable set none of the four flags; any flag not reached
        // because of a caught index error stays false.
        fullSpriteTable = !fullTablesBools.Any(element => element);
        return line;
    }
}
