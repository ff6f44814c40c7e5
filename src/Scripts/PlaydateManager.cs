/*
 * Builds a playdate by collecting kids into _playdateInfo, shows only the kid objects that can be
 * picked, and resolves the playdate. Resolving records it through GameManager, starts the
 * playdate-end chat, and resets the info for the next playdate.
 */
using System;
using System.Collections.Generic;
using Assets.PrototypingKit.Patterns;
using Chat;
using UnityEngine;

public class PlaydateManager : Singleton<PlaydateManager>
{
    public struct PlaydateInfo
    {
        public List<KidDictionary.KidByName.CharacterName> InvolvedKids;
        public int Date;
    }

    public GameObject[] Kids;

    private PlaydateInfo _playdateInfo;

    private void Start()
    {
        // The list is created here so AddKidToPlaydate can add to it.
        _playdateInfo = new PlaydateInfo {InvolvedKids = new List<KidDictionary.KidByName.CharacterName>()};

        EventManager.Instance.CalendarSelectDateEvent.AddListener(OnSelectDateEvent);
    }

    public void ToggleKids()
    {
        if (GameManager.Instance.startDebug)
        {
            foreach (GameObject gameObj in Kids)
            {
                gameObj.SetActive(true);
            }
        }
        else
        {
            var available = GameManager.Instance.GetFriendshipSuccessByDay(GameManager.Instance.UserInfo.CurrentDay - 1);
            for (var i = 0; i < Kids.Length; i++)
            {
                // Kids[i] stands for CharacterName value i, so the Kids array must follow the
                // enum's declaration order. A kid is offered only if the friendship on the
                // previous day succeeded.
                Kids[i].SetActive(available.Contains((KidDictionary.KidByName.CharacterName)i));
            }
        }
    }

    public void OnSelectDateEvent(int date)
    {
        
    }

    public void ResolvePlaydate()
    {
        GameManager.Instance.UpdatePlaydateHistory(_playdateInfo);

        InterfaceManager.Instance.StartChat(Resources.Load(GeneralChat.Path[GeneralChat.Category.PlaydateEnd]) as TextAsset);

        // At least one kid must have been added before this call, or InvolvedKids[0] throws.
        Debug.Log("Kimmy had a playdate with " + _playdateInfo.InvolvedKids[0] + "!");
        // A fresh list is assigned, so the next playdate starts with no kids.
        _playdateInfo = new PlaydateInfo { InvolvedKids = new List<KidDictionary.KidByName.CharacterName>() };
    }

    public void AddKidToPlaydate(KidDictionary.KidByName.CharacterName kid)
    {
        _playdateInfo.InvolvedKids.Add(kid);
    }
}
