/*
 * Serializable data for one multiple-choice prompt: its message, choices and correct choice.
 */
using UnityEngine;

[System.Serializable]
public struct MultipleChoiceDialogueTable
{
    public string[]Choices;
    public string Message;
    public int MessageParameter;
    public int CorrectChoice;
}
