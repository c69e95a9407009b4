using UnityEngine;
using System;
using Assets.Scripts.Core.View.Screen;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Core.View.Screen
{
    /// <summary>
    /// This class stores information about a loadable screen.</summary>
    [Serializable]
    public class ScreenSettings
    {

        /// <summary>
        /// Name of the screen.
        /// </summary>
        public string Name;

        /// <summary>
        /// Preloading settings for the screen in order to get faster access.
        /// </summary>
        public PreloadType PreloadSetting;

        /// <summary>
        /// Scene reference.
        /// </summary>
        [NonSerialized]
        public Scene? _loadedScene;
        
    }

}
