// Stand-in for Unity's Intro scene file: builds its objects in code.
using Assets.PrototypingKit;
using UnityEngine;

namespace PlayerHost
{
    public static class IntroScene
    {
        public static void Build()
        {
            var canvas = Kit.Obj("IntroCanvas");
            var intro = Kit.Add<IntroController>("IntroController", canvas);
            var fadeOut = Kit.Add<AudioTriggerFadeOut>("AudioFadeOut", canvas);

            var slideshow = Kit.Add<SlideshowPlayer>("IntroSlideshow", canvas);
            slideshow.CurrentImage = Kit.Image("IntroSlide", slideshow.gameObject);
            slideshow.Images = new[] { Kit.Sprite("Intro1"), Kit.Sprite("Intro2"), Kit.Sprite("Intro3"), Kit.Sprite("Intro4"), Kit.Sprite("Intro5"), Kit.Sprite("Intro6") };
            slideshow.DelayOverride = new[] { 3f, 0f, 0f, 0f, 0f, 4f };
            slideshow.FadeTrigger = new[] { false, false, false, true, false, true };
            slideshow.Delay = 2f;
            slideshow.OnStart = new UnityEngine.Events.UnityEvent();
            slideshow.OnFinish = new UnityEngine.Events.UnityEvent();
            slideshow.OnFinish.AddListener(fadeOut.FadeOut);
            slideshow.OnFinish.AddListener(intro.OnFinish);

            var fade = Kit.Image("IntroFade", canvas).gameObject.AddComponent<AlphaFadeOut>();
            fade.FadeTime = 1f;
            slideshow.Fade = fade;

            Kit.Button("Skip", canvas, () =>
            {
                fadeOut.FadeOut();
                intro.OnFinish();
            });
        }
    }
}
