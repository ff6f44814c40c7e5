using UnityEngine;
using UnityEngine.UI;

namespace Assets.PrototypingKit
{
    /// <summary>
    /// Shows its image and fades it to clear over FadeTime seconds, then hides it.
    /// The fade runs whenever the object is switched on, and again on DoFade.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class AlphaFadeOut : MonoBehaviour
    {
        public float FadeTime = 1f;

        private float _timeLeft;

        private void OnEnable()
        {
            DoFade();
        }

        public void DoFade()
        {
            gameObject.SetActive(true);
            _timeLeft = FadeTime;
            SetAlpha(1f);
        }

        private void Update()
        {
            _timeLeft -= Time.deltaTime;
            SetAlpha(FadeTime > 0f ? Mathf.Clamp01(_timeLeft / FadeTime) : 0f);

            if (_timeLeft <= 0f)
            {
                gameObject.SetActive(false);
            }
        }

        private void SetAlpha(float alpha)
        {
            var image = GetComponent<Image>();
            var color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }
}
