/*
 * Builds one button per value of the Mood enum and uses those buttons to set the mood number of a
 * character in ChatLineEditor. Even mood values are the speaking variants and odd values the
 * not-speaking ones; buttons are coloured by this, and RefreshButtons enables only the variants
 * that fit the chosen character. Valid moods per character come from a fixed table indexed by the
 * CharacterName enum. SetMood and QuickSetMood write to the active character, which is the
 * speaking one while the toggle is on, then save the table and refresh the line editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class ChatEditorMoodHelper:MonoBehaviour {

    public GameObject ButtonPrefab;
    public Color SpeakingColor;
    public Color NotSpeakingColor;
    public Toggle SetForSpeakingCharacter;
    public int WhichCharacter = 0;

    private GameObject[] _buttons;

    //int value of character mood count is defined in character dictionary
    private int[] _moodsPerCharacter;

    // Use this for initialization
	private void Start () {
         SetupButtons();
        // One entry per character, in the order of the CharacterName enum's values. The table is
        // filled in Start, so CharacterMoodCount fails if it is called before Start.
        _moodsPerCharacter = new[]
        {
            4,3,3,3,4,3,3,8,8,4,4,3,3,1
        };
	}

    public bool CharacterHasMood(string characterName, CharacterSpriteMoodController.Mood whichMood)
    {
        int count = CharacterMoodCount(characterName);
        // Mood values from 0 up to count minus 1 exist; with a count of 8, values 0 to 7 pass.
        return (int)whichMood < count;
    }

    public int CharacterMoodCount(string characterName)
    {
        // Any name containing "anthony" or "amber" is looked up as the shared AnthonyAmber entry.
        if (characterName.ToLower().Contains("anthony") || characterName.ToLower().Contains("amber")) {
            characterName = "AnthonyAmber";
        }

        if (characterName.ToLower().Contains("kimmymom")) {
            characterName = "KimmyMom";
        }
        // Parsing ignores case, and a name that matches no enum value throws ArgumentException.
        int characterInt = (int)Enum.Parse(typeof (KidDictionary.KidByName.CharacterName), characterName, true);
        // Doubled because each mood has a speaking and a not-speaking value; a table entry of 4
        // gives 8.
        int count = _moodsPerCharacter[characterInt]*2;
        return count;
    }

    private void SetupButtons()
    {
        string[] moodNames = Enum.GetNames(typeof(CharacterSpriteMoodController.Mood));
        _buttons = new GameObject[moodNames.Length];
        for (int i = 0; i < moodNames.Length;  i++) {
            GameObject newButton = Instantiate(ButtonPrefab, transform);
            Text text = newButton.GetComponentInChildren<Text>();
            text.text = moodNames[i];

            newButton.transform.localScale = Vector3.one;

            bool speaking = (i%2 == 0);
            // GetMoodName overwrites both the label set above and the speaking flag computed on
            // the line before.
            text.text = GetMoodName(i, out speaking);

            newButton.GetComponent<Image>().color = (speaking) ? SpeakingColor : NotSpeakingColor;
            if (!speaking) {
                text.color = Color.white;
            }

            MoodSetButton but = newButton.GetComponent<MoodSetButton>();
            but.ChatHelper    = this;
            but.ForMood       = i;
            _buttons[i]       = newButton;
        } 
    }

    public void RefreshButtons()
    {
        int activeCharacter = (SetForSpeakingCharacter.isOn)
            ? Singleton<ChatLineEditor>.Instance.SpeakingCharacter
            : WhichCharacter;

        int maxMoodCount = CharacterMoodCount(Singleton<ChatLineEditor>.Instance.Sprite[activeCharacter].text);
        for (int h = 0; h < _buttons.Length; h++) {
            // Moods beyond the character's count are disabled. The speaking character gets only
            // even (speaking) moods, and any other character only odd ones.
            if (h > maxMoodCount-1) {
                _buttons[h].GetComponent<Button>().interactable = false;
            }else  if (SetForSpeakingCharacter.isOn || WhichCharacter == Singleton<ChatLineEditor>.Instance.SpeakingCharacter) {
                _buttons[h].GetComponent<Button>().interactable = (h%2==0);
            } else if (WhichCharacter != Singleton<ChatLineEditor>.Instance.SpeakingCharacter) {
                _buttons[h].GetComponent<Button>().interactable = !(h % 2 == 0);
            }
        }
    }

    public void SetCharacter(int which) {
        WhichCharacter = which;
    }

    public void SetMood(int setToMood) {
        int activeCharacter = (SetForSpeakingCharacter.isOn)
            ? Singleton<ChatLineEditor>.Instance.SpeakingCharacter
            : WhichCharacter;
        if (!CharacterHasMood(Singleton<ChatLineEditor>.Instance.Sprite[activeCharacter].text, (CharacterSpriteMoodController.Mood)setToMood)) {
            return;
        }
        
        Singleton<ChatLineEditor>.Instance.Mood[activeCharacter].text = setToMood.ToString();
        Singleton<ChatLineEditor>.Instance.SaveToTable();
        Singleton<ChatLineEditor>.Instance.Refresh();
    }

    public void QuickSetMood(int change) {
        int activeCharacter = (SetForSpeakingCharacter.isOn)
            ? Singleton<ChatLineEditor>.Instance.SpeakingCharacter
            : WhichCharacter;
        int currentMood = int.Parse(Singleton<ChatLineEditor>.Instance.Mood[activeCharacter].text);
        // A step that would leave the range from 0 to the number of mood names is ignored, and the
        // current mood is written back unchanged. int.Parse throws if the field is not a number.
        if (currentMood + change >= 0 && currentMood + change <= Enum.GetNames(typeof(CharacterSpriteMoodController.Mood)).Length)
        currentMood += change;

        if (!CharacterHasMood(Singleton<ChatLineEditor>.Instance.Sprite[activeCharacter].text, (CharacterSpriteMoodController.Mood)currentMood))
            return;



        Singleton<ChatLineEditor>.Instance.Mood[activeCharacter].text = currentMood.ToString();
        Singleton<ChatLineEditor>.Instance.SaveToTable();
        Singleton<ChatLineEditor>.Instance.Refresh();
    }

    public static string GetMoodName(CharacterSpriteMoodController.Mood mood, out bool speaking)
    {
        string name = mood.ToString();
        bool speak = ((int) mood%2 == 0);
        // Cuts the "Speaking" or "NotSpeaking" suffix length from the enum name according to
        // parity, so an even value named base plus "Speaking" yields base.
        name = name.Remove((!speak) ? name.Length - "NotSpeaking".Length : name.Length - "Speaking".Length);
        speaking = speak;
        return name;
    }
    public static string GetMoodName(int mood, out bool speaking) {
        
        string result = GetMoodName((CharacterSpriteMoodController.Mood)mood, out speaking);
        return result;
    }

    public static string GetMoodName(string mood, out bool speaking) {
        // Parsing is case-sensitive and throws for a name that is not a Mood value.
        CharacterSpriteMoodController.Mood chatMood = (CharacterSpriteMoodController.Mood)Enum.Parse(typeof(CharacterSpriteMoodController.Mood), mood);
        string result = GetMoodName(chatMood, out speaking);
        return result;
    }
}
