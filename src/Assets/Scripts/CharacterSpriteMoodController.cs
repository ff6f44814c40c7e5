/*
 * Shows one mood sprite for a character portrait in one of four slots. Each controller listens to
 * the shared mood event, which carries a mood for all four slots, and takes the value for its own
 * WhichSide. The mood value is used directly as an index into Sprites, so the entries must follow
 * the Mood enum order.
 */
using System;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;

public class CharacterSpriteMoodController : MonoBehaviour
{
    public enum Mood
    {
        NeutralSpeaking,
        NeutralNotSpeaking,
        HappySpeaking,
        HappyNotSpeaking,
        SadSpeaking,
        SadNotSpeaking,
        ExtraASpeaking,
        ExtraANotSpeaking,
        ExtraBSpeaking,
        ExtraBNotSpeaking,
        PhoneSpeaking,
        PhoneNotSpeaking,
        PhoneSadSpeaking,
        PhoneSadNotSpeaking,
        PhoneCrySpeaking,
        PhoneCryNotSpeaking
    }
    public enum Side
    {
        LeftA, LeftB, RightC, RightD
    }

    public Side WhichSide;

    [Header("After using Rename button, obj name should match index", order = 0)]
    [Header("The order of the sprites in the hierarchy does not matter", order = 1)]
    public GameObject[] Sprites;

    void Awake()
    {
        Singleton<EventManager>.Instance.MoodChangeEvent.AddListener(ChangeMood);
        Sprites.ToList().ForEach(sprite => sprite.SetActive(false));
        // Index 0 is NeutralSpeaking, so every portrait starts in that pose.
        Sprites[(int) Mood.NeutralSpeaking].SetActive(true);
    }

    private void ChangeMood(int leftMoodA, int leftMoodB, int rightMoodC, int rightMoodD)
    {
        // Inactive portraits return before touching their sprites, so only visible slots change.
        if (!gameObject.activeInHierarchy)
            return;
        Sprites.ToList().ForEach(obj => obj.SetActive(false));
        int selfMood = 0;
        switch (WhichSide)
        {
            case Side.LeftA:
                selfMood = leftMoodA;
                break;
            case Side.LeftB:
                selfMood = leftMoodB;
                break;
            case Side.RightC:
                selfMood = rightMoodC;
                break;
            case Side.RightD:
                selfMood = rightMoodD;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // A mood past the last sprite falls back to index 1, NeutralNotSpeaking: with 16 sprites,
        // a mood of 20 shows Sprites[1].
        if (Sprites == null || selfMood > Sprites.Length - 1)
            selfMood = 1;

        Sprites[selfMood].SetActive(true);
    }

}
