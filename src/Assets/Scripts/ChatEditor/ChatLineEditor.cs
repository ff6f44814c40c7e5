/*
 * Edits one line at a time of ChatEditor's CurrentTable through input fields. Refresh clamps the
 * requested index and loads that row with ChatEditor.GetLine. It then fills the name, dialogue,
 * sprite and mood fields, colours them and labels each mood. Save writes the fields back into the
 * table's parallel arrays, and also writes the file when AutoSave is on. Moving between lines by
 * keys or buttons saves first if AutoSave is on, then refreshes. Inserting or deleting rebuilds
 * every column and writes the file at once. _lineIndex and _saveSprite are the state all these
 * methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable CompareOfFloatsByEqualityOperator

public class ChatLineEditor : Singleton<ChatLineEditor>
{
    /// <summary>
    /// Zero-based row in CurrentTable; LineNumber shows it one-based.
    /// </summary>
    private int _lineIndex = 0;
    /// <summary>
    /// Set by GetLine on each Refresh. When false, the sprite fields are greyed and insert/delete
    /// leave the sprite columns alone.
    /// </summary>
    private bool _saveSprite;
    private enum Mode
    {
        Insert,
        Delete
    }
    public InputField LineNumber;
    public InputField NameField;
    public InputField DialogueField;
    /// <summary>
    /// Mood and Sprite are indexed 0 to 3 as left A, left B, right C and right D, and Refresh
    /// indexes all four directly.
    /// </summary>
    public InputField[] Mood;
    public InputField[] Sprite;
    /// <summary>
    /// Refresh loops over MoodNames.Length and indexes Mood and Sprite with the same counter.
    /// </summary>
    public GameObject[] MoodNames;

    public bool AutoSave = false;

    /// <summary>
    /// Index of the sprite field whose text matches the speaker name, ignoring case; -1 when none
    /// matches. If several match, the last one wins.
    /// </summary>
    public int SpeakingCharacter;

    public ChatEditorMoodHelper ChatEditorMoodHelper;

    public Button NextButton, PreviousButton;

    public Color EditableSpriteColor;
    public Color SpeakingColor;
    public Color NotSpeakingColor;

    void Update()
    {
        if (Input.GetButtonDown("Left"))
        {
            if (Input.GetButton("Shift"))
            {
                Singleton<ChatEditor>.Instance.PreviousFile();
                ShowFirstLine();
                Refresh();
            }
            else
            {
                PreviousButton.onClick.Invoke();
            }
        }

        if (Input.GetButtonDown("Right"))
        {
            if (Input.GetButton("Shift"))
            {
                Singleton<ChatEditor>.Instance.NextFile();
                ShowFirstLine();
                Refresh();
            }
            else
            {
                NextButton.onClick.Invoke();
            }
        }

        // UP ARROW - MOOD UP ON SPEAKING CHARACTER
        if (Input.GetButtonDown("Up"))
        {
            ChatEditorMoodHelper.QuickSetMood(2);
        }

        // DOWN ARROW - MOOD DOWN ON SPEAKING CHARACTER
        if (Input.GetButtonDown("Down"))
        {
            ChatEditorMoodHelper.QuickSetMood(-2);
        }
    }

    /// <summary>
    /// Takes a one-based number typed into LineNumber, so "5" shows row 4. A failed parse leaves 0,
    /// which becomes -1 and is clamped to the first row.
    /// </summary>
    public void Refresh(string s)
    {
        int index;
        int.TryParse(s, out index);
        Refresh(index - 1);
    }

    public void Refresh()
    {
        Refresh(_lineIndex);
    }

    /// <summary>
    /// An empty table returns before any field or _lineIndex changes. Otherwise the index is
    /// clamped, so with 10 rows a request for 12 shows row 9 and -3 shows row 0.
    /// </summary>
    public void Refresh(int index)
    {
        var length = Singleton<ChatEditor>.Instance.CurrentTable.Text.Length;
        if (length < 1)
        {
            return;
        }

        if (index < 0)
        {
            index = 0;
        }

        if (index > length - 1)
        {
            index = length - 1;
        }

        _lineIndex = index;

        LineNumber.text = (index + 1).ToString();

        var currentLine = Singleton<ChatEditor>.Instance.GetLine(_lineIndex, out _saveSprite);
        // Clears every sprite field and makes it read-only before the row's own sprite names are
        // written in.
        Sprite.ToList().ForEach(sprite =>
        {
            sprite.gameObject.GetComponent<Image>().color = !_saveSprite ? Color.gray : EditableSpriteColor;
            sprite.interactable = false;
            sprite.text = string.Empty;
        }
        );

        NameField.text = currentLine.Name;
        DialogueField.text = currentLine.Text;

        // Sprite information is not in table file, so we can't edit them
        if (currentLine.LeftSpriteA != string.Empty)
        {
            Sprite[0].text = currentLine.LeftSpriteA;
        }
        if (currentLine.LeftSpriteB != string.Empty)
        {
            Sprite[1].text = currentLine.LeftSpriteB;
        }
        if (currentLine.RightSpriteC != string.Empty)
        {
            Sprite[2].text = currentLine.RightSpriteC;
        }
        if (currentLine.RightSpriteD != string.Empty)
        {
            Sprite[3].text = currentLine.RightSpriteD;
        }

        // Moods are written back as text so that the loops below, and SaveToTable, can parse them
        // as integers.
        Mood[0].text = currentLine.LeftMoodA.ToString();
        Mood[1].text = currentLine.LeftMoodB.ToString();
        Mood[2].text = currentLine.RightMoodC.ToString();
        Mood[3].text = currentLine.RightMoodD.ToString();

        SpeakingCharacter = -1;

        for (var i = 0; i < Mood.ToList().Count; i++)
        {
            var image = Mood[i].gameObject.GetComponent<Image>();
            // Even mood values, 0 included, get SpeakingColor and odd ones get NotSpeakingColor;
            // for example, 4 is speaking and 3 is not.
            bool live = int.Parse(Mood[i].text) % 2 == 0 || int.Parse(Mood[i].text) == 0;
            image.color = !live ? NotSpeakingColor : SpeakingColor;
        }

        for (var i = 0; i < Sprite.Length; i++)
        {
            if (Sprite[i].text.ToLower().Equals(NameField.text.ToLower()))
            {
                SpeakingCharacter = i;
            }
        }


        // GetMoodName gives the label and, through b, the colour. The generic ExtraA/ExtraB labels
        // are then renamed per character, keyed on the lowercased sprite name in the same slot.
        for (var i = 0; i < MoodNames.Length; i++)
        {
            bool b = false;
            var s = ChatEditorMoodHelper.GetMoodName(Mood[i].text, out b);
            var mood = Sprite[i].text.ToLower();
            switch (mood)
            {
                case "dana":
                    switch (s)
                    {
                        case "ExtraA":
                            s = "Surprised";
                            break;
                        case "ExtraB":
                            s = "Suspicious";
                            break;
                    }
                    break;
                    case "kimmy":
                    switch (s)
                    {
                        case "ExtraA":
                            s = "Nervous";
                            break;
                    }
                    break;
                case "jimmy":
                    switch (s)
                    {
                        case "ExtraA":
                            s = "Flustered";
                            break;
                    }
                    break;
                case "blythe":
                    switch (s)
                    {
                        case "ExtraA":
                            s = "Angry";
                            break;
                    }
                    break;
                case "mom":
                    switch (s)
                    {
                        case "ExtraA":
                            s = "Worried";
                            break;
                    }
                    break;
            }


            MoodNames[i].GetComponentInChildren<Text>().text = s;
            MoodNames[i].GetComponent<Image>().color = !b ? NotSpeakingColor : SpeakingColor;
        }

        // Runs after _lineIndex is final, so the Next/Previous buttons match the shown row.
        UpdateButtons();
        ChatEditorMoodHelper.RefreshButtons();


    }

    public void ShowFirstLine()
    {
        Refresh(0);
    }

    /// <summary>
    /// With one row, both buttons are disabled; on the last row, only Previous stays enabled.
    /// </summary>
    private void UpdateButtons()
    {
        var length = Singleton<ChatEditor>.Instance.CurrentTable.Text.Length;

        NextButton.interactable = _lineIndex < length - 1;
        PreviousButton.interactable = _lineIndex > 0;
    }

    public void Save()
    {
        SaveToTable();
        if (AutoSave)
        {
            SaveToFile();
        }
    }

    /// <summary>
    /// Writes the trimmed fields into row _lineIndex and skips the write if the row is past the
    /// end. A mood field that is not an integer makes int.Parse throw after Text and Name were
    /// already written. Sprite fields are not written back.
    /// </summary>
    public void SaveToTable()
    {
        var length = Singleton<ChatEditor>.Instance.CurrentTable.Text.Length;
        if (_lineIndex > length - 1)
        {
            return;
        }

        var cTable = Singleton<ChatEditor>.Instance.CurrentTable;

        cTable.Text[_lineIndex] = DialogueField.text.Trim();
        cTable.Name[_lineIndex] = NameField.text.Trim();
        cTable.LeftMoodA[_lineIndex] = int.Parse(Mood[0].text.Trim());
        cTable.LeftMoodB[_lineIndex] = int.Parse(Mood[1].text.Trim());
        cTable.RightMoodC[_lineIndex] = int.Parse(Mood[2].text.Trim());
        cTable.RightMoodD[_lineIndex] = int.Parse(Mood[3].text.Trim());

        if (_saveSprite)
        {
        }

        Singleton<ChatEditor>.Instance.CurrentTable = cTable; // Reassign so it's in the whole class row
    }

    /// <summary>
    /// Writes the whole table to disk through ChatEditor.
    /// </summary>
    public void SaveToFile()
    {
        Singleton<ChatEditor>.Instance.Save();
    }

    /// <summary>
    /// Out-of-range rows are ignored, so nothing is refreshed and _lineIndex keeps whatever the
    /// caller set.
    /// </summary>
    public void ChangeLine(int which)
    {
        var length = Singleton<ChatEditor>.Instance.CurrentTable.Text.Length;

        if (which >= 0 && which < length)
        {
            Refresh(which);
        }
    }

    /// <summary>
    /// Saves before moving so edits reach the row they were typed for. On the last row, the index
    /// stays put and the same row is shown again.
    /// </summary>
    public void NextLine()
    {
        if (AutoSave)
        {
            Save();
        }

        var n = _lineIndex + 1;

        var length = Singleton<ChatEditor>.Instance.CurrentTable.Text.Length;
        if (n > length - 1)
        {
            n = length - 1;
        }

        _lineIndex = n;

        ChangeLine(_lineIndex);
    }

    /// <summary>
    /// Mirrors NextLine. On row 0, it re-saves and re-shows row 0.
    /// </summary>
    public void PreviousLine()
    {
        if (AutoSave)
        {
            Save();
        }

        var p = _lineIndex - 1;

        if (p < 0)
        {
            p = 0;
        }

        _lineIndex = p;

        ChangeLine(_lineIndex);
    }


    /// <summary>
    /// Copies each parallel column into a list, inserts a blank row or removes one at asIndex, and
    /// writes all columns back, so they stay the same length. The file is then saved whether or not
    /// AutoSave is on. Deleting from an empty table makes RemoveAt throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void InsertOrDeleteFromTable(int asIndex, Mode mode)
    {
        var table = Singleton<ChatEditor>.Instance.CurrentTable;

        var dialogue = table.Text.ToList();
        var name = table.Name.ToList();
        List<string> spriteA = null;
        List<string> spriteB = null;
        List<string> spriteC = null;
        List<string> spriteD = null;
        if (_saveSprite)
        {
            spriteA = table.LeftSpriteA.ToList();
            spriteB = table.LeftSpriteB.ToList();
            spriteC = table.RightSpriteC.ToList();
            spriteD = table.RightSpriteD.ToList();
        }
        var moodA = table.LeftMoodA.ToList();
        var moodB = table.LeftMoodB.ToList();
        var moodC = table.RightMoodC.ToList();
        var moodD = table.RightMoodD.ToList();

        switch (mode)
        {
            case Mode.Insert:
                dialogue.Insert(asIndex, string.Empty);
                name.Insert(asIndex, string.Empty);
                // New rows start with mood 1, which is odd, so Refresh shows all four as not
                // speaking.
                moodA.Insert(asIndex, 1);
                moodB.Insert(asIndex, 1);
                moodC.Insert(asIndex, 1);
                moodD.Insert(asIndex, 1);
                if (_saveSprite)
                {
                    spriteA.Insert(asIndex, string.Empty);
                    spriteB.Insert(asIndex, string.Empty);
                    spriteC.Insert(asIndex, string.Empty);
                    spriteD.Insert(asIndex, string.Empty);
                }

                break;
            case Mode.Delete:
                dialogue.RemoveAt(asIndex);
                name.RemoveAt(asIndex);
                moodA.RemoveAt(asIndex);
                moodB.RemoveAt(asIndex);
                moodC.RemoveAt(asIndex);
                moodD.RemoveAt(asIndex);
                if (_saveSprite)
                {
                    spriteA.RemoveAt(asIndex);
                    spriteB.RemoveAt(asIndex);
                    spriteC.RemoveAt(asIndex);
                    spriteD.RemoveAt(asIndex);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException("mode", mode, null);
        }

        table.Text = dialogue.ToArray();
        table.Name = name.ToArray();
        table.LeftMoodA = moodA.ToArray();
        table.LeftMoodB = moodB.ToArray();
        table.RightMoodC = moodC.ToArray();
        table.RightMoodD = moodD.ToArray();
        if (_saveSprite)
        {
            table.LeftSpriteA = spriteA.ToArray();
            table.LeftSpriteB = spriteB.ToArray();
            table.RightSpriteC = spriteC.ToArray();
            table.RightSpriteD = spriteD.ToArray();
        }

        Singleton<ChatEditor>.Instance.CurrentTable = table;
        Singleton<ChatEditor>.Instance.Save();
    }

    /// <summary>
    /// For example, on row 3 a blank row is inserted at 3 and the edited row moves to 4.
    /// PreviousLine saves the fields to row 4 and then shows the blank row 3.
    /// </summary>
    public void InsertLineBefore()
    {
        InsertOrDeleteFromTable(_lineIndex, Mode.Insert);
        _lineIndex++; // The current line moved down; save it there, then show the new one
        PreviousLine();
    }

    public void InsertLineAfter()
    {
        // Inserts below the current row. NextLine saves the current fields if AutoSave is on and
        // then shows the new blank row.
        InsertOrDeleteFromTable(_lineIndex + 1, Mode.Insert);
        NextLine();
    }

    /// <summary>
    /// Refresh first loads the row that slid into this index, or the new last row, so the form
    /// matches the table. PreviousLine then moves up one row, saving that loaded row back unchanged
    /// if AutoSave is on. For example, deleting row 3 of 10 leaves 9 rows and ends on row 2.
    /// </summary>
    public void DeleteLine()
    {
        InsertOrDeleteFromTable(_lineIndex, Mode.Delete);
        Refresh();
        PreviousLine();
    }

    public void ToggleAutosave()
    {
        AutoSave = !AutoSave;
    }

    /// <summary>
    /// Saves any pending edit when the editor closes, but only with AutoSave on.
    /// </summary>
    public void OnClose()
    {
        if (AutoSave)
        {
            Save();
        }
    }


}
