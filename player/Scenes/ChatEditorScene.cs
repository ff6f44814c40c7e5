// Stand-in for Unity's ChatEditor scene file: builds its objects in code.
using System.Collections.Generic;
using Chat;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PlayerHost
{
    /// The designers' dialogue editor (build index 4): it edits the chat tables under Application.dataPath.
    public static class ChatEditorScene
    {
        /// <summary>
        /// The letters of the four sprite sides. Its length sizes every per-side array built below
        /// (MoodFields, SpriteFields, Mood, Sprite, MoodNames) and the loops that fill them, and
        /// each letter ends an object name, so side 2 gives "MoodC", "SpriteC", "LineMoodC" and
        /// "CharacterC".
        /// </summary>
        static readonly string[] Sides = { "A", "B", "C", "D" };

        /// <summary>
        /// The line editor component is made first because listeners wired later, on the category
        /// and file dropdowns and on the buttons, close over lineEditor. Listeners run in the order
        /// they are added, and several objects here rely on that order.
        /// </summary>
        public static void Build()
        {
            var canvas = Kit.Obj("Canvas");
            // good and bad go only to the LineCounter backgrounds; speaking and notSpeaking are
            // shared by the line editor and the mood helper, so both tint speakers the same way.
            var good = new Color(0.6f, 1f, 0.6f);
            var bad = new Color(1f, 0.5f, 0.5f);
            var speaking = new Color(0.5f, 0.9f, 0.5f);
            var notSpeaking = new Color(0.35f, 0.35f, 0.35f);

            var line = Kit.Obj("LineEditor", canvas);
            var lineEditor = line.AddComponent<ChatLineEditor>();

            // Files: the editor, its file dropdown (the preview's), next/previous, list all, new file, save
            var files = Kit.Obj("Files", canvas);
            var editor = files.AddComponent<ChatEditor>();
            // One Dropdown serves both the file list and the preview: PreviewDialogue sits on the
            // dropdown's own object, and the ChatEditor is handed that same Dropdown through
            // GetComponent.
            var preview = Dropdown("FileDropdown", files).gameObject.AddComponent<PreviewDialogue>();
            var fileDropdown = preview.GetComponent<Dropdown>();
            preview.Text = Kit.Text("Preview", canvas);
            preview.LabelText = Kit.Text("PreviewLabel", canvas, "Preview");
            preview.QuickSpritePreview = Kit.Text("QuickSpritePreview", canvas);
            preview.HtmlColors = new string[0];
            editor.FileDropdown = fileDropdown;
            editor.PreviewDialogue = preview;
            editor.TextObject = Kit.Text("FileList", files);
            // listAll and newFile are kept so that more listeners can be added below. A ListAll
            // click then runs editor.ListAll, editor.Refresh and lineEditor.ShowFirstLine, in that
            // order.
            var listAll = Kit.Button("ListAll", files, editor.ListAll);
            Kit.Button("NextFile", files, editor.NextFile);
            Kit.Button("PreviousFile", files, editor.PreviousFile);
            editor.ManualField = Field("NewFileName", files);
            var newFile = Kit.Button("NewFile", files, editor.MakeNewFile);
            editor.CreateInsteadOfLoad = Kit.Add<Toggle>("CreateInsteadOfLoad", files);
            Kit.Button("Save", files, editor.Save);

            var categorySelect = Dropdown("CategorySelect", files).gameObject.AddComponent<CategorySelect>();
            categorySelect.Dropdown = categorySelect.GetComponent<Dropdown>();
            // Option order fixes the index that onValueChanged passes: 0 is "All", 1 to 6 are Day1
            // to Day6, and 11 is "Playdate".
            categorySelect.Dropdown.AddOptions(new List<string> { "All", "Day1", "Day2", "Day3", "Day4", "Day5", "Day6", "Generic", "Intro", "Mom", "Clerk", "Playdate" });
            var personSelect = Dropdown("PersonSelect", files).gameObject.AddComponent<PersonEditorSelect>();
            personSelect.CategorySelect = categorySelect;
            // On a category change, the person list is rebuilt first and the first line is shown
            // after it.
            categorySelect.Dropdown.onValueChanged.AddListener(personSelect.Callback);
            categorySelect.Dropdown.onValueChanged.AddListener(value => lineEditor.ShowFirstLine());

            // The whole table's fields
            var table = Kit.Obj("Table", canvas);
            editor.DialogueEditor = Field("Lines", table, editor.UpdateLines);
            editor.NameEditor = Field("Names", table, editor.UpdateNames);
            editor.DescriptionField = Field("Description", table, editor.UpdateDescription);
            editor.CustomMessageField = Field("CustomMessage", table, editor.UpdateCustomMessage);
            editor.CustomMessageParamField = Field("CustomMessageParam", table, editor.UpdateCustomMessageParams);
            editor.MoodFields = new InputField[Sides.Length];
            editor.SpriteFields = new InputField[Sides.Length];
            for (var i = 0; i < Sides.Length; i++)
            {
                // WhichList is the side index, 0 to 3. The listener ignores the typed text and
                // calls Submit, which works from the component's own Input.
                var mood = Field("Mood" + Sides[i], table).gameObject.AddComponent<MoodInputField>();
                mood.Input = mood.GetComponent<InputField>();
                mood.WhichList = i;
                // mood and sprite are declared inside the loop body, so each lambda captures its
                // own component rather than the last one made.
                mood.Input.onEndEdit.AddListener(text => mood.Submit());
                editor.MoodFields[i] = mood.Input;

                var sprite = Field("Sprite" + Sides[i], table).gameObject.AddComponent<SpriteInputField>();
                sprite.Input = sprite.GetComponent<InputField>();
                sprite.WhichList = i;
                sprite.Input.onEndEdit.AddListener(text => sprite.Submit());
                editor.SpriteFields[i] = sprite.Input;
            }

            var relationships = Kit.Add<RelationshipEditor>("Relationships", table);
            // The relationship fields are children of the RelationshipEditor's object, but their
            // end-edit handlers are the ChatEditor's update methods.
            relationships.Friends = Field("Friends", relationships.gameObject, editor.UpdateFriends);
            relationships.Enemies = Field("Enemies", relationships.gameObject, editor.UpdateEnemies);
            relationships.Notify = Field("Notifications", relationships.gameObject, editor.UpdateNotifications);

            // One toggle per flag, in the enum's order; the last two keep the flags Setup does not hand out
            var flagEditor = Kit.Add<EventFlagEditor>("EventFlags", table);
            // The list holds every integer from 0 to (int)CloseChatView, cast to a flag, with
            // ShowEndScreen and SendMessage added after. If CloseChatView were 5, that would give
            // toggles 0 to 5 and then the two extra ones, eight in all.
            var flags = new List<EventFlags.Flags>();
            for (var f = 0; f <= (int)EventFlags.Flags.CloseChatView; f++) flags.Add((EventFlags.Flags)f);
            flags.Add(EventFlags.Flags.ShowEndScreen);
            flags.Add(EventFlags.Flags.SendMessage);
            foreach (var flag in flags)
            {
                // Each toggle is named "Flag" plus the flag's name, for example "FlagSendMessage",
                // and its label child is that name plus "Label".
                var toggle = Kit.Add<Toggle>("Flag" + flag, flagEditor.gameObject);
                Kit.Text(toggle.name + "Label", toggle.gameObject);
                toggle.gameObject.AddComponent<EventFlagToggle>().IsFlag = flag;
            }

            // The line editor: one line of the table at a time
            lineEditor.LineNumber = Field("LineNumber", line, lineEditor.Refresh);
            // The line's name and text fields save the line when editing ends; the lambdas drop
            // the typed text, and Save reads the fields itself.
            lineEditor.NameField = Field("LineName", line, text => lineEditor.Save());
            lineEditor.DialogueField = Field("LineText", line, text => lineEditor.Save());
            lineEditor.Mood = new InputField[Sides.Length];
            lineEditor.Sprite = new InputField[Sides.Length];
            lineEditor.MoodNames = new GameObject[Sides.Length];
            lineEditor.NextButton = Kit.Button("NextLine", line, lineEditor.NextLine);
            lineEditor.PreviousButton = Kit.Button("PreviousLine", line, lineEditor.PreviousLine);
            Kit.Button("InsertLineBefore", line, lineEditor.InsertLineBefore);
            Kit.Button("InsertLineAfter", line, lineEditor.InsertLineAfter);
            Kit.Button("DeleteLine", line, lineEditor.DeleteLine);
            // The toggle's new value is ignored: every change, on or off, calls ToggleAutosave.
            Kit.Add<Toggle>("AutoSave", line).onValueChanged.AddListener(on => lineEditor.ToggleAutosave());
            lineEditor.EditableSpriteColor = Color.white;
            lineEditor.SpeakingColor = speaking;
            lineEditor.NotSpeakingColor = notSpeaking;

            var moodHelper = Kit.Add<ChatEditorMoodHelper>("MoodButtons", line);
            moodHelper.SpeakingColor = speaking;
            moodHelper.NotSpeakingColor = notSpeaking;
            moodHelper.SetForSpeakingCharacter = Kit.Add<Toggle>("ForSpeakingCharacter", line);
            // isOn is set before the listener is added, so this first setting does not call
            // RefreshButtons.
            moodHelper.SetForSpeakingCharacter.isOn = true;
            moodHelper.SetForSpeakingCharacter.onValueChanged.AddListener(on => moodHelper.RefreshButtons());
            lineEditor.ChatEditorMoodHelper = moodHelper;

            // The button has no parent, so it is built as a root object and then handed to
            // Kit.Prefab. Its click already calls its own MoodSetButton.SetMood, and
            // MoodButtonName gives each copy its mood's name in Start.
            var prefab = Kit.Button("MoodSetButton", null);
            Kit.Text("MoodSetButtonLabel", prefab.gameObject);
            var moodSet = prefab.gameObject.AddComponent<MoodSetButton>();
            prefab.onClick.AddListener(moodSet.SetMood);
            prefab.gameObject.AddComponent<MoodButtonName>();
            moodHelper.ButtonPrefab = Kit.Prefab(prefab.gameObject);

            for (var i = 0; i < Sides.Length; i++)
            {
                // which is a fresh copy of i for each button. The for loop's i is one variable for
                // the whole loop, so a lambda that captured i directly would see 4 on every click.
                var which = i;
                lineEditor.Mood[i] = Field("LineMood" + Sides[i], line, text => lineEditor.Save());
                // Unlike the line mood fields, the line sprite fields get no end-edit listener.
                lineEditor.Sprite[i] = Field("LineSprite" + Sides[i], line);
                // SetCharacter runs before RefreshButtons so that the refreshed buttons reflect
                // the newly chosen side.
                var character = Kit.Button("Character" + Sides[i], line, () =>
                {
                    moodHelper.SetCharacter(which);
                    moodHelper.RefreshButtons();
                });
                Kit.Text("Character" + Sides[i] + "Mood", character.gameObject);
                lineEditor.MoodNames[i] = character.gameObject;
            }

            // Opening a file: the whole table, then its first line
            fileDropdown.onValueChanged.AddListener(value =>
            {
                editor.Refresh();
                lineEditor.ShowFirstLine();
            });
            // These listeners follow the ones added when the buttons were made, so a table is
            // loaded or created before its first line is shown.
            listAll.onClick.AddListener(editor.Refresh);
            listAll.onClick.AddListener(lineEditor.ShowFirstLine);
            newFile.onClick.AddListener(lineEditor.ShowFirstLine);

            // Line counts: lines and names must match; sprites match them or hold one; moods match them
            var counter = Kit.Add<LineCounter>("LineCounter", table);
            // The counted fields come in this order: lines, names, sprites A to D, then moods A to
            // D, ten in all. Displays and Backgrounds share these indices, so index 2 is SpriteA,
            // with the display "SpriteACount" and the background SpriteA's own Image.
            var counted = new List<InputField> { editor.DialogueEditor, editor.NameEditor };
            counted.AddRange(editor.SpriteFields);
            counted.AddRange(editor.MoodFields);
            counter.Fields = counted.ToArray();
            counter.Displays = new Text[counted.Count];
            counter.Backgrounds = new Image[counted.Count];
            for (var i = 0; i < counted.Count; i++)
            {
                counter.Displays[i] = Kit.Text(counted[i].name + "Count", counter.gameObject);
                counter.Backgrounds[i] = counted[i].GetComponent<Image>();
            }
            counter.NormalColor = Color.white;
            counter.GoodColor = good;
            counter.BadColor = bad;
        }

        /// <summary>
        /// Every field gets an Image before its InputField; that Image is the background
        /// LineCounter recolours.
        /// </summary>
        static InputField Field(string name, GameObject parent, UnityAction<string> onEndEdit = null)
        {
            var go = Kit.Obj(name, parent);
            go.AddComponent<Image>();
            var field = go.AddComponent<InputField>();
            if (onEndEdit != null) field.onEndEdit.AddListener(onEndEdit);
            return field;
        }

        /// <summary>
        /// The caption is a child Text named after the dropdown plus "Label", for example
        /// "CategorySelectLabel".
        /// </summary>
        static Dropdown Dropdown(string name, GameObject parent)
        {
            var dropdown = Kit.Add<Dropdown>(name, parent);
            dropdown.captionText = Kit.Text(name + "Label", dropdown.gameObject);
            return dropdown;
        }
    }

    /// Names each mood button after its mood (e.g. HappySpeaking) once ChatEditorMoodHelper has set it up, so `click` can tell them apart.
    public class MoodButtonName : MonoBehaviour
    {
        void Start()
        {
            // ForMood is cast to the Mood enum, and ToString gives the member's name; a value with
            // no named member would give its digits instead.
            name = ((CharacterSpriteMoodController.Mood)GetComponent<MoodSetButton>().ForMood).ToString();
        }
    }
}
