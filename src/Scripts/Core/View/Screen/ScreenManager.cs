/*
 * Changes screens, where each screen is a scene loaded additively. ChangeScreen refuses
 * overlapping requests and starts DoChangeScreen. DoChangeScreen plays the closing transition,
 * loads the scene, finds or creates its IScreenController, hides the old screen, unloads or keeps
 * it per its ScreenDetail, activates the new scene and runs the new controller's lifecycle. Awake
 * indexes ScreenSettings by name and preloads each screen, Start opens InitialScreen, and
 * WindowManager events are forwarded to the active controller.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.View.Screen.ScreenTransition;
using Assets.Scripts.Core.View.Window;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Core.View.Screen
{
    public class ScreenManager : MonoBehaviour, IInspectable
    {
        //=================================================================================
        //
        // VARIABLES
        //
        //=================================================================================
        //Private variables
        #region Variables
        private ScreenData _activeScreen;
        private ScreenData _oldScreen;

        private string _nextScreenName;

        private IScreenController _activeSceneController;
        private GameObject[] _rootGameObjects;

        /// <summary>
        /// The latest load and unload operations. DoChangeScreen polls them for progress and clears
        /// both after loading.
        /// </summary>
        private AsyncOperation _sceneLoadingOperation;
        private AsyncOperation _sceneUnloadingOperation;

        private Scene? _loadedScene;

        private const string ScreenControllerGameObjName = "ScreenController";

        /// <summary>
        /// Keyed by ScreenDetail.Name. It stays null when ScreenSettings is empty, and then every
        /// screen counts as unknown.
        /// </summary>
        private Dictionary<string, ScreenDetail> _screenSettingsDictionary;

        /// <summary>
        /// True from the moment ChangeScreen accepts a request until the change finishes or aborts.
        /// While it is true, further requests are refused.
        /// </summary>
        private bool _changingState;

        /// <summary>
        /// Both signals are created on first property access. The start-changing signal fires only
        /// if it has been created this way.
        /// </summary>
        private Signal<string> _screenChangedSignal;
        private Signal<IScreenController, IScreenController> _screenStartChangingSignal;
        #endregion
        
        //Public variables
        #region Public Variables

        public bool UseTransitionManager = true;
        [ConditionalHide("UseTransitionManager")]
        public TransitionManager TransitionManager;
        public bool UseWindowManager = true;
        [ConditionalHide("UseWindowManager")]
        public WindowManager WindowManager;

        /// <summary>
        /// The default for the two-argument ChangeScreen. It decides whether a screen that is left,
        /// and has no settings or is set to UnloadOnExit, gets unloaded.
        /// </summary>
        public bool UnloadUnknownScenesOnChange = true;

        public string InitialScreen;
        
        public List<ScreenDetail> ScreenSettings = new List<ScreenDetail>();
        public IProgressDisplay ProgressDisplay;

        /// <summary>
        /// Null before Start and until the first change completes.
        /// </summary>
        public string CurrentScreenID { get { return _activeScreen != null ? _activeScreen.Name : null; } }

        public IScreenController ActiveSceneController
        {
            get { return _activeSceneController; }
        }

        public Signal<string> OnScreenChangedSignal
        {
            get
            {
                if (_screenChangedSignal == null)
                {
                    _screenChangedSignal = new Signal<string>();
                }
                return _screenChangedSignal;
            }
        }

        public Signal<IScreenController, IScreenController> OnScreenStartChangingSignal
        {
            get
            {
                if (_screenStartChangingSignal == null)
                {
                    _screenStartChangingSignal = new Signal<IScreenController, IScreenController>();
                }
                return _screenStartChangingSignal;
            }
        }
        #endregion

        //=================================================================================
        //
        // AWAKE
        //
        //=================================================================================

        protected void Awake()
        {
            // Whenever UseTransitionManager is set, the singleton replaces whatever was assigned
            // in the inspector.
            if (UseTransitionManager)
            {
                TransitionManager = TransitionManager.Instance;
            }
            // Every listed screen starts preloading here. A duplicate Name makes Dictionary.Add
            // throw, which stops Awake at that entry.
            if (ScreenSettings != null && ScreenSettings.Count > 0)
            {
                _screenSettingsDictionary = new Dictionary<string, ScreenDetail>(ScreenSettings.Count);
                for (int i = 0; i < ScreenSettings.Count; i++)
                {
                    var screen = ScreenSettings[i];
                    _screenSettingsDictionary.Add(screen.Name, screen);
                    screen.LoadScene(this);
                }
            }
            if (UseWindowManager && WindowManager != null)
            {
                WindowManager.OnWindowEventSignal.AddListener(OnWindowEvent);
            }
        }

        protected void Start()
        {
            _activeScreen = new ScreenData();
            _oldScreen = new ScreenData();
            if (!string.IsNullOrEmpty(InitialScreen))
            {
                ChangeScreen(InitialScreen);
            }
        }

        //=================================================================================
        //
        // PUBLIC METHODS
        //
        //=================================================================================
		
        public bool ChangeScreen(string sceneName, params object[] list)
        {
            return ChangeScreen(sceneName, UnloadUnknownScenesOnChange, list);
        }

        /// <summary>
        /// Returns true when a change was started, not when it finished. It returns false for an
        /// empty name or while another change runs, so calling it twice in one frame starts only
        /// the first change.
        /// </summary>
        public bool ChangeScreen(string sceneName, bool unloadActive, params object[] list)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError("ScreenManager: ChangeScreen: Screen name is null or empty!");
                return false;
            }
            if (!_changingState)
            {
                _changingState = true;
                StartCoroutine(DoChangeScreen(sceneName, unloadActive, list));
                return true;
            }
            Debug.LogWarningFormat("ScreenManager:Trying to change screen to {0} while the screen is already being changed to {1}", sceneName, _nextScreenName);
            return false;
        }

        //=================================================================================
        //
        // PRIVATE METHODS
        //
        //=================================================================================	

        //=====================
        //-----CHANGE SCREEN---
        //=====================
        #region ChangeScreen

        private void OnWindowEvent(WindowEventType eventType, WindowDetail windowDetail)
        {
            // A controller that implements IWindowManagerUpdateCallback receives every window
            // event. OnFocus runs on AllClosed only when no change is running, because a change
            // focuses the new controller itself at its end.
            var windowManagerUpdateCallback = _activeSceneController as IWindowManagerUpdateCallback;
            if (windowManagerUpdateCallback != null)
                windowManagerUpdateCallback.OnWindowManagerUpdate(eventType, windowDetail);
            if (eventType == WindowEventType.AllClosed && !_changingState)
            {
                _activeSceneController.OnFocus();
            }
        }

        private IEnumerator DoChangeScreen(string sceneName, bool unloadActive, params object[] paramList)
        {
            _nextScreenName = sceneName;
            if(_activeSceneController!=null)
            {
                _activeSceneController.OnScreenClosing();
            }
            if(UseTransitionManager && TransitionManager != null)
            {
                // No closing transition plays before the first screen, because the active screen's
                // Name is still null then.
                if (_activeScreen.Name != null)
                {
                    yield return TransitionManager.OnOldScreenClosing(GetSceneCamera());
                }
                TransitionManager.EnableTransitionOverlay();
            }

            // A new copy is loaded additively every time, even when a screen with this name is
            // already loaded.
            DoLoadScene(_nextScreenName);
            
            // When re-entering the current screen, progress is the lower of the load and any held
            // unload. For example, 0.9 and 0.4 show 0.4.
            if (_activeScreen.Name == _nextScreenName)
            {
                while (_sceneLoadingOperation != null && !_sceneLoadingOperation.isDone)
                {
                    yield return null;
                    if (ProgressDisplay != null)
                    {
                        ProgressDisplay.Progress = _sceneUnloadingOperation != null
                            ? Mathf.Min(_sceneLoadingOperation.progress, _sceneUnloadingOperation.progress)
                            : _sceneLoadingOperation.progress;
                    }
                }
            }
            else
            {
                while (_sceneLoadingOperation != null && !_sceneLoadingOperation.isDone)
                {
                    yield return null;
                    if (ProgressDisplay != null)
                    {
                        ProgressDisplay.Progress = _sceneLoadingOperation.progress;
                    }
                }
            }

            _sceneLoadingOperation = null;
            _sceneUnloadingOperation = null;

            Scene loadedScene = SceneManager.GetSceneByName(_nextScreenName);

            // When re-entering, GetSceneByName may return the old copy, so the code looks for a
            // scene with the same name but a different hash code, which is the new copy.
            if (_activeScreen.Name == _nextScreenName)
            {
                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    var scene = SceneManager.GetSceneAt(i);
                    if (scene.name == _activeScreen.Scene.name)
                    {
                        if (scene.GetHashCode() != _activeScreen.Scene.GetHashCode())
                        {
                            loadedScene = scene;
                            break;
                        }
                    }
                }
            }

            // An invalid scene aborts the change and clears _changingState, so later requests are
            // accepted.
            if (!loadedScene.IsValid())
            {
                Debug.LogErrorFormat("ScreenManager:Couldn't open window '{0}' because scene doesn't exist in build settings.",loadedScene.name);
                _nextScreenName = null;
                _changingState = false;
                DoUnloadScene(loadedScene);
                yield break;
            }

            // The old controller is kept so the signal can report both controllers and so it can
            // be hidden after the new one is found.
            IScreenController oldSceneController = _activeSceneController;

            _oldScreen.SetScene(_activeScreen.Scene);
            _activeScreen.SetScene(loadedScene);

            _rootGameObjects = _activeScreen.Scene.GetRootGameObjects();
            for (int i = 0; i < _rootGameObjects.Length; i++)
            {
                _activeSceneController = _rootGameObjects[i].GetComponent<IScreenController>();
                if (_activeSceneController != null) break;
            }

            // A fallback controller created here lands in the scene that is active at this moment,
            // because the loaded scene is set active only later.
            if (_activeSceneController == null)
            {
                GameObject go = new GameObject {name = ScreenControllerGameObjName};
                _activeSceneController = go.AddComponent<DefaultScreenController>();
            }

            if (_screenStartChangingSignal != null)
            {
                _screenStartChangingSignal.Dispatch(_activeSceneController, oldSceneController);
            }

            // The old screen is hidden and detached from the window root before it may be
            // unloaded.
            if (oldSceneController != null)
            {
                oldSceneController.DeactivateScreen();
                if (WindowManager != null)
                {
                    oldSceneController.RemoveChildView(WindowManager.RootViewEventBehaviour);
                }
            }

            // Screens with a preload setting other than UnloadOnExit are kept loaded and
            // remembered instead of unloaded.
            UnloadOldScreenIfNeeded(unloadActive);

            // The new scene is made active before the lifecycle calls, so objects they create go
            // into it.
            SceneManager.SetActiveScene(loadedScene);

            if (WindowManager != null)
            {
                _activeSceneController.AddChildView(WindowManager.RootViewEventBehaviour);
            }

            // PrepareScreen receives the arguments given to ChangeScreen, and the screen is still
            // not revealed at this point.
            _activeSceneController.InitializeScreen();
            _activeSceneController.PrepareScreen(paramList);

            if (UseTransitionManager && TransitionManager != null)
            {
                yield return TransitionManager.OnNewScreenLoaded(GetSceneCamera());
                //Deactivate all objects in scene...needs to be done after the transition did start
                _activeSceneController.DeactivateScreen();
                yield return TransitionManager.Animate(true);
            }
            // With transitions, this reveals the screen only after Animate finishes, restoring the
            // snapshot taken by DeactivateScreen.
            _activeSceneController.ActivateScreen();
            //SOFT RESET
            _nextScreenName = null;
            _changingState = false;
            OnScreenChangedSignal.Dispatch(sceneName);
            // While windows are open, OnFocus waits until OnWindowEvent sees AllClosed.
            if (WindowManager != null)
            {
                if (WindowManager.OpenedWindows.Count == 0)
                {
                    _activeSceneController.OnFocus();
                }
                WindowManager.SetWorldCamera(GetSceneCamera());
            }
            else
            {
                _activeSceneController.OnFocus();
            }
            // OnScreenReady is the last hook of a successful change.
            _activeSceneController.OnScreenReady();
        }

        /// <summary>
        /// Returns the first enabled camera not tagged Transition, or null when there is none. With
        /// several such cameras, the choice follows the order of Camera.allCameras.
        /// </summary>
        private Camera GetSceneCamera()
        {
            foreach (var sceneCamera in Camera.allCameras)
            {
                if(!sceneCamera.CompareTag("Transition")) return sceneCamera;
            }
            return null;
        }

        /// <summary>
        /// Runs only once a screen has actually been left, which means _oldScreen has a name.
        /// </summary>
        private void UnloadOldScreenIfNeeded(bool unloadActive)
        {
            if (_oldScreen != null && !string.IsNullOrEmpty(_oldScreen.Name))
            {
                UnloadScreenIfNeeded(_oldScreen.Scene, unloadActive);
            }
        }

        /// <summary>
        /// Unknown and UnloadOnExit screens are unloaded only when unloadActive is true. For other
        /// settings, the scene is recorded in its ScreenDetail unless that detail already holds
        /// one.
        /// </summary>
        private void UnloadScreenIfNeeded(Scene scene, bool unloadActive)
        {
            var screenSettings = GetScreenSettings(scene.name);
            if (screenSettings == null)
            {
                if (unloadActive)
                {
                    DoUnloadScene(scene);
                }
                return;
            }
            if (screenSettings.PreloadSetting == PreloadType.UnloadOnExit)
            {
                if (unloadActive)
                {
                    DoUnloadScene(scene);
                }
                return;
            }
            if (screenSettings._loadedScene == null)
            {
                screenSettings._loadedScene = scene;
            }
        }

        /// <summary>
        /// Both this method and DoUnloadScene store their operation for the progress loop, and each
        /// call replaces the previous one.
        /// </summary>
        private void DoLoadScene(string sceneName)
        {
            _sceneLoadingOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        }

		private void DoUnloadScene(Scene scene)
		{
			_sceneUnloadingOperation = SceneManager.UnloadSceneAsync(scene);
		}

        /// <summary>
        /// Returns null when the dictionary was never built or the name is unknown.
        /// </summary>
        private ScreenDetail GetScreenSettings(string screenName)
        {
            if (_screenSettingsDictionary == null) return null;
            ScreenDetail screen = null;
            _screenSettingsDictionary.TryGetValue(screenName, out screen);
            return screen;
        }
        #endregion
    }

    /// <summary>
    /// Pairs a scene with its name. Name stays null until SetScene is called, which is how
    /// DoChangeScreen tells that no screen has been shown yet.
    /// </summary>
    internal class ScreenData
    {
        public string Name;
        public Scene Scene;

        public void SetScene(Scene scene)
        {
            Scene = scene;
            Name = scene.name;
        }
    }
}
