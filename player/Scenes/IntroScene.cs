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

            // This image's AlphaFadeOut is handed to the slideshow as its fade; with FadeTime 1 it
            // clears over one second each time it runs.
            var fade = Kit.Image("IntroFade", canvas).gameObject.AddComponent<AlphaFadeOut>();
            fade.FadeTime = 1f;
            // Six slides, Intro1 to Intro6: the first stays 3 seconds, the last 4, the rest the
            // common 2. Slides 4 and 6 are flagged to fade.
            var slideshow = Kit.Slideshow("Intro", canvas, 2f, new[] { 3f, 0f, 0f, 0f, 0f, 4f }, new[] { false, false, false, true, false, true }, fade);
            slideshow.OnFinish.AddListener(fadeOut.FadeOut);
            slideshow.OnFinish.AddListener(intro.OnFinish);

            // Skip runs the same two steps as the slideshow's OnFinish, in the same order: audio
            // fade first, then the intro's finish.
            Kit.Button("Skip", canvas, () =>
            {
                fadeOut.FadeOut();
                intro.OnFinish();
            });
        }
    }
}
