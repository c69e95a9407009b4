// Stand-in for the Unity engine (headless): Resources (prefabs registered by the host; ScriptableObjects from JSON files).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Load(path): the asset the host registered under that path; else, for a ScriptableObject type, a new instance filled
    /// from &lt;ResourcesRoot&gt;/&lt;path&gt;.json (one instance per path and type, kept until Engine.Reset); else, for another
    /// engine asset type with a parameterless constructor (AudioClip, Sprite...), a blank one named after the path; else null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        /// <summary>Folder of the JSON files; defaults to &lt;app folder&gt;/Resources.</summary>
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Registers an asset. A GameObject (or a component's) becomes an asset: taken out of its scene (no more messages, not found by Find).</summary>
        public static void RegisterPrefab(string path, Object asset)
        {
            GameObject go = asset as GameObject ?? (asset as Component)?.m_GameObject;
            if (go is not null && go.m_Scene != null)
            {
                if (go.m_Transform.m_Parent is not null) go.m_Transform.SetParent(null, true);
                Engine.MoveToScene(go, null);
            }
            s_Registered[Normalize(path)] = asset;
        }

        static readonly Dictionary<string, Func<Object>> s_Builders = new Dictionary<string, Func<Object>>();

        /// <summary>
        /// Registers a prefab built on its first Load, as the game's own objects exist by then: build runs with every
        /// GameObject it creates made an asset (no scene, no messages), and what it returns is registered.
        /// </summary>
        public static void RegisterPrefab(string path, Func<Object> build) => s_Builders[Normalize(path)] = build;

        internal static IEnumerable<Object> RegisteredAssets() => s_Registered.Values;

        static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path ?? "");
            if (!s_Registered.ContainsKey(path) && s_Builders.TryGetValue(path, out Func<Object> build))
            {
                RegisterPrefab(path, Engine.AsAsset(build));
            }
            if (s_Registered.TryGetValue(path, out Object asset) && asset)
            {
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
                return null;
            }
            if (s_Loaded.TryGetValue((path, systemTypeInstance), out Object done) && done) return done;
            Object made = null;
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract)
            {
                string file = Path.Combine(ResourcesRoot, path + ".json");
                if (!File.Exists(file)) return null;
                var so = ScriptableObject.Construct(systemTypeInstance);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                so.name = Path.GetFileName(path);
                so.Created();
                made = so;
            }
            else if (systemTypeInstance.Namespace == "UnityEngine" && !systemTypeInstance.IsAbstract
                     && !typeof(Component).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(GameObject)
                     && systemTypeInstance != typeof(Object) && systemTypeInstance.GetConstructor(Type.EmptyTypes) != null)
            {
                made = (Object)Activator.CreateInstance(systemTypeInstance);
                made.name = Path.GetFileName(path);
            }
            if (made != null) s_Loaded[(path, systemTypeInstance)] = made;
            return made;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ResetAll(bool clearRegistrations)
        {
            s_Loaded.Clear();
            if (clearRegistrations) { s_Registered.Clear(); s_Builders.Clear(); }
        }
    }
}
