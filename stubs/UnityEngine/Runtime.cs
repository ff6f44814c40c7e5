// Stand-in for Unity's static services: Application, Time, Random, Debug (to standard error), Input (keys pressed through Host), Cursor.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _dataPath;
        private static string _persistentDataPath;

        /// The repo's src/ (the folder beside Assembly-CSharp.csproj) unless set.
        public static string dataPath
        {
            // Unity's dataPath points at the project's Assets folder in the editor, or at the
            // player's data folder in a build, rather than at a source folder.
            get { return _dataPath ?? (_dataPath = FindDataPath()); }
            set { _dataPath = value; }
        }

        public static string persistentDataPath
        {
            get
            {
                return _persistentDataPath ?? (_persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                    ".config", "unity3d", "DanaAndKimmy", "DanaAndKimmy"));
            }
            set { _persistentDataPath = value; }
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }

        private static string FindDataPath()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj"))) return Path.Combine(dir.FullName, "src");
            }
            return Path.Combine(AppContext.BaseDirectory, "src");
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Host.DeltaTime; }
        }

        /// Seconds since Host.Start, at the start of this frame.
        public static float time
        {
            get { return (float)Host.Now; }
        }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        public static float value
        {
            // NextDouble never returns 1, so 1 is never returned here. Unity's Random.value
            // includes 1.
            get { return (float)_random.NextDouble(); }
        }

        /// An int from min to max, max excluded.
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        /// A float from min to max.
        public static float Range(float min, float max)
        {
            // Because value stays below 1, max itself is never returned here. Unity's float Range
            // includes max.
            return min + (max - min) * value;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public enum KeyCode
    {
        None, Q, S, T
    }

    /// Keys and input buttons are pressed for one frame by Host.PressKey.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.Keys.Contains(key);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Host.Buttons.Contains(buttonName);
        }

        public static bool GetButton(string buttonName)
        {
            // This is true only in the frame the button was pressed, just like GetButtonDown.
            // Unity's GetButton stays true for as long as the button is held.
            return Host.Buttons.Contains(buttonName);
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
