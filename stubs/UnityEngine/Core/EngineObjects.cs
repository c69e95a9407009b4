// Stand-in for the Unity engine (headless): the object registry, activation messages and destruction.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Every GameObject not yet destroyed (assets included), in creation order.</summary>
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        /// <summary>Every MonoBehaviour not yet destroyed, in the order they were added.</summary>
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, double due)> s_DestroyQueue = new List<(Object, double)>();
        /// <summary>While above 0, new GameObjects are assets: in no scene, no messages.</summary>
        internal static int s_AssetDepth;

        internal static void RegisterObject(GameObject go) => s_Objects.Add(go);
        internal static void RegisterBehaviour(MonoBehaviour mb) => s_Behaviours.Add(mb);

        internal static SceneData SceneForNewObject() =>
            s_AssetDepth > 0 ? null : SceneManager.s_Building ?? SceneManager.ActiveData();

        internal static T AsAsset<T>(Func<T> build)
        {
            s_AssetDepth++;
            try { return build(); }
            finally { s_AssetDepth--; }
        }

        /// <summary>Active in hierarchy, in a loaded scene, not destroyed: such an object gets messages and is found.</summary>
        internal static bool IsLive(GameObject go) =>
            !go.m_Destroyed && go.m_Scene != null && go.m_Scene.isLoaded && go.activeInHierarchy;

        /// <summary>The live objects (active, in loaded scenes, DontDestroyOnLoad included), as a snapshot.</summary>
        internal static List<GameObject> LiveObjects() => s_Objects.FindAll(IsLive);

        internal static IEnumerable<GameObject> AllActiveObjects() => LiveObjects();

        /// <summary>Live components of type T (or implementing T), in creation order.</summary>
        internal static List<T> LiveComponents<T>()
        {
            var l = new List<T>();
            foreach (GameObject go in s_Objects)
                if (IsLive(go)) foreach (Component c in go.m_Components) if (c is T t) l.Add(t);
            return l;
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            if (type == typeof(GameObject)) { foreach (GameObject go in LiveObjects()) yield return go; yield break; }
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
        }

        // ---- activation ----
        internal static void RefreshTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray()) if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
        }

        /// <summary>
        /// Brings one behaviour's messages up to date with its object: Awake once when the object is first live, then
        /// OnEnable / OnDisable as (live and enabled) changes. Deactivating the object stops its coroutines.
        /// </summary>
        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            if (!IsLive(go))
            {
                if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Send(mb, "OnDisable"); }
                if (!go.activeInHierarchy) Coroutines.StopAll(mb);
                return;
            }
            if (!mb.m_AwakeCalled)
            {
                mb.m_AwakeCalled = true;
                Messages.Send(mb, "Awake");
                if (mb.m_Destroyed || !IsLive(go)) return;
            }
            if (mb.m_Enabled && !mb.m_EnableCalled) { mb.m_EnableCalled = true; Messages.Send(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Send(mb, "OnDisable"); }
        }

        // ---- scenes of objects ----
        internal static void SetSceneOfTree(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            foreach (Transform child in go.m_Transform.m_Children) SetSceneOfTree(child.m_GameObject, scene);
        }

        /// <summary>Moves a root (with its children) to a scene and sends the messages that follow.</summary>
        internal static void MoveToScene(GameObject root, SceneData scene)
        {
            if (root.m_Transform.m_Parent is not null) root.m_Transform.SetParent(null, true);
            SetSceneOfTree(root, scene);
            RefreshTree(root);
        }

        internal static SceneData DontDestroyScene() => SceneManager.DontDestroyData();

        internal static List<GameObject> RootsOf(SceneData scene) =>
            s_Objects.FindAll(go => go.m_Scene == scene && go.m_Transform.m_Parent is null);

        internal static int RootIndex(GameObject go) => RootsOf(go.m_Scene).IndexOf(go);

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float delay) => s_DestroyQueue.Add((obj, Time.s_Time + Math.Max(0f, delay)));

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = s_DestroyQueue.FindAll(d => d.due <= Time.s_Time + 1e-6);
                if (due.Count == 0) return;
                s_DestroyQueue.RemoveAll(d => d.due <= Time.s_Time + 1e-6);
                foreach (var d in due) DestroyNow(d.obj, false);
            }
        }

        internal static void DestroyNow(Object obj, bool immediate)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyTree(go, true);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                // The component is removed without any dependency check, whereas Unity refuses,
                // with an error, to destroy a component that another component on the object needs
                // through RequireComponent.
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Send(mb, "OnDisable"); }
                        if (mb.m_AwakeCalled) Messages.Send(mb, "OnDestroy");
                        Forget(mb);
                        s_Behaviours.Remove(mb);
                    }
                    c.m_Destroyed = true;
                    c.m_GameObject?.m_Components.Remove(c);
                    break;
                default:
                    if (obj is ScriptableObject) { Messages.Send(obj, "OnDisable"); Messages.Send(obj, "OnDestroy"); }
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void Forget(MonoBehaviour mb)
        {
            Coroutines.StopAll(mb);
            Invoker.Cancel(mb, null);
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.m_Transform.m_Children) CollectTree(c.m_GameObject, into);
        }

        /// <summary>OnDisable then OnDestroy on the whole hierarchy (when messages), then removes it.</summary>
        internal static void DestroyTree(GameObject go, bool messages)
        {
            var all = new List<GameObject>();
            CollectTree(go, all);
            if (messages)
            {
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Send(mb, "OnDisable"); }
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_AwakeCalled && !mb.m_Destroyed) Messages.Send(mb, "OnDestroy");
            }
            go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            go.m_Transform.m_Parent = null;
            var dead = new HashSet<GameObject>(all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) Forget(mb);
                }
                g.m_Destroyed = true;
            }
            s_Objects.RemoveAll(dead.Contains);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        static void ResetObjects(bool clearRegistrations)
        {
            var keep = new HashSet<GameObject>();
            if (!clearRegistrations)
                foreach (Object asset in Resources.RegisteredAssets())
                {
                    GameObject go = asset as GameObject ?? (asset as Component)?.m_GameObject;
                    if (go is not null && !go.m_Destroyed) { var l = new List<GameObject>(); CollectTree(go.m_Transform.root.m_GameObject, l); keep.UnionWith(l); }
                }
            foreach (GameObject go in s_Objects.ToArray())
                if (!keep.Contains(go) && !go.m_Destroyed && go.m_Transform.m_Parent is null) DestroyTree(go, false);
            foreach (GameObject go in s_Objects.ToArray())
                if (!keep.Contains(go) && !go.m_Destroyed) DestroyTree(go, false);
            s_DestroyQueue.Clear();
            s_AssetDepth = 0;
        }
    }
}
