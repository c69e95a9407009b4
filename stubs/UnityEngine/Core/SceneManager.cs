// Stand-in for the Unity engine (headless): scenes (Scene, SceneManager) built by builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        internal int handle;
        internal string name;
        internal int buildIndex = -1;
        internal bool isLoaded;
        internal bool valid = true;
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        internal SceneData Data => m_Data;

        public int handle => m_Data?.handle ?? 0;
        public string name => m_Data?.name;
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public bool isLoaded => m_Data != null && m_Data.valid && m_Data.isLoaded;
        public bool IsValid() => m_Data != null && m_Data.valid;
        public int rootCount => m_Data == null ? 0 : Engine.RootsOf(m_Data).Count;
        public GameObject[] GetRootGameObjects() => m_Data == null ? new GameObject[0] : Engine.RootsOf(m_Data).ToArray();

        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override string ToString() => name ?? "(invalid scene)";
    }

    /// <summary>
    /// Host/test API: RegisterBuilder(name, builder). Loading a scene (at the start of the next frame) creates it, runs its
    /// builder (GameObjects it creates land in that scene, without messages), marks it loaded, then sends Awake/OnEnable to
    /// its objects and completes the AsyncOperation. Unknown names log an error; the operation is done with no scene.
    /// </summary>
    public static class SceneManager
    {
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<string> s_BuildOrder = new List<string>();
        static readonly List<Action> s_Pending = new List<Action>();
        static SceneData s_Active, s_DontDestroy;
        static int s_NextHandle;
        internal static SceneData s_Building;

        /// <summary>Registers (or replaces) the code that builds the scene of that name; its buildIndex is the registration order.</summary>
        public static void RegisterBuilder(string sceneName, Action builder)
        {
            if (!s_Builders.ContainsKey(sceneName)) s_BuildOrder.Add(sceneName);
            s_Builders[sceneName] = builder;
        }

        static SceneData NewScene(string name)
        {
            var sd = new SceneData { handle = ++s_NextHandle, name = name, buildIndex = s_BuildOrder.IndexOf(name) };
            s_Scenes.Add(sd);
            return sd;
        }

        internal static SceneData ActiveData()
        {
            if (s_Active == null || !s_Active.valid)
            {
                s_Active = s_Scenes.Find(s => s.isLoaded && s != s_DontDestroy);
                if (s_Active == null) { s_Active = NewScene("Untitled"); s_Active.isLoaded = true; }
            }
            return s_Active;
        }

        internal static SceneData DontDestroyData()
        {
            if (s_DontDestroy == null) { s_DontDestroy = NewScene("DontDestroyOnLoad"); s_DontDestroy.isLoaded = true; }
            return s_DontDestroy;
        }

        static List<SceneData> Listed() => s_Scenes.FindAll(s => s != s_DontDestroy);

        public static int sceneCount => Listed().Count;

        public static Scene GetActiveScene() => new Scene(ActiveData());

        public static bool SetActiveScene(Scene scene)
        {
            SceneData sd = scene.Data;
            if (sd == null || !sd.valid || !sd.isLoaded || sd == s_DontDestroy)
                throw new ArgumentException($"SceneManager.SetActiveScene failed; scene '{scene.name}' is not loaded and therefore cannot be set active");
            if (sd == s_Active) return true;
            s_Active = sd;
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            List<SceneData> l = Listed();
            if (index < 0 || index >= l.Count) throw new ArgumentException("index is less than 0 or larger than the number of loaded scenes");
            return new Scene(l[index]);
        }

        public static Scene GetSceneByName(string name) => new Scene(Listed().Find(s => s.name == name));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            if (sceneName == null || !s_Builders.TryGetValue(sceneName, out Action builder))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings (no builder registered).");
                op.Complete();
                return op;
            }
            Action step = null;
            step = () =>
            {
                if (!op.allowSceneActivation) { op.progress = 0.9f; s_Pending.Add(step); return; }
                if (mode == LoadSceneMode.Single)
                    foreach (SceneData old in Listed()) Unload(old);
                SceneData sd = NewScene(sceneName);
                s_Building = sd;
                try { builder(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { s_Building = null; }
                sd.isLoaded = true;
                if (mode == LoadSceneMode.Single || s_Active == null || !s_Active.valid) s_Active = sd;
                foreach (GameObject root in Engine.RootsOf(sd)) Engine.RefreshTree(root);
                op.Complete();
            };
            s_Pending.Add(step);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        /// <summary>Destroys the scene's objects (OnDisable/OnDestroy) at the start of the next frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            SceneData sd = scene.Data;
            if (sd == null || !sd.valid || sd == s_DontDestroy)
            {
                Debug.LogError("Scene to unload is invalid");
                op.Complete();
                return op;
            }
            // In this stub even the last loaded scene is unloaded, unlike Unity, which refuses
            // that with an error; s_Active then becomes null, and the next ActiveData call creates
            // an empty scene named Untitled.
            s_Pending.Add(() => { if (sd.valid) Unload(sd); op.Complete(); });
            return op;
        }

        static void Unload(SceneData sd)
        {
            foreach (GameObject root in Engine.RootsOf(sd)) if (!root.m_Destroyed) Engine.DestroyTree(root, true);
            sd.isLoaded = false;
            sd.valid = false;
            s_Scenes.Remove(sd);
            if (s_Active == sd) s_Active = s_Scenes.Find(s => s.isLoaded && s != s_DontDestroy);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || !scene.IsValid()) throw new ArgumentException("MoveGameObjectToScene: invalid object or scene");
            if (go.transform.parent != null) { Debug.LogError("MoveGameObjectToScene: gameObject is not a root"); return; }
            Engine.MoveToScene(go, scene.Data);
        }

        /// <summary>Runs the loads and unloads asked for before this frame began, in order.</summary>
        internal static void ProcessPending()
        {
            Action[] now = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Action a in now) a();
        }

        internal static void ResetAll(bool clearRegistrations)
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Active = s_DontDestroy = s_Building = null;
            if (clearRegistrations) { s_Builders.Clear(); s_BuildOrder.Clear(); }
            ActiveData();
        }
    }
}
