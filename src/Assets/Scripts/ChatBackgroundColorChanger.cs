/*
 * Tints the chat background by time of day. The day-start event sets NormalColor and the day-end
 * event sets AfternoonColor, while SetNight is left for outside callers.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.PrototypingKit.Patterns;


public class ChatBackgroundColorChanger : CanvasImageColorChanger
{
    public Color NormalColor, AfternoonColor, NightColor;
    
    void Awake()
    {
        Singleton<EventManager>.Instance.DayStartEvent.AddListener(SetNormal);
        Singleton<EventManager>.Instance.DayEndEvent.AddListener(SetAfternoon);
    }


    /// <summary>
    /// The day number goes unused; the parameter is only there to match the day-start event's
    /// signature.
    /// </summary>
    public void SetNormal(int day)
    {
        SetColor(NormalColor);
    }
    public void SetNight()
    {
        SetColor(NightColor);
    }
    public void SetAfternoon()
    {
        SetColor(AfternoonColor);
    }
}
