/*
 * Runs one screen transition at a time between an outgoing and an incoming screen, using a
 * container object that holds the transition camera and the transition visuals. Initialize must
 * run before anything else: it builds or reuses the container, camera and SlideTransition, makes
 * that transition the current one, and hides the container. The screen flow then captures the old
 * screen with OnOldScreenClosing and the new one with OnNewScreenLoaded. Each capture renders the
 * given camera off screen after WaitForEndOfFrame and hands the result to the transition.
 * EnableTransitionOverlay shows the container, and Animate runs the transition coroutine and hides
 * the container again by default.
 */
using System.Collections;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.View.Screen.ScreenTransition.transitions;
using Assets.Scripts.Core.ExtensionMethods;
using Jalsalio.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Core.View.Screen.ScreenTransition
{
    public class TransitionManager : Singleton<TransitionManager>
    {
        public bool UseUnscaledDeltaTime = false;

        /// <summary>
        /// Latest capture of the outgoing screen; it is destroyed when the next capture replaces
        /// it.
        /// </summary>
        [DisableInInspector]
        public Texture2D Texture1;

        /// <summary>
        /// Latest capture of the incoming screen, with the same replace-and-destroy lifetime as
        /// Texture1.
        /// </summary>
        [DisableInInspector]
        public Texture2D Texture2;

        FadeTransition2 _fader;
        public SlideTransition Slider;

        /// <summary>
        /// Every call below forwards to this transition; it is set to Slider in Initialize, so
        /// those calls fail before Initialize has run.
        /// </summary>
        private IScreenTransition _currentTransition;

        /// <summary>
        /// Its activeSelf is the Active state, so deactivating it hides the camera and every
        /// transition visual at once.
        /// </summary>
        [SerializeField]
        private GameObject _transitionsContainer;
        public Camera TransitionCamera;

        private readonly Vector3 _defaultPosition = new Vector3(0, 0, -100);

        /// <summary>
        /// The per-frame step both transitions add to their elapsed time; with UseUnscaledDeltaTime
        /// set it ignores Time.timeScale, so a transition still finishes while timeScale is 0.
        /// </summary>
        public float DeltaTime
        {
            get { 
                return (UseUnscaledDeltaTime) ? Time.unscaledDeltaTime : Time.deltaTime;
            }
        }

        public GameObject TransitionsContainer
        {
            get { return _transitionsContainer; }
            private set { _transitionsContainer = value; }
        }

        protected override void Initialize()
        {
            base.Initialize();

            // TransitionsContainer
            if(_transitionsContainer == null)
            {
                // Created only when none is assigned, and parented to the manager so it follows
                // the manager's position set below.
                _transitionsContainer = new GameObject("Transitions Container");
                _transitionsContainer.transform.SetParent(transform);
            }

            // An existing Camera on the container is reused; one is added only if absent.
            TransitionCamera = _transitionsContainer.GetComponent<Camera>();
            if(TransitionCamera == null)
            {
                TransitionCamera = _transitionsContainer.gameObject.AddComponent<Camera>();
            }
            TransitionCamera.tag = "Transition";
            transform.position = _defaultPosition;

            // With no assigned SlideTransition, one is built (its Awake creates the slides first)
            // and parented under the container with worldPositionStays false; an assigned one only
            // receives the manager reference.
            if (Slider == null)
            {            
                SlideTransition.CreateSlideTransitionObject(this, out Slider).transform.SetParent(_transitionsContainer.transform, false);
            }
            else
            {
                this.Slider.Initialize(this);
            }
            _currentTransition = Slider;

            // Starts hidden; EnableTransitionOverlay turns the container back on.
            Active = false;
        }

        private void ResetCamera() 
        {
            TransitionCamera.orthographic = true;
            TransitionCamera.orthographicSize = 3.6f;
            TransitionCamera.nearClipPlane = -1;
            TransitionCamera.farClipPlane = 30;
            TransitionCamera.clearFlags = CameraClearFlags.Nothing;
        }

        /// <summary>
        /// With a null camera, or a transition that needs no first shot, nothing is captured and
        /// the transition keeps its previous ScreenShot1.
        /// </summary>
        public IEnumerator OnOldScreenClosing(Camera screenCamera) 
        {
            if (_currentTransition.UsesScreenShot1 && screenCamera != null) 
            {
                yield return GetTexture1(screenCamera);
                _currentTransition.ScreenShot1 = Texture1;                
            }
        }

        public IEnumerator OnNewScreenLoaded(Camera screenCamera) 
        {
            if (_currentTransition.UsesScreenShot2) 
            {
                yield return GetTexture2(screenCamera);
                _currentTransition.ScreenShot2 = Texture2;             
            }
        }

        /// <summary>
        /// Activates the container only if it is inactive, then lets the transition set up its
        /// overlay on the transition camera.
        /// </summary>
        public void EnableTransitionOverlay() 
        {
            if (!Active)
            {
                Active = true;
            }
            _currentTransition.ShowScreenOverlay(this.TransitionCamera);
        }

        /// <summary>
        /// Runs the transition as a nested coroutine on this manager and waits for it; pass false
        /// to leave the overlay visible afterwards.
        /// </summary>
        public IEnumerator Animate(bool deactivateOnComplete = true) 
        {
            yield return StartCoroutine(_currentTransition.StartTransition(this));

            if (deactivateOnComplete)
            {
                Active = false;
            }
        }

        public bool Active
        {
            get { return _transitionsContainer.activeSelf; }
            set { _transitionsContainer.SetActive(value); }
        }

        /// <summary>
        /// Waits for WaitForEndOfFrame before capturing, then destroys the old texture only after
        /// the new one is stored, so each slot holds at most one capture.
        /// </summary>
        private IEnumerator GetTexture1(Camera screenCamera)
        {
            yield return new WaitForEndOfFrame();
            var previousTexture1 = Texture1;
            Texture1 = getScreenshotTexture(screenCamera);
            if (previousTexture1 != null)
            {
                GameObject.Destroy(previousTexture1);
            }
        }

        private IEnumerator GetTexture2(Camera screenCamera)
        {
            yield return new WaitForEndOfFrame();
            var previousTexture2 = Texture2;
            Texture2 = getScreenshotTexture(screenCamera);
            if (previousTexture2 != null)
            {
                GameObject.Destroy(previousTexture2);
            }
        }

        Texture2D getScreenshotTexture() 
        {
            var texture = new Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, TextureFormat.RGB24, false, false);
            texture.ReadPixels(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0, false);
            texture.Apply();
            return texture;
        }

        /// <summary>
        /// Renders the camera once into a temporary screen-sized render texture with a 24-bit depth
        /// buffer. It then makes that render texture active so ReadPixels copies from it, for
        /// example into a 1280x720 RGB24 texture on a 1280x720 screen.
        /// </summary>
        Texture2D getScreenshotTexture(Camera screenCamera) 
        {
            int resWidth = UnityEngine.Screen.width;
            int resHeight = UnityEngine.Screen.height;
            RenderTexture screenshotTargetTexture = new RenderTexture(resWidth, resHeight, 24);
            screenCamera.targetTexture = screenshotTargetTexture;

            screenCamera.Render();
            RenderTexture.active = screenshotTargetTexture;
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            screenShot.Apply();
            // Clearing the target and the active render texture returns the camera to drawing on
            // screen; the temporary texture is destroyed and the caller owns the returned
            // Texture2D.
            screenCamera.targetTexture = null;
            RenderTexture.active = null;
            GameObject.Destroy(screenshotTargetTexture);
            return screenShot;
        }

        void cleanup() 
        {
        }

        public void makeTextureTransparent() 
        {
            var clearTex = new Texture2D(1, 1);
            clearTex.SetPixel(0, 0, Color.clear);
            clearTex.Apply();
        }

        /// <summary>
        /// Yields once per frame until the active scene's build index equals level, so it never
        /// finishes if that scene does not become active.
        /// </summary>
        public IEnumerator waitForLevelToLoad(int level) 
        {
            while (SceneManager.GetActiveScene().buildIndex != level) 
            {
                yield return null;
            }
        }

        /// <summary>
        /// Waits until the summed DeltaTime reaches duration, one frame per step; a duration of
        /// zero or less finishes without yielding.
        /// </summary>
        public IEnumerator tickProgressPropertyInMaterial(float duration, bool reverseDirection = false) 
        {
            float elapsed = 0f;

            while (elapsed < duration) 
            {
                elapsed += DeltaTime;
                yield return null; // skips a frame to prevent a flicker for some reason
            }
        }

    }
}
