/*
 * Jitters a RectTransform's anchored position by a random offset of up to intensity on each axis,
 * every frame while time is left, then puts it back at the position it had before the shake.
 * StartShake caches the transform and records that rest position only when no shake is running. A
 * call during a shake just resets the time and intensity from the new arguments.
 */
using UnityEngine;

namespace Assets.PrototypingKit
{
    /// <summary>
    /// Shakes its RectTransform for a while, then puts it back where it was.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class CanvasTransformShake : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private Vector2 _restPosition;
        private float _timeLeft;
        private float _intensity;

        public void StartShake(float seconds, float intensity)
        {
            _rectTransform = GetComponent<RectTransform>();
            // Recording only when idle keeps a second call made mid-shake from saving an already
            // shaken position as the rest position.
            if (_timeLeft <= 0f)
            {
                _restPosition = _rectTransform.anchoredPosition;
            }

            _timeLeft = seconds;
            _intensity = intensity;
        }

        private void Update()
        {
            if (_timeLeft <= 0f)
            {
                return;
            }

            _timeLeft -= Time.deltaTime;
            if (_timeLeft > 0f)
            {
                _rectTransform.anchoredPosition = _restPosition + new Vector2(Random.Range(-_intensity, _intensity), Random.Range(-_intensity, _intensity));
            }
            else
            {
                // The frame where time runs out snaps back to the exact rest position, and every
                // later frame returns early until StartShake runs again.
                _rectTransform.anchoredPosition = _restPosition;
            }
        }
    }
}
