/*
 * Base for types that notify listeners through a Signal<T> created lazily. Dispatch does nothing
 * until some caller has read ChangeSignal. After Dispose, the getter logs an error and returns
 * null instead of creating a new signal.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Core.Utils
{
    public class SignallingClass<T> where T : class
    {
        private bool _disposed;

        private Signal<T> _changeSignal;
        public Signal<T> ChangeSignal
        {
            get
            {
                if (_disposed)
                {
                    Debug.LogError("Trying to access signal of a disposed SignallingInt");
                }
                if (_changeSignal == null && !_disposed)
                {
                    _changeSignal = new Signal<T>();
                }
                return _changeSignal;
            }
        }

        protected void Dispatch(T param)
        {
            if (_changeSignal != null)
            {
                _changeSignal.Dispatch(param);
            }
        }

        public void Dispose()
        {
            _disposed = true;
            _changeSignal = null;
        }
    }
}
