// Stand-in for Unity's End scene file: builds its objects in code.
using UnityEngine;

namespace PlayerHost
{
    public static class EndScene
    {
        public static void Build()
        {
            var canvas = Kit.Obj("EndCanvas");
            var end = Kit.Add<EndManager>("EndManager", canvas);
            end.AutoExitTime = 15f;

            var slideshow = Kit.Add<SlideshowPlayer>("EndSlideshow", canvas);
            slideshow.CurrentImage = Kit.Image("EndSlide", slideshow.gameObject);
            slideshow.Images = new[] { Kit.Sprite("TheEnd"), Kit.Sprite("Credits") };
            slideshow.DelayOverride = new[] { 0f, 0f };
            slideshow.FadeTrigger = new[] { false, false };
            slideshow.Delay = 2f;
            slideshow.OnStart = new UnityEngine.Events.UnityEvent();
            slideshow.OnFinish = new UnityEngine.Events.UnityEvent();
            slideshow.OnStart.AddListener(end.StartAutoExitTimer);
            slideshow.OnFinish.AddListener(end.EnableCursor);

            Kit.Button("MainMenu", canvas, end.ReturnToMainMenu);
        }
    }
}
