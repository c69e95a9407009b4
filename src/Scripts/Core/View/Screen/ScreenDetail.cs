/*
 * Per-screen setting that can preload its scene additively. LoadScene runs DoLoadScreen on a given
 * MonoBehaviour. DoLoadScreen waits for the async load, finds or creates the scene's
 * IScreenController, initializes and hides it, and then dispatches OnScreenLoadedSignal.
 * IsLoading, IsLoaded and LoadProgress report that state, and ScreenManager reads PreloadSetting
 * and fills _loadedScene when a kept screen is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Core.View.Screen
{
    [Serializable]
    public class ScreenDetail
    {
        public string Name;
        public PreloadType PreloadSetting;
        /// <summary>
        /// Null until a load finds a valid scene. IsLoaded depends only on this field, not on
        /// _isLoading.
        /// </summary>
        [NonSerialized] public Scene? _loadedScene;


        public bool IsLoading { get { return _isLoading; } }
        public bool IsLoaded { get { return _loadedScene != null; } }

        /// <summary>
        /// While loading, this returns the raw operation progress. Otherwise it returns 1 once
        /// loaded and 0 before.
        /// </summary>
        public float LoadProgress
        {
            get
            {
                if (_loadOperation != null)
                {
                    return _loadOperation.progress;
                }
                return IsLoaded ? 1 : 0;
            }
        }

        public IScreenController ScreenController
        {
            get
            {
                return _screenController;
            }
        }

        //temp vars
        [SerializeField, DisableInInspector] private bool _isLoading;
        private AsyncOperation _loadOperation;
        private GameObject[] _rootGameObjects;
        private IScreenController _screenController;

        private const string ScreenControllerGameObjName = "ScreenController";

        private Signal<ScreenDetail> _onScreenLoadedSignal = new Signal<ScreenDetail>();
        public Signal<ScreenDetail> OnScreenLoadedSignal { get { return _onScreenLoadedSignal; } }

        /// <summary>
        /// The coroutine is hosted by the given MonoBehaviour because this plain class cannot start
        /// one. It stops if that behaviour is destroyed or its object is deactivated.
        /// </summary>
        public void LoadScene(MonoBehaviour screenManager)
        {
            screenManager.StartCoroutine(DoLoadScreen(Name));
        }

        private IEnumerator DoLoadScreen(string sceneName, params object[] paramList)
        {
            _isLoading = true;
            _loadOperation = SceneManager.LoadSceneAsync(Name, LoadSceneMode.Additive);
            // Waits one frame at a time until the load is done. _loadOperation stays set meanwhile
            // so LoadProgress can read it.
            while (_loadOperation != null && !_loadOperation.isDone)
            {
                yield return null;
            }

            _loadOperation = null;

            // The scene is looked up by name after loading. If it is not valid, for example
            // because it is not in build settings, the loading state is reset and no signal fires.
            Scene scene = SceneManager.GetSceneByName(sceneName);
            if (scene.IsValid())
            {
                _loadedScene = scene;
            }
            else
            {
                Debug.LogErrorFormat("ScreenManager: Couldn't load scene '{0}' because scene doesn't exist in build settings.", scene.name);
                _isLoading = false;
                _loadedScene = null;
                yield break;
            }

            // The first root object that carries an IScreenController is used.
            _rootGameObjects = scene.GetRootGameObjects();
            for (int i = 0; i < _rootGameObjects.Length; i++)
            {
                _screenController = _rootGameObjects[i].GetComponent<IScreenController>();
                if (_screenController != null) break;
            }

			// If no controller is found, a new object with a DefaultScreenController is created
			// and moved into the loaded scene, so a valid scene always ends up with a controller.
			if( _screenController == null )
            {
                GameObject go = new GameObject {name = ScreenControllerGameObjName};
                _screenController = go.AddComponent<DefaultScreenController>();
                SceneManager.MoveGameObjectToScene(go, scene);
                Debug.LogWarningFormat("ScreenManager: ScreenController not found in scene {0}! DefaultScreenController was added.", sceneName);
            }
			// Calling Initialize and then Deactivate leaves the scene hidden, with its root states
			// recorded. _isLoading drops before the signal, so listeners see IsLoaded true and
			// IsLoading false.
			_screenController.InitializeScreen();
			_screenController.DeactivateScreen();
            _isLoading = false;
			OnScreenLoadedSignal.Dispatch(this);
        }
   }
}
