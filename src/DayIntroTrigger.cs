/*
 * Activates one of two intro slideshow objects: the regular one before day 6 and
 * DaySixIntroSlideshow from day 6 on, with the day read from TurnHelper. The automatic entry point
 * acts only when exactly 5 turns remain, while the manual one skips that check.
 */
using System.Diagnostics.CodeAnalysis;
using Assets.PrototypingKit.Patterns;
using UnityEngine;

[SuppressMessage("ReSharper", "CheckNamespace")]
public class DayIntroTrigger : MonoBehaviour
{
    public GameObject DayIntroSlideshow;
    public GameObject DaySixIntroSlideshow;

    public void TriggerAutomaticDayIntroAnimation()
    {
        if (TurnHelper.Instance.TurnsRemaining != 5)
        {
            return;
        }

        if (TurnHelper.Instance.Day < 6)
        {
            DayIntroSlideshow.SetActive(true);    
        }
        else
        {
            DaySixIntroSlideshow.SetActive(true);
        }
        
    }

    public void TriggerManualDayIntroAnimation()
    {
        if (TurnHelper.Instance.Day < 6)
        {
            DayIntroSlideshow.SetActive(true);
        }
        else
        {
            DaySixIntroSlideshow.SetActive(true);
        }
    }
}
