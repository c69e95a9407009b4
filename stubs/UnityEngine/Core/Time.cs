// Stand-in for the Unity engine (headless): Time (simulated; advanced only by Engine.Frame).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static bool s_InFixed;
        static int s_FrameCount;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;

        /// <summary>Scaled game time; inside FixedUpdate, the time of the fixed step.</summary>
        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        /// <summary>Scaled seconds of this frame; fixedDeltaTime inside FixedUpdate.</summary>
        public static float deltaTime => s_InFixed ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float fixedTime => (float)s_FixedTime;
        /// <summary>
        /// Unity gives wall-clock time since startup here; this stub returns the simulated unscaled
        /// time instead, which changes only when a frame begins.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static double realtimeSinceStartupAsDouble => s_UnscaledTime;
        public static int frameCount => s_FrameCount;

        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0f ? 0f : value; }

        internal static void BeginFrame(float unscaled)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaled;
            s_UnscaledTime += unscaled;
            // Unity caps deltaTime at Time.maximumDeltaTime; this stub scales the whole unscaled
            // frame time and applies no cap.
            s_DeltaTime = unscaled * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void ResetAll()
        {
            s_Time = s_UnscaledTime = s_FixedTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixed = false;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }
    }
}
