// Stand-in for the Unity engine (headless): how engine messages (Awake, Update, ...) are found and called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived instance method of that name with that many parameters (any visibility), or null.</summary>
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            s_Cache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless message; an exception it throws is logged and swallowed. Returns what it returned.</summary>
        internal static object Send(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            return m == null ? null : Call(m, target, null);
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>SendMessage: the one-parameter method when a value is given and it exists, else the parameterless one.</summary>
        internal static bool SendWithValue(object target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, 1);
            object[] args = null;
            if (m != null)
            {
                Type p = m.GetParameters()[0].ParameterType;
                if (value == null ? !p.IsValueType : p.IsInstanceOfType(value)) args = new[] { value };
                else m = null;
            }
            m ??= Find(target.GetType(), name, 0);
            if (m == null) return false;
            // A message may be written as a coroutine.
            if (Call(m, target, args) is System.Collections.IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            return true;
        }
    }
}
