// Stand-in for the Unity engine (headless): Application, Screen, SleepTimeout and their enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        static string s_DataDir;

        /// <summary>Every URL passed to OpenURL, in order (tests read it; Engine.Reset clears it).</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>How many times Quit was called since the last Engine.Reset.</summary>
        public static int QuitCount { get; private set; }

        /// <summary>The folder in env GAME_DATA_DIR, else ./save (full path); created if missing; read again after Engine.Reset.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataDir == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    s_DataDir = Path.GetFullPath(string.IsNullOrEmpty(env) ? "save" : env);
                }
                Directory.CreateDirectory(s_DataDir);
                return s_DataDir;
            }
        }

        public static string dataPath => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>
        /// Always Android whatever the host is, unlike Unity, which reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";
        public static string identifier => "com.game.soccer";

        /// <summary>
        /// Only prints and records the URL, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine($"[Application] OpenURL {url}");
            OpenedURLs.Add(url);
        }

        public static void Quit() => Quit(0);

        /// <summary>
        /// The exit code is ignored and the process keeps running, unlike Unity, where Quit closes
        /// the player.
        /// </summary>
        public static void Quit(int exitCode)
        {
            Console.Out.WriteLine("[Application] Quit");
            QuitCount++;
        }

        internal static void ResetAll()
        {
            s_DataDir = null;
            OpenedURLs.Clear();
            QuitCount = 0;
            runInBackground = false;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
            targetFrameRate = -1;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
