// Stand-in for the Unity engine (headless): Instantiate's copy of a hierarchy or an asset.
#pragma warning disable SYSLIB0050 // the Serializable / NonSerialized flags are what the engine reads
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// A GameObject (or a component's GameObject) is copied with its children and components; each component's instance
    /// fields (all visibilities, inherited ones down to Component; the enabled flag too) are copied with these rules:
    /// a reference to a GameObject/component inside the copied hierarchy points to its copy, other engine objects stay;
    /// arrays and List&lt;T&gt; become new ones with their items copied by the same rules; an instance of a [Serializable]
    /// class of the game becomes a new one copied the same way; strings and structs are copied as they are; delegates and
    /// any other class instance (Dictionary, HashSet, signals...) are not shared: the copy keeps what its own constructor
    /// made (or the original's reference when that is null, except for delegates). The copy gets Awake/OnEnable afterwards.
    /// Other assets (ScriptableObject...) are copied shallowly (fields; arrays and lists become new ones).
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src is null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Engine.AsAsset(() =>
            {
                GameObject c = CopyStructure(src, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component sc && !(sc is Transform)) CopyComponent(sc, (Component)pair.Value, map);
                return c;
            });
            copy.name = src.name + "(Clone)";
            Transform ct = copy.m_Transform, st = src.m_Transform;
            if (pos.HasValue) { ct.m_LocalPosition = pos.Value; ct.m_LocalRotation = rot ?? Quaternion.identity; }
            else if (parent is null || worldStays) { ct.m_LocalPosition = st.position; ct.m_LocalRotation = st.rotation; ct.m_LocalScale = st.lossyScale; }
            if (parent is not null && !parent.m_Destroyed)
            {
                ct.SetParent(parent, worldStays);
                if (pos.HasValue) ct.m_LocalScale = st.m_LocalScale;
            }
            else Engine.MoveToScene(copy, Engine.SceneForNewObject());
            return (Object)map[original];
        }

        static GameObject CopyStructure(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_Transform.CopyValues(src.m_Transform);
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                if (nc is MonoBehaviour mb) Engine.RegisterBehaviour(mb);
                map[c] = nc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cc = CopyStructure(child.m_GameObject, map);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue; // its fields are the engine's life-cycle state
                foreach (FieldInfo f in t.GetFields(Fields))
                    f.SetValue(dst, Convert(f.GetValue(src), f.GetValue(dst), map));
            }
        }

        static object Convert(object v, object fresh, Dictionary<object, object> map)
        {
            if (v is null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : uo;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return fresh;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Convert(a.GetValue(i), null, map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(Convert(e, null, map));
                return nl;
            }
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(Fields))
                        f.SetValue(n, Convert(f.GetValue(v), null, map));
                return n;
            }
            return fresh ?? v;
        }

        static Object CloneAsset(Object original)
        {
            Type t = original.GetType();
            Object copy;
            try { copy = (Object)Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = (Object)RuntimeHelpers.GetUninitializedObject(t); copy.AssignNewId(); }
            for (Type b = t; b != typeof(Object) && b != null; b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(Fields))
                {
                    object v = f.GetValue(original);
                    if (v is Array a) v = a.Clone();
                    else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(v.GetType(), l);
                    f.SetValue(copy, v);
                }
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so) so.Created();
            return copy;
        }
    }
}
