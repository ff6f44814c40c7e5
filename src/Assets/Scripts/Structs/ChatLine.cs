/*
 * Holds one line of chat: its text, speaker name and nametag position, notify and sticker flags,
 * and a mood and sprite name for each of four character slots.
 */
using System.Security.Cryptography;
using UnityEngine;

public struct ChatLine
{
    public string Text; //our intended text to display
    public int NametagPosition;

    #region NEW
    public string Name;
    public bool Notify;
    public bool StickerGet;
    public int LeftMoodA;
    public int LeftMoodB;
    public int RightMoodC;
    public int RightMoodD;
    public string LeftSpriteA;
    public string LeftSpriteB;
    public string RightSpriteC;
    public string RightSpriteD;
    #endregion

}
