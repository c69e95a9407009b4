using System;
using Assets.Scripts.Core.View.Window;

namespace Host
{
    /// <summary>Marks a static method that builds the objects of the scene of that name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SceneAttribute : Attribute
    {
        public readonly string Name;
        public SceneAttribute(string name) { Name = name; }
    }

    /// <summary>Marks a static method that returns the root of the prefab of that window.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class WindowPrefabAttribute : Attribute
    {
        public readonly WindowID Id;
        /// <summary>How the WindowManager keeps the window between openings (a fresh copy each time: LoadAndDestroy).</summary>
        public WindowPreloadSetting Preload = WindowPreloadSetting.LoadAndStore;
        public WindowPrefabAttribute(WindowID id) { Id = id; }
    }

    /// <summary>Marks a static method (GameObject root) that adds its managers to the game's main boot objects.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class BootAttribute : Attribute
    {
    }
}
