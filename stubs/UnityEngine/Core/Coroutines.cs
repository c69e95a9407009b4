// Stand-in for the Unity engine (headless): coroutines, the yield instructions and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine; `yield return` it to wait until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal Engine.Phase m_WaitPhase;
        internal int m_WaitFixed;
        internal double m_WaitUntil;

        internal Coroutine() { }
    }

    /// <summary>Waits that many seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>Waits while keepWaiting is true (checked once a frame, first when yielded).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>Waits that many seconds of unscaled time (from the first check).</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        /// <summary>
        /// Reset() is not overridden here, so calling it leaves a started wait running, whereas
        /// Unity's WaitForSecondsRealtime.Reset clears the end time so the next check starts a new
        /// wait.
        /// </summary>
        double m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.realtimeSinceStartupAsDouble + waitTime;
                if (Time.realtimeSinceStartupAsDouble < m_Until - 1e-5) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    /// <summary>Scene loads and unloads; isDone when the engine has finished it (on a later frame).</summary>
    public class AsyncOperation : YieldInstruction
    {
        bool m_Done;
        public bool isDone => m_Done;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (m_Done) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        Action<AsyncOperation> m_Completed;

        internal void Complete()
        {
            if (m_Done) return;
            m_Done = true;
            progress = 1f;
            try { m_Completed?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static void Clear() => s_All.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Owner.m_Destroyed) { c.m_Done = true; return; }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_Done = true; return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count > 0) continue;
                    c.m_Done = true;
                    // Whoever waits on this coroutine goes on at once.
                    foreach (Coroutine waiter in s_All.ToArray()) if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, c)) Step(waiter);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                if (y is Coroutine other && other.m_Done) continue;
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitPhase = Engine.s_Phase;
                c.m_WaitFixed = Engine.s_FixedStep;
                if (y is WaitForSeconds w) c.m_WaitUntil = Time.s_Time + w.m_Seconds;
                return;
            }
        }

        internal static void Resume(Engine.Phase phase)
        {
            foreach (Coroutine c in s_All.ToArray())
                if (!c.m_Done && Ready(c, phase)) Step(c);
            s_All.RemoveAll(c => c.m_Done);
        }

        static bool Ready(Coroutine c, Engine.Phase phase)
        {
            object w = c.m_Wait;
            if (phase == Engine.Phase.Fixed) return w is WaitForFixedUpdate && Engine.s_FixedStep > c.m_WaitFixed;
            if (phase == Engine.Phase.EndOfFrame) return w is WaitForEndOfFrame && (Time.frameCount > c.m_WaitFrame || c.m_WaitPhase < Engine.Phase.EndOfFrame);
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
            if (w is Coroutine other) return other.m_Done;
            if (Time.frameCount <= c.m_WaitFrame) return false;
            if (w is WaitForSeconds) return Time.s_Time >= c.m_WaitUntil - 1e-5;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            // The owner argument is ignored, so the coroutine stops whichever behaviour this is
            // called through, whereas Unity's StopCoroutine stops only coroutines started by the
            // behaviour it is called on.
            if (routine != null) routine.m_Done = true;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_All) if (ReferenceEquals(c.m_Owner, owner) && ReferenceEquals(c.m_Root, routine)) c.m_Done = true;
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_All) if (ReferenceEquals(c.m_Owner, owner) && c.m_MethodName == methodName) c.m_Done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All) if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
        }
    }

    /// <summary>MonoBehaviour.Invoke: calls a method by name (any visibility) after a delay of scaled time, on a later frame.</summary>
    internal static class Invoker
    {
        sealed class Entry { public MonoBehaviour Owner; public string Name; public MethodInfo Method; public double Due; public float Rate; public int Frame; public bool Dead; }
        static readonly List<Entry> s_All = new List<Entry>();

        internal static void Clear() => s_All.Clear();

        internal static void Add(MonoBehaviour owner, string name, float delay, float rate)
        {
            MethodInfo m = Messages.Find(owner.GetType(), name, 0);
            if (m == null) { Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{name} couldn't be called."); return; }
            s_All.Add(new Entry { Owner = owner, Name = name, Method = m, Due = Time.s_Time + delay, Rate = rate, Frame = Time.frameCount });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_All) if (ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name)) e.Dead = true;
            s_All.RemoveAll(e => e.Dead);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name) =>
            s_All.Exists(e => !e.Dead && ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name));

        internal static void Run()
        {
            foreach (Entry e in s_All.ToArray())
            {
                if (e.Dead) continue;
                if (e.Owner.m_Destroyed) { e.Dead = true; continue; }
                if (Time.frameCount <= e.Frame || Time.s_Time < e.Due - 1e-5) continue;
                if (e.Rate > 0f) { e.Due += e.Rate; e.Frame = Time.frameCount; } else e.Dead = true;
                Messages.Call(e.Method, e.Owner, null);
            }
            s_All.RemoveAll(e => e.Dead);
        }
    }
}
