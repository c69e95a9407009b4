using UnityEngine;

namespace Assets.Scripts.Core.Protection
{
    /// <summary>
    /// An int kept in a wrapper type, used for the match score. It only holds the value: it is
    /// set from an int and read back through Value.
    /// </summary>
    [System.Serializable]
    public struct SInt
    {
        [SerializeField]
        private int _value;

        private SInt(int value)
        {
            _value = value;
        }

        public int Value
        {
            get { return _value; }
        }

        public static implicit operator SInt(int value)
        {
            return new SInt(value);
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
