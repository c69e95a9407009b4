/*
 * Int wrapper that fires a lazily created Signal<int,int> with the new value and then the old one
 * on every Value assignment, even when the value is unchanged. Nothing is dispatched until
 * ChangeSignal has been read. After Dispose, the getter logs an error and returns null.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Core.Utils
{
    public class SignallingInt
    {
        private bool _disposed;

        private Signal<int, int> _changeSignal;
        public Signal<int, int> ChangeSignal
        {
            get
            {
                if (_disposed)
                {
                    Debug.LogError("Trying to access signal of a disposed SignallingInt");
                }
                if (_changeSignal == null && !_disposed)
                {
                    _changeSignal = new Signal<int, int>();
                }
                return _changeSignal;
            }
        }

        private int _value;
        public int Value
        {
            get { return _value; }
            set
            {
                int oldValue = _value;
                _value = value;
                if (_changeSignal != null)
                {
                    _changeSignal.Dispatch(_value, oldValue);
                }
            }
        }

        /// <summary>
        /// Increments in place through the Value setter, so listeners receive (6, 5) when going
        /// from 5 to 6. It returns the same instance.
        /// </summary>
        public static SignallingInt operator ++(SignallingInt sInt)
        {
            sInt.Value++;
            return sInt;
        }

        /// <summary>
        /// Explicit only, so reading the raw int needs a cast or Value.
        /// </summary>
        public static explicit operator int(SignallingInt sInt)
        {
            return sInt.Value;
        }

        public void Dispose()
        {
            _disposed = true;
            _changeSignal = null;
        }
    }
}
