/*
 * Runs a checklist for day six. When the day-start event reports day 6, the state becomes
 * Monitoring. Each DidTalkToCharacter call can tick one of eight slots. While monitoring, Update
 * keeps Mom hidden until every slot is true, then shows Mom and moves to
 * WaitingForInterfaceChange. No code in this class leaves that state or enters DidFinish.
 */
using System;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class DaySixManager : Singleton<DaySixManager>
{
    public enum State
    {
        Idle,
        Monitoring,
        WaitingForInterfaceChange,
        DidFinish
    }

    public State DaySixState;
    public bool[] AllKids;
    public GameObject Mom;
    public GameObject Dean;
    private void Awake()
    {
        // Eight slots. Indexes 0 to 6 each match one name below, and index 7 is shared by "Dean"
        // and "Clerk".
        AllKids = new bool[] { false, false, false, false, false, false, false, false };
        Singleton<EventManager>.Instance.DayStartEvent.AddListener(Activate);
    }

    private void Update()
    {
        switch (DaySixState)
        {
            case State.Idle:
                break;
            case State.Monitoring:
                // Mom is hidden on every monitoring frame. The reveal below only happens in the
                // frame that leaves Monitoring, so later frames never hide Mom again.
                Mom.SetActive(false);
                if (Array.TrueForAll(AllKids, (element => element == true)))
                {
                    DaySixState = State.WaitingForInterfaceChange;
                    Mom.SetActive(true);
                }
                break;
            case State.WaitingForInterfaceChange:
                break;
            case State.DidFinish:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void Activate(int day)
    {
        if (day == 6)
        {
            DaySixState = State.Monitoring;
        }
    }

    /// <summary>
    /// Unknown names change nothing. Repeat calls only set an already-true slot again.
    /// </summary>
    public void DidTalkToCharacter(string which)
    {
        if (which == "Blythe")
            AllKids[0] = true;
        if (which == "Janey")
            AllKids[1] = true;
        if (which == "AnthonyAmber")
            AllKids[2] = true;
        if (which == "Donna")
            AllKids[3] = true;
        if (which == "Jimmy")
            AllKids[4] = true;
        if (which == "Harold")
            AllKids[5] = true;
        if (which == "Linda")
            AllKids[6] = true;
        if (which == "Dean" || which == "Clerk")
        {
            AllKids[7] = true;
            // Only the Dean/Clerk slot also turns off a button, so that character can't be clicked
            // again.
            Dean.GetComponent<Button>().interactable = false;
        }

    }
}
