/*
 * Drives an on-screen watch that spins its minute hands and then moves its hour hand at each turn
 * end. TurnEndEvent expands the watch, starts a spin and shows either the turn-end or the day-end
 * text. Update then steps a state machine from Animating through ChangingHourHand and HoldDelay to
 * AnimationDidFinish, and the close button is disabled during the hold. Collapsing or hiding sets
 * Resetting, which restores the delay and hides both texts before returning to Idle. The hour
 * shown comes from the turns remaining.
 */
using System;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class Watch : MonoBehaviour
{
    /// <summary>
    /// These are degrees per frame, and the same value also drains _spinTimer, so a spin's length
    /// is set in frames rather than seconds.
    /// </summary>
    private readonly float _spinSpeed = -12f;
    public State WatchState;

    public bool Expanded;
    public GameObject Small;
    public GameObject Large;
    public GameObject[] Hours;
    public GameObject[] HoursLarge;

    public GameObject SpinToMin;
    public GameObject LittleSpinToMin;

    public GameObject TurnEndText;
    public GameObject DayEndText;

    private float _spinTimer;
    private bool _shouldChangeHand;
    /// <summary>
    /// Seconds the close button stays disabled after the hour hand moves. It is counted down in
    /// place during HoldDelay, and the inspector value is kept in _onFinishedDelayInit so it can be
    /// restored.
    /// </summary>
    public float OnFinishedAnimationDelay;

    private float _onFinishedDelayInit;
    public Button CloseWatchButton;

    public enum State
    {
        Idle,
        Animating,
        ChangingHourHand,
        HoldDelay,
        AnimationDidFinish,
        Resetting
    }

    private void Awake()
    {
        EventManager.Instance.TurnEndEvent.AddListener(Expand);
        EventManager.Instance.TurnEndEvent.AddListener(Spin);

        EventManager.Instance.DayStartEvent.AddListener(OnDayStartEvent);
        EventManager.Instance.TurnEndEvent.AddListener(ShowTurnEndText);
    }

    private void Start()
    {
        ChangeHourHand();

        TurnEndText.SetActive(false);
        DayEndText.SetActive(false);

        // The inspector delay is saved once here so that Spin and Resetting can restore it after
        // HoldDelay has used it up.
        _onFinishedDelayInit = OnFinishedAnimationDelay;
        WatchState = State.Idle;
    }

    private void Update()
    {
        switch (WatchState)
        {
            case State.Idle:
                CloseWatchButton.interactable = true;
                break;

            #region Animation

            case State.Animating:
                // _spinTimer holds the degrees left to turn. For example, 390 loses 12 per frame,
                // so the hands turn for 33 frames until it reaches -6, and the next frame moves
                // on.
                if (_spinTimer > 0)
                {
                    SpinToMin.transform.Rotate(0f, 0f, _spinSpeed);
                    LittleSpinToMin.transform.Rotate(0f, 0f, _spinSpeed);

                    _spinTimer += _spinSpeed;
                }
                else
                {
                    WatchState = State.ChangingHourHand;
                }

                break;
            
            // This state lasts a single frame: the hour hand moves after the spin ends, and then
            // the hold begins.
            case State.ChangingHourHand:
                ChangeHourHand();
                WatchState = State.HoldDelay;
                break;

            case State.HoldDelay:
                // While the delay is above zero, the close button stays blocked; e.g. a 1.5 delay
                // blocks it for about 1.5 seconds.
                if (OnFinishedAnimationDelay > 0)
                {
                    OnFinishedAnimationDelay -= Time.deltaTime;
                    CloseWatchButton.interactable = false;
                }
                else
                {
                    WatchState = State.AnimationDidFinish;
                    CloseWatchButton.interactable = true;
                }

                break;

            case State.AnimationDidFinish:
                /// Wait till Users close the watch
                CloseWatchButton.interactable = true;
                break;

            case State.Resetting:
                // Restoring the delay here makes the next turn-end hold last its full inspector
                // length.
                OnFinishedAnimationDelay = _onFinishedDelayInit;
                WatchState = State.Idle;

                CloseWatchButton.interactable = true;

                // Reset Watch visuals, in case Watch gets opened again
                DayEndText.SetActive(false);
                TurnEndText.SetActive(false);
                break;

            #endregion

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void Spin()
    {
        // The spin is random each turn, from 360 to 420 degrees, so the hands stop at a different
        // angle each time.
        _spinTimer = UnityEngine.Random.Range(360f, 420f);
        _shouldChangeHand = true;
        OnFinishedAnimationDelay = _onFinishedDelayInit;

        WatchState = State.Animating;
    }

    /// <summary>
    /// Works like Spin but with 24 times the angle, 8640 to 10080 degrees, which at 12 per frame is
    /// 720 to 840 frames.
    /// </summary>
    private void DaySpin()
    {
        Spin();
        _spinTimer *= 24;
    }
    
    public void OnClick()
    {
        // Outside the map and tutorial map views, a click hides the whole watch instead of
        // toggling its size.
        if (InterfaceManager.Instance.State != InterfaceManager.InterfaceState.Map &&
            InterfaceManager.Instance.State != InterfaceManager.InterfaceState.TutorialMap)
        {
            Hide();
            return;
        }
            
        // Collapsing sets Resetting so the next Update clears both texts; expanding leaves the
        // current state untouched.
        Expanded = !Expanded;
        if (!Expanded)
            WatchState = State.Resetting;

        Set();
    }

    public void Expand()
    {
        Expanded = true;
        Set();
    }
    
    public void Hide()
    {
        Expanded = false;
        WatchState = State.Resetting;

        Small.SetActive(false);
        Large.SetActive(false);
    }

    /// <summary>
    /// Large is turned on first, then Expand sets Small off and Large on through Set.
    /// </summary>
    public void ShowLarge()
    {
        Large.SetActive(true);
        Expand();
    }

    public void ShowSmall()
    {
        Expanded = false;
        WatchState = State.Resetting;
        Set();
    }

    private void Set()
    {
        Small.SetActive(!Expanded);
        Large.SetActive(Expanded);
    }

    /// <summary>
    /// The index is 5 minus the turns remaining, so 5 turns left shows element 0 and 0 left shows
    /// element 5. Both arrays need six entries, and TurnsRemaining must stay within 0 to 5.
    /// </summary>
    private void ChangeHourHand()
    {
        // Hides all hour gameobjects
        Hours.ToList().ForEach(sprite => sprite.gameObject.SetActive(false));
        HoursLarge.ToList().ForEach(sprite => sprite.gameObject.SetActive(false));

        // Activates the correct sprite or gameobject
        Hours[5-GameManager.Instance.UserInfo.TurnsRemaining].gameObject.SetActive(true);
        HoursLarge[5-GameManager.Instance.UserInfo.TurnsRemaining].gameObject.SetActive(true);
    }

    /// <summary>
    /// The day number is not used; the hour hand is simply reset to the current turn count.
    /// </summary>
    private void OnDayStartEvent(int whichDay)
    {
        ChangeHourHand();

        // Hide the End Day text
        DayEndText.SetActive(false);
    }

    private void ShowTurnEndText()
    {
        // When TurnHelper reports no turns left, the day-end text shows in place of the turn-end
        // text.
        if (TurnHelper.Instance.TurnsRemaining == 0)
        {
            DayEndText.SetActive(true);
            TurnEndText.SetActive(false);
        }
        else
        {
            TurnEndText.SetActive(true);
            DayEndText.SetActive(false);
        }
    }
}
