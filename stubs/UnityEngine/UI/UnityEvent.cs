// Stand-in for the Unity engine (headless): UnityEvent and UnityAction.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Listeners added from code, called in the order added (a listener added or removed while the
    /// event runs takes effect at the next Invoke).
    /// </summary>
    [System.Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// In call order. Null entries are skipped: Instantiate's copy of an event holds nulls in place
        /// of the original's listeners (listeners added from code are not copied, as in the engine).
        /// </summary>
        internal readonly List<System.Delegate> Listeners = new List<System.Delegate>();

        public void RemoveAllListeners() { Listeners.Clear(); }

        /// <summary>Number of listeners added from code (host/tests).</summary>
        public int ListenerCount { get { int n = 0; foreach (var d in Listeners) if (d != null) n++; return n; } }

        internal void Add(System.Delegate d) { if (d != null) Listeners.Add(d); }
        internal void Remove(System.Delegate d) { int i = Listeners.LastIndexOf(d); if (i >= 0) Listeners.RemoveAt(i); }
        internal System.Delegate[] Calls() { return Listeners.FindAll(d => d != null).ToArray(); }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (var d in Calls()) ((UnityAction)d)(); }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (var d in Calls()) ((UnityAction<T0>)d)(arg0); }
    }

    [System.Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var d in Calls()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
}
