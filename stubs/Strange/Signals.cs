// Stand-in for StrangeIoC signals (strange.extensions.signal.impl): listener lists that Dispatch calls in the order they were added.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    /// <summary>
    /// Shared listener bookkeeping. Dispatch walks a copy of the list, so a listener may add or
    /// remove listeners (itself included) while the signal is being dispatched.
    /// </summary>
    public abstract class SignalBase<TDelegate> where TDelegate : Delegate
    {
        private readonly List<TDelegate> _listeners = new List<TDelegate>();

        /// <summary>Number of listeners currently attached.</summary>
        public int ListenerCount { get { return _listeners.Count; } }

        protected void Add(TDelegate callback)
        {
            if (callback != null)
            {
                // A callback that is already registered is added again and then runs once per
                // registration, unlike StrangeIoC, whose AddListener skips a callback already
                // present.
                _listeners.Add(callback);
            }
        }

        /// <summary>Removes one registration equal to the given delegate (same method and target).</summary>
        protected void Remove(TDelegate callback)
        {
            if (callback == null)
            {
                return;
            }

            int index = _listeners.LastIndexOf(callback);
            if (index >= 0)
            {
                _listeners.RemoveAt(index);
            }
        }

        protected TDelegate[] Current()
        {
            return _listeners.ToArray();
        }
    }

    public class Signal : SignalBase<Action>
    {
        public void AddListener(Action callback) { Add(callback); }
        public void RemoveListener(Action callback) { Remove(callback); }

        public void Dispatch()
        {
            foreach (var listener in Current())
            {
                listener();
            }
        }
    }

    public class Signal<T> : SignalBase<Action<T>>
    {
        public void AddListener(Action<T> callback) { Add(callback); }
        public void RemoveListener(Action<T> callback) { Remove(callback); }

        public void Dispatch(T type1)
        {
            foreach (var listener in Current())
            {
                listener(type1);
            }
        }
    }

    public class Signal<T, U> : SignalBase<Action<T, U>>
    {
        public void AddListener(Action<T, U> callback) { Add(callback); }
        public void RemoveListener(Action<T, U> callback) { Remove(callback); }

        public void Dispatch(T type1, U type2)
        {
            foreach (var listener in Current())
            {
                listener(type1, type2);
            }
        }
    }

    public class Signal<T, U, V> : SignalBase<Action<T, U, V>>
    {
        public void AddListener(Action<T, U, V> callback) { Add(callback); }
        public void RemoveListener(Action<T, U, V> callback) { Remove(callback); }

        public void Dispatch(T type1, U type2, V type3)
        {
            foreach (var listener in Current())
            {
                listener(type1, type2, type3);
            }
        }
    }

    public class Signal<T, U, V, W> : SignalBase<Action<T, U, V, W>>
    {
        public void AddListener(Action<T, U, V, W> callback) { Add(callback); }
        public void RemoveListener(Action<T, U, V, W> callback) { Remove(callback); }

        public void Dispatch(T type1, U type2, V type3, W type4)
        {
            foreach (var listener in Current())
            {
                listener(type1, type2, type3, type4);
            }
        }
    }
}
