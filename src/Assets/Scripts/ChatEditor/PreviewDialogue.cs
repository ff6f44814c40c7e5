/*
 * Builds a rich-text summary of a chat table. It shows the table's description and line count,
 * then for each line its sprite tags, its mood tags, the index, the upper-cased speaker, a notify
 * marker and the text. The line data comes from ChatEditor.GetLine and the ChatManagerExtensions
 * helpers. The first line's sprite tags are also copied into QuickSpritePreview.
 */
using System;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class PreviewDialogue : Singleton<PreviewDialogue>
{

    public Text Text;

    private Dropdown _dropdown;

    public Text LabelText;

    public string[] HtmlColors;

    public Text QuickSpritePreview;

	// Use this for initialization
	void Start ()
	{
	    _dropdown = GetComponent<Dropdown>();
	    _dropdown.options.Clear();
	    _dropdown.captionText.text = string.Empty;

	}

    /// <summary>
    /// The row count comes from forTable, but each row is read through ChatEditor.GetLine, so
    /// forTable needs to be the editor's current table.
    /// </summary>
    public string Display(ChatManagerExtensions.ChatLineTable forTable)
    {
        var info = string.Empty;

        info += string.Format("<i>{0}</i>\n{1} lines\n\n", forTable.description, forTable.Text.Length);
        for (var i = 0; i < forTable.Text.Length; i++)
        {
            var unused = false;
            var chatLine = Singleton<ChatEditor>.Instance.GetLine(i, out unused);
            var notification = string.Empty;
            var moods = string.Empty;
            var spriteDisplay = string.Empty;

            var moodsForLine = ChatManagerExtensions.GetMoodsForLine(chatLine);

            if (chatLine.Notify)
            {
                notification = "<color=magenta><i>Notifies</i></color>";
            }

            for (var j = 0; j < moodsForLine.Length; j++)
            {
                // Even mood values have names ending in "Speaking" (8 characters), shown lime. Odd
                // ones end in "NotSpeaking" (11 characters), shown grey. Remove drops that suffix
                // from the enum name.
                var isOdd = moodsForLine[j]%2 == 0;
                var moodName = ((CharacterSpriteMoodController.Mood)moodsForLine[j]).ToString();
                moodName = moodName.Remove(isOdd ? moodName.Length - "Speaking".Length : moodName.Length - "NotSpeaking".Length);

                moods += string.Format("[<color={1}><i>{0}</i></color>] ", moodName, !isOdd ? "grey" : "lime");
            }

            var spritesForLine = ChatManagerExtensions.GetSpritesForLine(chatLine);
            for (var j = 0; j < spritesForLine.Length; j++)
            {
                // A sprite shows green when it equals the lowercased speaker name; the sprite text
                // itself is not lowercased before comparing.
                spriteDisplay += string.Format("<color={1}>[{0}]</color> ", spritesForLine[j], chatLine.Name.ToLower()==spritesForLine[j] ? "green" : "grey" );
            }

            info += spriteDisplay + "\n"+ moods + "\n" + i + " <b>" + chatLine.Name.ToUpper() + ":</b> " + notification + "\n      " + chatLine.Text + "\n\n\n";
            if (i == 0)
            {
                QuickSpritePreview.text = spriteDisplay;
            }
        }

        return info;
    }

    public void SetCaption(string text)
    {
        GetComponent<Dropdown>().captionText.text = text;
    }

    /// <summary>
    /// First() throws InvalidOperationException when the options are empty, and Start clears them.
    /// This must therefore run only after options have been added.
    /// </summary>
    public void AutoSelectFirstOption()
    {
        var drop = GetComponent<Dropdown>();
        drop.value = 0;
        drop.captionText.text = drop.options.First().text;
        Singleton<ChatEditor>.Instance.Refresh();
    }
}
