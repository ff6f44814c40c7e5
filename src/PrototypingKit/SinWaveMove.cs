using UnityEngine;

namespace Assets.PrototypingKit
{
    /// <summary>
    /// Moves its object from side to side on a sine wave around where it stood at the last Reset.
    /// </summary>
    public class SinWaveMove : MonoBehaviour
    {
        public float Amplitude = 1f;
        public float Frequency = 1f;

        private Vector3 _origin;
        private float _time;

        private void Start()
        {
            Reset();
        }

        public void Reset()
        {
            _origin = transform.position;
            _time = 0f;
        }

        private void Update()
        {
            _time += Time.deltaTime;
            transform.position = _origin + Vector3.right * (Amplitude * Mathf.Sin(2f * Mathf.PI * Frequency * _time));
        }
    }
}
