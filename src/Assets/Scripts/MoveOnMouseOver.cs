/*
 * Eases a UI element's anchored position toward TargetPosition on StartTween and back to where it
 * started on StopTween. The start position is read in Start, after Awake has cached the
 * RectTransform.
 */
using UnityEngine;

public class MoveOnMouseOver : MonoBehaviour
{
    public Vector3 TargetPosition;
    private Vector3 _originalPos;

    public float TweenSpeed;
    private RectTransform _rectTransform;
    private bool _tweenActive;
    private Vector3 _tweenTarget;
    public bool ResetOnActivate, StartActive;

    public MoveOnMouseOver()
    {
        
    }
    void Awake ()
    {
        _rectTransform = GetComponent<RectTransform>();
    }
    void Start()
    {
        _originalPos = _rectTransform.anchoredPosition3D;
        _tweenActive = false;
        if (StartActive)
            StartTween();
    }

    public void Update()
    {
        if(!_tweenActive)
			return;
        // Moves a TweenSpeed * deltaTime share of the remaining distance each frame: at speed 5
        // and 50 fps, that is a tenth of the gap. Lerp clamps larger factors to the target.
        _rectTransform.anchoredPosition3D = Vector3.Lerp(_rectTransform.anchoredPosition3D,
            _tweenTarget,
            TweenSpeed * Time.deltaTime);
    }


    public void StartTween()
    {
        // With ResetOnActivate, each start snaps back to the original position first.
        if(ResetOnActivate)
            Reset();

        _tweenActive = true;
        _tweenTarget = TargetPosition;
    }

    public void StopTween()
    {
        _tweenTarget = _originalPos;
    }

    public void Reset()
    {
        _rectTransform.anchoredPosition3D = _originalPos;
    }

}
