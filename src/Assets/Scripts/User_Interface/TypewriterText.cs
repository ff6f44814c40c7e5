/*
 * Reveals a string one character at a time in a UI Text, paced by elapsed frame time and a
 * per-character delay. UpdateString sets the target text with tags removed and resets the timer.
 * Each Update then works out how many characters to show and writes that prefix to TextObject.
 * QuickFinishLine makes the next Update show the whole string, and DidFinish reports whether the
 * shown text equals the target.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class TypewriterText : MonoBehaviour
{
    [Range(0.0f, 0.005f)]
    private bool _instantMode;
    // Behavior
    private string _targetString;
    private string _displayString;
    private int _index;
    private List<string> _openTags;
    private List<string> _closeTags;
    private float _timeOnThisLine;
    private float _millisPerCharacter;

	public Text TextObject; 

    void Start() 
	{
        _openTags = new List<string>();
        _closeTags = new List<string>();
    }

    void Update()
    {
        if(string.IsNullOrEmpty(_targetString))
        {
            _displayString = string.Empty;
            TextObject.text = _displayString;
            return;
        }

        if (_instantMode)
        {
            _displayString = _targetString;
            TextObject.text = _displayString;
            _index = _targetString.Length - 1;
            _instantMode = false;
            _timeOnThisLine = float.PositiveInfinity;
            return;
        }

        if(_index >= _targetString.Length)
        {
            _displayString = _targetString;
            return;
        }

        if (Mathf.Floor(_timeOnThisLine / _millisPerCharacter) < _targetString.Length )
        {
            _timeOnThisLine += Time.deltaTime;
            // Elapsed seconds are turned into milliseconds and divided by the delay, so 0.25 s at
            // 50 ms per character shows 5 characters.
            _index = Mathf.FloorToInt(_timeOnThisLine * 1000 / _millisPerCharacter);
            if (_index > _targetString.Length)
            {
                _index = _targetString.Length;
            }
            _displayString = _targetString.Substring(0, _index);
            TextObject.text = _displayString;
        }
        else
        {
            TextObject.text = _displayString;
        }
    }

    public void UpdateString(string str, bool instant = false)
    {
        _instantMode = instant;
        // The delay is re-read from the options slider on every call, replacing any earlier
        // SetDelay value.
        this.SetDelay((int)Singleton<OptionsModule>.Instance.TextDelayMillisSlider.value);
        var inputString = !string.IsNullOrEmpty(str) ? str : string.Empty;
        // Anything between angle brackets is removed, so "<b>Hi</b>" becomes "Hi" and the revealed
        // prefix never holds part of a tag.
        _targetString = Regex.Replace(inputString, @"<[^>]*>", string.Empty);
        _timeOnThisLine = 0.0f;
        _index = 0;
    }

    public bool DidFinish()
    {
        return string.Equals(_targetString, _displayString);
    }

    public void QuickFinishLine()
    {
        // Takes effect on the next Update, which shows the full string at once.
        _instantMode = true;
    }

    public void SetDelay(int millisPerCharacter)
    {
        _millisPerCharacter = millisPerCharacter;
    }

}
