/*
 * Shows Images one after another on CurrentImage, holding each for its DelayOverride value when
 * positive and for Delay otherwise. After the last slide's time runs out, it disables itself and
 * fires OnFinish. With Delay 1 and DelayOverride {0, 3}, slide 0 shows for 1 s and slide 1 for 3
 * s. When a later slide appears, its FadeTrigger entry decides whether Fade runs, and Reset
 * rewinds to slide 0 and re-enables the component.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Assets.PrototypingKit;

[SuppressMessage("ReSharper", "CheckNamespace")]
public class SlideshowPlayer : MonoBehaviour
{
    public Sprite[] Images;
    public float[] DelayOverride;

    [Tooltip("Slides that should trigger the fade when the slide shows (entry)")]
    public bool[] FadeTrigger;
    public Image CurrentImage;
    public int Index;
    [Range(0.05f, 2f)]
    public float Delay;

    private float _timer;

    public UnityEvent OnStart;
    public UnityEvent OnFinish;

    public AlphaFadeOut Fade;

    private void Start ()
    {
        CurrentImage.sprite = Images[0];
        // Size mismatches are only logged, and play continues.
        if (DelayOverride.Length < Images.Length)
        {
            Debug.LogError("Slideshow Player: Delay Override array size mismatch!");
        }

        if (Fade && (FadeTrigger.Length < Images.Length))
        {
            Debug.LogError("Slideshow Player: Fade Trigger array size mismatch!");
        }
        
        _timer = DelayOverride[Index] > 0 ? DelayOverride[Index] : Delay;
        OnStart.Invoke();
    }

    private void Update ()
    {
        if (_timer <= 0)
        {
            if (Index == Images.Length - 1)
            {
                enabled = false; // Finish once; Reset plays it again
                OnFinish.Invoke();
                return;
            }
            NextSlide();    
            _timer = DelayOverride[Index] > 0 ? DelayOverride[Index] : Delay;
            if (Fade)
            {
                // Checked for the slide just shown, so slide 0 never triggers a fade.
                if (FadeTrigger[Index])
                {
                    Fade.DoFade();
                }
            }
        }
        else
        {
            _timer -= Time.deltaTime;
        }
    }

    private void NextSlide ()
    {
        Index++;
        CurrentImage.sprite = Images[Index];
    }

    public void Reset ()
    {
        Index = 0;
        CurrentImage.sprite = Images[Index];
        _timer = DelayOverride[Index] > 0 ? DelayOverride[Index] : Delay;
        enabled = true;
    }
}
