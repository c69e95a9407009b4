using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Saving;
using Assets.Scripts.Core.View.Window;
using UnityEngine;
using UnityEngine.EventSystems;
using Pointer = UnityEngine.EventSystems.Pointer;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The start, shared by the program and the tests: registers every scene builder and window prefab,
    /// loads the boot scene and runs frames until the first screen is up; then drives the game as the
    /// commands show, tap, press, release and wait do.
    /// </summary>
    public static class HostSetup
    {
        public const string BootScene = "Boot";

        private static bool _screenChanged;

        /// <summary>Boots the game with its saves in saveDir (else GAME_DATA_DIR, else ./save).</summary>
        public static void Boot(string saveDir = null)
        {
            if (saveDir != null)
            {
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveDir);
            }
            EndPreviousRun();
            Engine.Reset();
            DropSaveCaches();
            RegisterBuilders();
            _screenChanged = false;

            SceneManager.LoadSceneAsync(BootScene, LoadSceneMode.Single);
            Engine.RunUntil(() => Game.ScreenMgr != null, 10f);
            if (Game.ScreenMgr == null)
            {
                throw new InvalidOperationException("the managers did not register");
            }
            Game.ScreenMgr.OnScreenChangedSignal.AddListener(_ => _screenChanged = true);
            if (!Engine.RunUntil(() => _screenChanged, 30f))
            {
                throw new InvalidOperationException("no screen came up");
            }
            Wait(1f);
        }

        /// <summary>Registers the builder of each [Scene] and the prefab of each [WindowPrefab] method.</summary>
        private static void RegisterBuilders()
        {
            var links = new List<WindowPrefabLink>();
            foreach (MethodInfo method in typeof(HostSetup).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static)))
            {
                var scene = method.GetCustomAttribute<SceneAttribute>();
                if (scene != null)
                {
                    MethodInfo build = method;
                    SceneManager.RegisterBuilder(scene.Name, () => build.Invoke(null, null));
                }
                var window = method.GetCustomAttribute<WindowPrefabAttribute>();
                if (window != null)
                {
                    MethodInfo build = method;
                    Resources.RegisterPrefab(BootScenes.WindowsPath + window.Id, () => (GameObject)build.Invoke(null, null));
                    links.Add(new WindowPrefabLink { Type = window.Id, PathToPrefab = window.Id.ToString(), Preload = window.Preload });
                }
            }
            BootScenes.WindowLinks = links;
        }

        /// <summary>
        /// A boot in the same process ends the previous run first: its objects are switched off, so the
        /// listeners they hold on the game's static signals go away as they would with the process.
        /// </summary>
        private static void EndPreviousRun()
        {
            // The run ends as the program's quit ends it.
            Engine.SendApplicationQuit();
            // The outside libraries' static events go with the process too (UnityEngine's own stay), and so do
            // the I2 stand-in's loaded table and language (read again at first use, the language from PlayerPrefs).
            foreach (Type type in typeof(Engine).Assembly.GetTypes())
            {
                if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal) && type.Namespace != "UnityEngine.Purchasing")
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if ((typeof(Delegate).IsAssignableFrom(field.FieldType) || type == typeof(I2.Loc.LocalizationManager)) && !field.IsInitOnly && !field.IsLiteral)
                    {
                        field.SetValue(null, null);
                    }
                }
            }
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (t && t.parent == null)
                {
                    t.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A boot in the same process stands for a fresh start of the program: the save storages that
        /// the game keeps in static fields are dropped, so they are read back from the save folder.
        /// </summary>
        private static void DropSaveCaches()
        {
            foreach (Type type in typeof(Game).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsInitOnly && !field.IsLiteral && typeof(ADataStorage).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(null, null);
                    }
                }
            }
        }

        /// <summary>The [Boot] methods, in a stable order.</summary>
        internal static IEnumerable<MethodInfo> BootMethods()
        {
            return typeof(HostSetup).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .Where(m => m.GetCustomAttribute<BootAttribute>() != null)
                .OrderBy(m => m.DeclaringType.Name + "." + m.Name, StringComparer.Ordinal);
        }

        public static void Wait(float seconds)
        {
            Engine.Run(seconds);
        }

        // ------------------------------------------------------------------ finding objects

        /// <summary>The open windows, the top one last.</summary>
        public static List<WindowDetail> OpenWindows()
        {
            WindowManager wm = Game.WindowMgr;
            return wm != null ? wm.OpenedWindows.Where(w => w.RootGameObject).ToList() : new List<WindowDetail>();
        }

        private static GameObject TopWindowRoot()
        {
            WindowManager wm = Game.WindowMgr;
            if (wm == null || wm.MainUI == null)
            {
                return null;
            }
            for (int i = wm.MainUI.childCount - 1; i >= 0; i--)
            {
                GameObject child = wm.MainUI.GetChild(i).gameObject;
                if (child.activeInHierarchy && OpenWindows().Any(w => w.RootGameObject == child))
                {
                    return child;
                }
            }
            return null;
        }

        private static IEnumerable<GameObject> ScreenRoots()
        {
            string screen = Game.ScreenMgr != null ? Game.ScreenMgr.CurrentScreenID : null;
            Scene scene = screen != null ? SceneManager.GetSceneByName(screen) : default(Scene);
            return scene.IsValid() ? scene.GetRootGameObjects() : new GameObject[0];
        }

        /// <summary>The roots a player can reach: the top window if one is open, else the screen and the UI layers.</summary>
        private static IEnumerable<GameObject> ReachableRoots()
        {
            GameObject top = TopWindowRoot();
            if (top != null)
            {
                return new[] { top };
            }
            var roots = ScreenRoots().ToList();
            WindowManager wm = Game.WindowMgr;
            if (wm != null)
            {
                roots.AddRange(new[] { wm.BottomUI, wm.TopUI }.Where(t => t != null).Select(t => t.gameObject));
            }
            return roots;
        }

        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        private static IEnumerable<Transform> Descendants(Transform t)
        {
            yield return t;
            foreach (Transform child in t)
            {
                foreach (Transform d in Descendants(child))
                {
                    yield return d;
                }
            }
        }

        /// <summary>The active object within reach whose hierarchy path ends with path.</summary>
        public static GameObject Find(string path)
        {
            path = path.Trim().Trim('/');
            return ReachableRoots()
                .SelectMany(r => Descendants(r.transform))
                .Where(t => t.gameObject.activeInHierarchy)
                .Select(t => t.gameObject)
                .FirstOrDefault(go => PathOf(go.transform) == path || PathOf(go.transform).EndsWith("/" + path, StringComparison.Ordinal));
        }

        // ------------------------------------------------------------------ commands

        public static bool Tap(string path)
        {
            GameObject go = Find(path);
            bool handled = go != null && Pointer.Click(go);
            Engine.Frame();
            return handled;
        }

        public static bool Press(string path)
        {
            GameObject go = Find(path);
            bool handled = go != null && Pointer.Down(go);
            Engine.Frame();
            return handled;
        }

        public static bool Release(string path)
        {
            GameObject go = Find(path);
            bool handled = go != null && Pointer.Up(go);
            Engine.Frame();
            return handled;
        }

        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("screen: " + (Game.ScreenMgr != null ? Game.ScreenMgr.CurrentScreenID : "(none)"));
            sb.AppendLine("windows: " + string.Join(", ", OpenWindows().Select(w => w.WindowId.ToString())));
            foreach (GameObject root in ReachableRoots())
            {
                Print(sb, root.transform, 0);
            }
            return sb.ToString();
        }

        private static void Print(StringBuilder sb, Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            sb.Append(' ', depth * 2).Append(t.name);
            var text = t.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                sb.Append(" \"").Append(text.text.Replace("\n", " ")).Append('"');
            }
            var toggle = t.GetComponent<Toggle>();
            if (toggle != null)
            {
                sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
            }
            else
            {
                var button = t.GetComponent<Button>();
                if (button != null)
                {
                    sb.Append(button.interactable && button.enabled ? " [button]" : " [button disabled]");
                }
            }
            sb.AppendLine();
            foreach (Transform child in t)
            {
                Print(sb, child, depth + 1);
            }
        }
    }
}
