/*
 * Steps an Image through a sprite array. With AutoMode on it changes the sprite on its own every
 * FrameDelay seconds; with AutoMode off it changes only when something calls NextFrame. Past the
 * last sprite it wraps to the first if Loop is set and otherwise stays on the last.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIAnimatedImage : MonoBehaviour
{
    public Sprite[] Sprites;
    public bool Loop;
    [Tooltip("Will set the object to change its sprite automatically")]
    public bool AutoMode;
    [Range(0.01f, 2f)]
    public float FrameDelay;

    private float _timer;
    private Image _img;
    private int _index;

	void Start ()
	{
	    _img = GetComponent<Image>();
	    _timer = FrameDelay;

	    // With AutoMode off the component disables itself so Update never runs, while NextFrame
	    // still works when called directly.
	    if (!AutoMode)
	        this.enabled = false;
	}

	void Update ()
    {
	    if (ShouldChangeFrame())
	        NextFrame();
	}

    private bool ShouldChangeFrame()
    {
        // Counts down by frame time and fires once the timer reaches zero, e.g. FrameDelay 0.5 at
        // 60 fps advances about every 30 frames.
        if (_timer > 0f)
        {
            _timer -= Time.deltaTime;
            return false;
        }

        _timer = FrameDelay;
        return true;
    }

    public void NextFrame()
    {
        // The index rises before use, so the first call shows sprite 1. With 3 sprites and no
        // Loop, calls show 1, 2, 2, 2.
        _index++;
        if (_index > Sprites.Length - 1 && Loop)
        {
            _index = 0;
        }
        else if (_index > Sprites.Length - 1)
        {
            _index = Sprites.Length - 1;
        }

        // The Image is looked up again here because NextFrame can be called before Start has
        // cached it.
        if (_img == null)
        {
            _img = GetComponent<Image>();

            if (_img == null)
                return;
        }

        _img.sprite = Sprites[_index];
        _img.SetNativeSize();
    }
}
