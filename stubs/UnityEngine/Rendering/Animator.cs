// Stand-in for the Unity engine (headless): Animator and its parameter/state types.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public struct AnimatorStateInfo
    {
        internal int nameHash;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return Animator.StringToHash(name) == nameHash; }
    }

    /// <summary>
    /// Animates nothing. Keeps every value set (declared or not) for tests to read, and the state
    /// last passed to Play. parameters lists only what the host declared with DeclareParameter.
    /// A copy made by Instantiate keeps the declared parameters and states, not the values.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;

        private readonly List<AnimatorControllerParameter> _declared = new List<AnimatorControllerParameter>();
        private readonly Dictionary<int, float> _values = new Dictionary<int, float>();
        private readonly List<KeyValuePair<int, float>> _stateLengths = new List<KeyValuePair<int, float>>();
        private int _state;
        private float _stateStart;

        public AnimatorControllerParameter[] parameters { get { return _declared.ToArray(); } }

        /// <summary>Host/test API: declare a controller parameter so it appears in parameters.</summary>
        public void DeclareParameter(string name, AnimatorControllerParameterType type = AnimatorControllerParameterType.Bool)
        {
            foreach (var p in _declared) if (p.name == name) { p.type = type; return; }
            _declared.Add(new AnimatorControllerParameter { name = name, type = type });
        }

        /// <summary>Host/test API: the length in seconds a state reports (default 1).</summary>
        public void DeclareState(string name, float length)
        {
            int h = StringToHash(name);
            _stateLengths.RemoveAll(kv => kv.Key == h);
            _stateLengths.Add(new KeyValuePair<int, float>(h, length));
        }

        /// <summary>A stable 32-bit FNV-1a hash of the string.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _values[id] = value ? 1f : 0f; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { _values[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { _values[id] = value; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _values[id] = 1f; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _values[id] = 0f; }

        /// <summary>A trigger reads as true from SetTrigger until ResetTrigger.</summary>
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return GetFloat(id) != 0f; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return _values.TryGetValue(id, out v) ? v : 0f; }
        public int GetInteger(string name) { return (int)GetFloat(StringToHash(name)); }
        public int GetInteger(int id) { return (int)GetFloat(id); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = StringToHash(stateName);
            _stateStart = Time.time - normalizedTime * StateLength(_state);
        }

        private float StateLength(int hash)
        {
            foreach (var kv in _stateLengths) if (kv.Key == hash) return kv.Value;
            return 1f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float len = StateLength(_state);
            return new AnimatorStateInfo
            {
                nameHash = _state,
                length = len,
                normalizedTime = len > 0f ? (Time.time - _stateStart) * speed / len : 0f,
            };
        }
    }
}
