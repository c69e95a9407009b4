using System.Collections;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Core.View.Screen.ScreenTransition
{
    /// <summary>
    /// StartTransition is a coroutine, so it must be run with StartCoroutine; OnTransitionComplete
    /// fires when it ends.
    /// </summary>
    public interface IScreenTransition
    {
        bool UsesScreenShot1 { get; }
        bool UsesScreenShot2 { get; }

        /// <summary>
        /// Make sure this screen shot is the same size/resolution as the TransitionManager.gameObject Canvas.
        /// </summary>
        Texture2D ScreenShot1 { get; set; }

        /// <summary>
        /// Make sure this screen shot is the same size/resolution as the TransitionManager.gameObject Canvas.
        /// </summary>
        Texture2D ScreenShot2 { get; set; }

        void Initialize(TransitionManager manager);
        void ShowScreenOverlay(Camera camera);
        IEnumerator StartTransition(TransitionManager manager);

        Signal OnTransitionComplete { get; }
    }
}
