/*
 * Shows one day's calendar page for a set time, then fires one of two fade events and hides
 * itself. Either Show method picks the page and the finish event, then activates the object.
 * Activation runs OnEnable, which restarts the countdown and plays the fade and the sound. Update
 * counts the timer down and, once it reaches zero, raises the chosen event.
 */
using System;
using Assets.PrototypingKit.Patterns;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CalendarImage : MonoBehaviour
{

    [Range(0,10)]
    public float ShowForTime;
    private float _timer;
    private UnityEvent _selectedOnFinishEvent;
    public UnityEvent SimpleFadeEvent;
    public UnityEvent FadeToDayIntroEvent;
    public GameObject[] Days;
    public UnityEvent SfxEvent;

    void OnEnable()
    {
        _timer = ShowForTime;
        SimpleFadeEvent.Invoke();
        SfxEvent.Invoke();
    }

    void Update()
    {
        if (_timer > 0)
            _timer -= Time.deltaTime;
        else
        {
            _selectedOnFinishEvent.Invoke();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A showForTime of zero or less keeps the current ShowForTime; a positive value replaces it
    /// and stays in effect for later calls.
    /// </summary>
    public void ShowCalendar(int day, float showForTime = -1)
    {
        CalendarSetDay(day);
        if (showForTime > 0)
            ShowForTime = showForTime;
        // The finish event is chosen before SetActive(true), because activation starts the
        // countdown right away.
        _selectedOnFinishEvent = SimpleFadeEvent;
        gameObject.SetActive(true);
    }
    public void ShowCalendarToDayIntroAnim(int day, float showForTime = -1)
    {
        CalendarSetDay(day);
        if (showForTime > 0)
            ShowForTime = showForTime;
        _selectedOnFinishEvent = FadeToDayIntroEvent;
        gameObject.SetActive(true);
    }

    public void ShowCalendarToDayIntroAnim()
    {
        ShowCalendarToDayIntroAnim(Singleton<TurnHelper>.Instance.Day);
    }

    /// <summary>
    /// Days are numbered from 1, so day 3 shows Days[2] after every page has been hidden.
    /// </summary>
    public void CalendarSetDay(int whichDay)
    {
        Days.ToList().ForEach(o => o.SetActive(false));
        Days[whichDay - 1].SetActive(true);
    }

}
