/*
 * Advances one randomly picked UIAnimatedImage by a frame after each random wait between MinTime
 * and MaxTime, then draws a new wait.
 */
using UnityEngine;

public class UIAnimatedImageController : MonoBehaviour
{
    public UIAnimatedImage[] AnimatedImages;
    public float MinTime;
    public float MaxTime;
    private float _timer;

	void Start ()
	{
	    SetTimer();
	}

	void Update ()
	{
	    if (_timer > 0)
	    {
	        _timer -= Time.deltaTime;
	    }
	    else
	    {
	        // The integer Random.Range excludes its upper bound, so any index from 0 to Length - 1
	        // can be picked.
	        var randomIndex = Random.Range(0, AnimatedImages.Length);
	        var image = AnimatedImages[randomIndex];

	        // A null or destroyed entry is skipped, but the timer still restarts.
	        if (image)
	        {
	            image.NextFrame();
	        }

	        SetTimer();
	    }
	}

    private void SetTimer()
    {
        _timer = Random.Range(MinTime, MaxTime);
    }
}
