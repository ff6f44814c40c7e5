/*
 * Runs a set of choice buttons for teaching dialogue. Start picks a random colour, records the
 * buttons' positions and hides the set. UpdateButtons fills the labels for the calling
 * TeachingManager, moves to the next colour and shuffles the buttons between the recorded
 * positions. OnSelection then reports the chosen button back to that manager.
 */
using System;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class MultipleChoiceSet : MonoBehaviour {

    public GameObject[] ChoiceButtons;
    public Vector3[] Positions;
    private TeachingManager _currentManager;
    public Sprite[] SpriteSetsA, SpriteSetsB;

    private int _currentColorIndex;



    void Start()
    {
        _currentColorIndex = Random.Range(0, SpriteSetsA.Length);
        ChangeSpriteSet(_currentColorIndex);

        Positions = new Vector3[3];
        var list = new System.Collections.Generic.List<Vector3>();
        // The buttons' starting positions become the pool that ShufflePositions deals out,
        // replacing the three-element array above.
        ChoiceButtons.ToList().ForEach(button =>  list.Add(button.GetComponent<RectTransform>().anchoredPosition3D));
        Positions = list.ToArray();
        gameObject.SetActive(false);

    }

    public void OnEnable()
    {
        // Clears chat sprites 2 and 3 and hides every nametag before setting nametag 1.
        Singleton<ChatView>.Instance.SetSprite(2, string.Empty);
        Singleton<ChatView>.Instance.SetSprite(3, string.Empty);

        Singleton<ChatManager>.Instance.NameTags.ToList().ForEach(obj => obj.SetActive(false));
        ChatManager.SetNametag(1, "Dana");
    }


    public void UpdateButtons(TeachingManager fromManager, string[] choices)
    {
        _currentManager = fromManager;

        // Choices beyond the button count are dropped, and buttons beyond the choice count keep
        // their old labels.
        for (int i = 0; i < choices.Length; i++)
        {
            if (ChoiceButtons.Length > i)
            {
                ChoiceButtons[i].GetComponentInChildren<Text>().text = choices[i];
            }
            else
                break;
        }

        ChangeSpriteSet();

        ShufflePositions();

    }

    void ShufflePositions()
    {
        var rand = new System.Random();

        var positions =
            Positions.OrderBy(a => rand.Next()).ToList().ToArray();
        for (int i = 0; i < ChoiceButtons.Length; i++)
            ChoiceButtons[i].GetComponent<RectTransform>().anchoredPosition3D = positions[i];
    }

    /// <summary>
    /// which is a button index, not a screen slot, so it stays tied to its label after shuffling.
    /// </summary>
    public void OnSelection(int which)
    {
        _currentManager.UpdateString(ChoiceButtons[which].GetComponentInChildren<Text>().text);
        _currentManager.OnSelectChoice(which);


    }

    public void ChangeSpriteSet(int toSet)
    {
        ChoiceButtons.ToList().ForEach(button =>
        {
            var b = button.GetComponentInChildren<Button>();
            b.image.sprite = SpriteSetsA[toSet];
            b.spriteState = new SpriteState() {highlightedSprite = SpriteSetsB[toSet]};
        });
    }

    public void ChangeSpriteSet()
    {
        _currentColorIndex++;
        // Wraps the colour index: with three sets, index 2 steps back to 0.
        if(_currentColorIndex > SpriteSetsA.Length - 1)
            _currentColorIndex = 0;
        ChangeSpriteSet(_currentColorIndex);
    }
}
