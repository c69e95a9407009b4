using System;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.View.Window.Animation;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.View.Window
{
    /// <summary>
    /// Main controller for window implementations.
    /// The user should inherit from this class and implement
    /// initialize and prepare if he wants to use the window system.
    /// You can decide to use the same implementation for every window
    /// or creating different implementations.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class ABaseWindowController : ViewEventBehaviour
    {
        // ****************************************** SecondLevel API ****************************************** //

        public CanvasGroup CanvasGroup { get; private set; }

        /// <summary>
        /// Wait for the next frame once this callback is set!
        /// </summary>
        public Action CloseFinishedCallback;

        /// <summary>
        /// Wait for the next frame once this callback is set!
        /// </summary>
        public Action OpenFinishedCallback;

        /// <summary>
        /// AnimationController may be null; then opening and closing finish at once, without
        /// animation.
        /// </summary>
        [Header("BaseSetup")]
        public WindowAnimationController AnimationController;
        public Image BlurredBackground;

        /// <summary>
        /// window detail id associated with this controller
        /// when that window is open.
        /// </summary>
        internal int _windowDetailID;

        [SerializeField, DisableInInspector]
        private bool _hasFocus;

        [SerializeField, DisableInInspector]
        private WindowDetail.WindowState _state;

        public float WindowTimeScale = 1f;

        private readonly Signal _onOpenAnimationFinishedSignal = new Signal();
        internal Signal OnOpenAnimationFinishedSignal { get { return _onOpenAnimationFinishedSignal; } }

        private readonly Signal _onCloseAnimationFinishedSignal = new Signal();
        internal Signal OnCloseAnimationFinishedSignal { get { return _onCloseAnimationFinishedSignal; } }

        private readonly Signal<bool, object> _onCloseRequestSignal = new Signal<bool, object>();
        internal Signal<bool, object> OnCloseRequestSignal { get { return _onCloseRequestSignal; } }

        private Action _openFinishedInternalCallback;


        // ****************************************** FirstLevel API ****************************************** //
        /// <summary>
        /// (Re-) Implement this within every window controller as you need it.
        /// FIRST GENERATIOPN API
        /// You need to determine the type of context you pass in via window manager
        /// </summary>
        /// <param name="context"></param>
        protected internal abstract void PrepareToOpenWindow(object context);


        protected internal virtual void InitializeWindow() { }


        /// <summary>
        /// Resets the ready and focus flags before each opening and captures a new blurred backdrop
        /// of what is on screen.
        /// </summary>
        internal void WindowWillOpen()
        {
            _windowReady = false;
            _hasFocus = false;

            if (BlurredBackground != null)
            {
                BlurredBackground.sprite = ScreenshotHelper.BlurredToSpriteWidth(256, 2, 2, CaptureMethod.RenderToTex);
            }
        }

        protected internal virtual void OnWindowFocusChange(bool hasFocus) { }

        protected internal virtual void OnWindowStateChange() { }

        protected internal virtual void OnWindowOpened() { }

        protected internal virtual void OnWindowReady() { }

        protected internal virtual void OnWindowClosed() { }

        /// <summary>
        /// Indicates ONLY if the window state is open _and_ window has focus!
        /// Use it to determine for methods in which the state or focus aren't
        /// available, eg. inside animationcontroller AnimationFinished events.
        /// </summary>
        private bool _windowReady;


        /// <summary>
        /// Setting focus calls the hooks and may make the window ready; OnWindowReady fires only
        /// once per opening, after the state is Opened and focus is set.
        /// </summary>
        public bool HasFocus
        {
            get { return _hasFocus; }

            internal set
            {
                _hasFocus = value;
                OnWindowFocusChange(_hasFocus);
                OnWindowStateChange();
                CheckReadyState();
            }
        }

        public WindowDetail.WindowState State
        {
            get { return _state; }

            internal set
            {
                _state = value; 
                OnWindowStateChange();
            }
        }

        /// <summary>
        /// Moves straight to the open pose and runs the finish step at once; the callback passed
        /// here runs after the opened handler.
        /// </summary>
        protected internal void WindowOpeningImmediatelyHandler(Action openingFinishedCallback)
        {
            _openFinishedInternalCallback = delegate { };
            if (AnimationController != null)
            {
                // While animating, the window blocks clicks to windows behind it but does not take
                // input itself.
                CanvasGroup.interactable = false;
                CanvasGroup.blocksRaycasts = true;
                
                AnimationController.SetToOpenState();
                OnWindowOpenAnimationFinished();
                openingFinishedCallback();
            }
            else
            {
                openingFinishedCallback();
                WindowOpenedHandler();
            }
        }

        /// <summary>
        /// Returns true when an animation was started, and then the finish comes from the animation
        /// controller's signal. The callback is saved so the later finish can call it.
        /// </summary>
        protected internal bool WindowOpeningHandler(Action openingFinishedCallback)
        {
            _openFinishedInternalCallback = openingFinishedCallback;

            if (AnimationController != null)
            {
                CanvasGroup.interactable = false;
                CanvasGroup.blocksRaycasts = true;

                // Resets to the closed pose first, so every opening animates from the same start.
                AnimationController.SetToClosedState();
                AnimationController.BeginOpenAnimation(null);
                return true;
            }
            else
            {
                openingFinishedCallback();
                WindowOpenedHandler();
            }

            return false;
        }

        protected internal void OnWindowOpenAnimationFinished()
        {
            // continue normal functionality
            WindowOpenedHandler();
        }

        /// <summary>
        /// Requires _openFinishedInternalCallback, which is set by WindowOpeningHandler and
        /// WindowOpeningImmediatelyHandler. The OpenFinishedCallback runs once
        /// and is then cleared.
        /// </summary>
        protected internal void WindowOpenedHandler()
        {
            CanvasGroup.interactable = true;
            OnWindowOpened();

            _openFinishedInternalCallback();                                                    // internal API
            _onOpenAnimationFinishedSignal.Dispatch();                                          // internal API

            if (OpenFinishedCallback != null)
            {
                OpenFinishedCallback();
                OpenFinishedCallback = null;
            }

            CheckReadyState();
        }

        /// <summary>
        /// Runs the finish step at once, without any animation.
        /// </summary>
        protected internal void WindowClosingImmediatelyHandler(Action closingFinishedCallback)
        {
            CanvasGroup.interactable = false;
            closingFinishedCallback();
            OnWindowCloseAnimationFinished();
        }

        /// <summary>
        /// With an animation, the finish comes later through OnCloseAnimationFinished. Without one,
        /// the callback runs and then OnWindowCloseAnimationFinished is called at once.
        /// </summary>
        protected internal void WindowClosingHandler(Action closingFinishedCallback)
        {
            if (AnimationController != null)
            {
                CanvasGroup.interactable = false;

                AnimationController.BeginCloseAnimation(closingFinishedCallback);
            }
            else
            {
                closingFinishedCallback();
                OnWindowCloseAnimationFinished();
            }
        }

        /// <summary>
        /// Runs the close hooks, then frees the blurred backdrop made in WindowWillOpen so a new
        /// one does not pile up at each opening.
        /// </summary>
        protected internal void OnWindowCloseAnimationFinished()
        {
            _onCloseAnimationFinishedSignal.Dispatch();

            if (CloseFinishedCallback != null)
            {
                CloseFinishedCallback();
                CloseFinishedCallback = null;
            }

            OnWindowClosed();
            if (BlurredBackground != null)
            {
                Sprite tempSprite = BlurredBackground.sprite;
                if (tempSprite != null)
                {
                    // The sprite is removed from the Image before the sprite and its texture are
                    // destroyed.
                    BlurredBackground.sprite = null;

                    Texture2D tempTexture = tempSprite.texture;

                    Sprite.Destroy(tempSprite);
                    Texture2D.Destroy(tempTexture);

                    // Each call to UnloadUnusedAssets starts a full scan for unused assets.
                    UnityEngine.Resources.UnloadUnusedAssets();
                }
            }

        }

        #region Internal Helpers

        private void CheckReadyState()
        {
            if (!_windowReady && this.State == WindowDetail.WindowState.Opened && this.HasFocus)
            {
                _windowReady = true;
                OnWindowReady();
            }
        }
        #endregion

        #region Window Utils
        protected internal virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        protected internal virtual void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Subscribes in Awake and unsubscribes in OnDestroy, so the AnimationController must be
        /// assigned before Awake to receive its signals.
        /// </summary>
        protected virtual void Awake()
        {
            CanvasGroup = this.GetOrAddComponent<CanvasGroup>();
            if (AnimationController != null)
            {
                AnimationController.OnOpenAnimationFinishedSignal.AddListener(OnWindowOpenAnimationFinished);
                AnimationController.OnCloseAnimationFinishedSignal.AddListener(OnWindowCloseAnimationFinished);
            }
        }

        protected virtual void OnDestroy()
        {
            if (AnimationController != null)
            {
                AnimationController.OnOpenAnimationFinishedSignal.RemoveListener(OnWindowOpenAnimationFinished);
                AnimationController.OnCloseAnimationFinishedSignal.RemoveListener(OnWindowCloseAnimationFinished);
            }
        }
        #endregion

        #region Public API for userland
        /// <summary>
        /// Retrieve the window detail from within child window controller
        /// </summary>
        /// <returns></returns>
        public WindowDetail GetOpenedWindowDetail()
        {
            return WindowManager.Instance.GetOpenedWindow(_windowDetailID);
        }

        /// <summary>
        /// You can pass a result object if you want to inform others about
        /// the user interaction inside the window. This is optional you
        /// dont have to make use of it in case you register your action
        /// inside the window.
        /// </summary>
        /// <param name="result">Result object send to ResultCallback used for getWindowControllerForID<T></param>
        public void CloseWindow(object result)
        {
            // false means animated; CloseWindowImmediately sends true.
            _onCloseRequestSignal.Dispatch(false, result);
        }

        public void CloseWindow()
        {
            _onCloseRequestSignal.Dispatch(false, null);
        }

        public void CloseWindow(object result, Action onCloseCallback)
        {
            // This adds to the existing callback rather than replacing it. Every callback runs
            // once when the close finishes, and all are then cleared.
            this.CloseFinishedCallback += onCloseCallback;
            this.CloseWindow(result);
        }

        public void CloseWindowImmediately(object result)
        {
            _onCloseRequestSignal.Dispatch(true, result);
        }

        public void CloseWindowImmediately()
        {
            _onCloseRequestSignal.Dispatch(true, null); 
        }

        public void CloseWindowImmediately(object result, Action onCloseCallback)
        {
            this.CloseFinishedCallback += onCloseCallback;
            this.CloseWindowImmediately(result);
        }
        #endregion
    }
}
