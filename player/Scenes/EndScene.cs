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
            // Set at build time, before the slideshow's OnStart is wired to StartAutoExitTimer
            // below.
            end.AutoExitTime = 15f;

            // Two slides, End1 and End2, with no fades; each delay of 0 takes the common 2
            // seconds.
            var slideshow = Kit.Slideshow("End", canvas, 2f, new[] { 0f, 0f }, new[] { false, false });
            // The slideshow's start and finish drive the EndManager's timer and cursor.
            slideshow.OnStart.AddListener(end.StartAutoExitTimer);
            slideshow.OnFinish.AddListener(end.EnableCursor);

            Kit.Button("MainMenu", canvas, end.ReturnToMainMenu);
        }
    }
}
