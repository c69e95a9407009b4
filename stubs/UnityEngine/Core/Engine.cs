// Stand-in for the Unity engine (headless): the frame loop, driven by the host and the tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the simulated frames. Each Frame(): time advances by FrameDuration (scaled by Time.timeScale for game time);
    /// pending scene loads/unloads; Start; fixed steps (FixedUpdate on all, then PhysicsStep, then WaitForFixedUpdate);
    /// Start; Update; Invoke calls and coroutines; LateUpdate; WaitForEndOfFrame coroutines; end-of-frame destroys.
    /// </summary>
    public static partial class Engine
    {
        /// <summary>Unscaled seconds one frame lasts (default 1/60).</summary>
        public static float FrameDuration { get; set; } = 1f / 60f;

        /// <summary>Raised once per fixed step after FixedUpdate (2D physics).</summary>
        internal static event Action PhysicsStep;

        internal enum Phase { Idle, Scenes, Fixed, Update, Coroutines, Late, EndOfFrame, Destroy }
        internal static Phase s_Phase = Phase.Idle;
        internal static int s_FixedStep;
        static bool s_InFrame;

        /// <summary>
        /// Destroys every object and scene (DontDestroyOnLoad included) WITHOUT sending any message (no OnDisable/OnDestroy),
        /// drops coroutines, Invokes and pending scene loads, creates a fresh empty active scene "Untitled", and resets Time,
        /// Input, Random (seed 0), the PlayerPrefs cache, the Resources cache, Application's records and its data folder
        /// (GAME_DATA_DIR is read again). With clearRegistrations the scene builders and prefabs are dropped too; without,
        /// registered prefabs stay alive.
        /// </summary>
        public static void Reset(bool clearRegistrations = true)
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Reset inside a frame");
            ResetObjects(clearRegistrations);
            Coroutines.Clear();
            Invoker.Clear();
            SceneManager.ResetAll(clearRegistrations);
            Resources.ResetAll(clearRegistrations);
            Time.ResetAll();
            Input.ResetAll();
            Random.InitState(0);
            PlayerPrefs.ResetCache();
            Application.ResetAll();
            s_Phase = Phase.Idle;
            s_FixedStep = 0;
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Frame called from inside a frame");
            s_InFrame = true;
            try
            {
                Time.BeginFrame(FrameDuration);
                Input.BeginFrame();

                s_Phase = Phase.Scenes;
                SceneManager.ProcessPending();
                RunStarts();

                s_Phase = Phase.Fixed;
                while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-5f)
                {
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    s_FixedStep++;
                    foreach (MonoBehaviour mb in Running()) Send(mb, "FixedUpdate");
                    try { PhysicsStep?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                    Coroutines.Resume(Phase.Fixed);
                    Time.s_InFixed = false;
                }
                RunStarts();

                s_Phase = Phase.Update;
                foreach (MonoBehaviour mb in Running()) Send(mb, "Update");

                s_Phase = Phase.Coroutines;
                Invoker.Run();
                Coroutines.Resume(Phase.Coroutines);

                s_Phase = Phase.Late;
                foreach (MonoBehaviour mb in Running()) Send(mb, "LateUpdate");

                s_Phase = Phase.EndOfFrame;
                Coroutines.Resume(Phase.EndOfFrame);

                s_Phase = Phase.Destroy;
                ProcessDestroys();
            }
            finally
            {
                Time.s_InFixed = false;
                s_Phase = Phase.Idle;
                s_InFrame = false;
            }
        }

        /// <summary>Runs frames until that many unscaled seconds have passed (at least one frame when seconds &gt; 0).</summary>
        public static void Run(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds - 1e-6;
            while (Time.s_UnscaledTime < end) Frame();
        }

        /// <summary>Runs frames until the condition holds (checked before each frame); false if maxSeconds of unscaled time passed first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.s_UnscaledTime + maxSeconds - 1e-6;
            while (!condition())
            {
                if (Time.s_UnscaledTime >= end) return false;
                Frame();
            }
            return true;
        }

        /// <summary>Sends OnApplicationPause(paused) to every running MonoBehaviour.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Running(false)) Messages.SendWithValue(mb, "OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationQuit to every running MonoBehaviour.</summary>
        public static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in Running(false)) Send(mb, "OnApplicationQuit");
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_EnableCalled || mb.m_StartCalled) continue;
                mb.m_StartCalled = true;
                if (Send(mb, "Start") is System.Collections.IEnumerator e && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                    mb.StartCoroutine(e);
            }
        }

        /// <summary>Enabled behaviours on live objects (started ones only when started is true), as a snapshot.</summary>
        static IEnumerable<MonoBehaviour> Running(bool started = true)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_EnableCalled && (mb.m_StartCalled || !started)) yield return mb;
        }

        static object Send(MonoBehaviour mb, string message)
        {
            if (mb.m_Destroyed || !mb.m_EnableCalled) return null;
            return Messages.Send(mb, message);
        }
    }
}
