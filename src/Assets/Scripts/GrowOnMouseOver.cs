/*
 * Eases a UI element's scale toward TargetScale when StartTween is called and back to its starting
 * scale on StopTween. Awake caches the RectTransform and Start records the original scale.
 */
using UnityEngine;

public class GrowOnMouseOver : MonoBehaviour
{
    public Vector3 TargetScale;
    private Vector3 _originalScale;

    public float TweenSpeed;
    private RectTransform _rectTransform;
    private bool _tweenActive;
    private Vector3 _tweenTarget;
    public bool ResetOnActivate, StartExpanded;

    void Awake ()
    {
        _rectTransform = GetComponent<RectTransform>();
    }
    void Start()
    {
        _originalScale = _rectTransform.localScale;
        _tweenActive = false;
        if (StartExpanded)
            StartTween();
    }

    public void Update()
    {
        if(!_tweenActive)
			return;
        // Each frame covers a TweenSpeed * deltaTime share of the remaining gap: at speed 6 and 60
        // fps that is a tenth. Lerp clamps the factor, so a large product snaps straight to the
        // target.
        _rectTransform.localScale = Vector3.Lerp(_rectTransform.localScale,
            _tweenTarget,
            TweenSpeed * Time.deltaTime);
    }


    public void StartTween()
    {
        if(ResetOnActivate)
            Reset();

        _tweenActive = true;
        _tweenTarget = TargetScale;
    }

    /// <summary>
    /// The tween stays active, so Update eases back to the scale saved in Start.
    /// </summary>
    public void StopTween()
    {
        _tweenTarget = _originalScale;
    }

    public void Reset()
    {
        _rectTransform.localScale = _originalScale;
    }

}
