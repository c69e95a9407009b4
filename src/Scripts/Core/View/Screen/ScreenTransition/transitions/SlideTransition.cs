/*
 * Slides a sprite of the incoming screen up over a sprite of the outgoing screen. Awake creates
 * two child sprite objects, with the second sorted above the first. Each screenshot assignment
 * turns the texture into a centred sprite scaled to a fixed height. ShowScreenOverlay parks the
 * second slide one camera height below its rest position. StartTransition then moves it up to y 0
 * over Duration seconds along AnimationCurveY, using the manager's DeltaTime and the transition
 * camera's size.
 */
using Assets.Scripts.Core.ExtensionMethods;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Core.View.Screen.ScreenTransition.transitions {
    public class SlideTransition : MonoBehaviour, IScreenTransition 
    {
        /// <summary>
        /// Seconds of sliding, counted with the manager's DeltaTime after the two end-of-frame
        /// waits.
        /// </summary>
        public float Duration = 0.5f;
        /// <summary>
        /// Maps normalised time to slide progress; values outside 0..1 are clamped by Mathf.Lerp,
        /// so an overshooting curve cannot push the slide past its ends.
        /// </summary>
        public AnimationCurve AnimationCurveY;

        private Signal _onTransitionCompleteSignal;
        public Signal OnTransitionComplete
        {
            get { return _onTransitionCompleteSignal ?? (_onTransitionCompleteSignal = new Signal()); }
        }

        private Sprite _sprite1;
        private Sprite _sprite2;

        private GameObject _slide1;
        private GameObject _slide2;
        private SpriteRenderer _spriteRenderer1;
        private SpriteRenderer _spriteRenderer2;

        private Texture2D _texture1;
        private Texture2D _texture2;

        private TransitionManager _manager;

        /// <summary>
        /// AddComponent runs Awake immediately, so the slides exist before
        /// CreateSlideTransitionObject calls Initialize.
        /// </summary>
        private void Awake()
        {
            InitTransitionObjects();
        }

        /// <summary>
        /// Returns the new object for the caller to parent, and the component itself through the
        /// out parameter.
        /// </summary>
        public static GameObject CreateSlideTransitionObject(TransitionManager manager, out SlideTransition transition)
        {
            GameObject transitionObject = new GameObject("SlideTransition");
            transition = transitionObject.AddComponent<SlideTransition>();
            transition.Initialize(manager);

            return transitionObject;
        }

        public void Initialize(TransitionManager manager)
        {
            _manager = manager;
        }

        public Texture2D ScreenShot1 {
            get {
                return _texture1; 
            }
            set {
                _texture1 = value;

                // hardcode to 720 vertical resolution
                float scaleFaktor = 720f / UnityEngine.Screen.height;
                // With 100 pixels per unit a screen-sized sprite is Screen.height/100 units tall,
                // and this scale always brings it to 7.2 units; e.g. 1080 px gives 10.8 × 0.667 =
                // 7.2.
                _slide1.transform.localScale = new Vector3(scaleFaktor, scaleFaktor);

                if (_texture1 != null) 
                {
                    // The sprite is pivoted at its centre and uses a full-rect mesh, so the whole
                    // texture is drawn centred on the slide.
                    _sprite1 = Sprite.Create(_texture1, new Rect(0, 0, _texture1.width, _texture1.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
                    if (_spriteRenderer1 != null) 
                    {
                        _spriteRenderer1.sprite = _sprite1;
                    }
                } 
                else 
                {
                    _sprite1 = null;
                    _spriteRenderer1.sprite = null;
                }   
            }
        }

        public Texture2D ScreenShot2 {
            get { 
                return _texture2; 
            }
            set {
                _texture2 = value;

                float scaleFaktor = 720f / UnityEngine.Screen.height;
                _slide2.transform.localScale  = new Vector3(scaleFaktor, scaleFaktor);
                if (_texture2 != null) {

                    _sprite2 = Sprite.Create(_texture2, new Rect(0, 0, _texture2.width, _texture2.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
                    if (_spriteRenderer2 != null) {
                        _spriteRenderer2.sprite = _sprite2;
                    }
                } else {
                    _sprite2 = null;
                    _spriteRenderer2.sprite = null;
                }
            }
        }

        /// <summary>
        /// The overlay step only parks the incoming slide off its rest position; the outgoing slide
        /// stays in place at y 0.
        /// </summary>
        public void ShowScreenOverlay(Camera overlayCamera) 
        {
            SetToPreAnimationState();
        }

        /// <summary>
        /// Waits two end-of-frame points before any movement, then runs the slide as a nested
        /// coroutine on the manager.
        /// </summary>
        public IEnumerator StartTransition(TransitionManager manager) 
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // loop for Duration
            yield return manager.StartCoroutine(TickProgressPropertyInMaterial(Duration, false));
        }

        public IEnumerator TickProgressPropertyInMaterial(float duration, bool reverseDirection = false) 
        {
            float start = reverseDirection ? 1f : 0f;
            float end = reverseDirection ? 0f : 1f;
            float elapsed = 0f;

            while (elapsed < duration) 
            {
                elapsed += _manager.DeltaTime;
                // Height is read every frame from the transition camera; e.g. with
                // orthographicSize 3.6 the height is 7.2, and a curve value of 0.5 puts the slide
                // at -7.2 + 3.6 = -3.6.
                float step = Mathf.Lerp(start, end, AnimationCurveY.Evaluate(elapsed / duration));
                float height = _manager.TransitionCamera.orthographicSize * 2;

                _slide2.transform.localPosition = _slide2.transform.localPosition.WithY(-height + step * height);
                yield return null; // skips a frame to prevent a flicker for some reason
            }
        }

        /// <summary>
        /// Moves the incoming slide to y = -2 × orthographicSize, the same position the slide
        /// animation starts from at step 0.
        /// </summary>
        public void SetToPreAnimationState()
        {
            _slide2.transform.localPosition = _slide2.transform.localPosition.WithY(-_manager.TransitionCamera.orthographicSize * 2);
        }

        public bool UsesScreenShot1 {
            get {
                return true;
            }
        }

        public bool UsesScreenShot2 {
            get {
                return true;
            }
        }

        /// <summary>
        /// Both slides start at the component's origin; sorting order 1 draws the incoming slide
        /// over the outgoing one while they overlap.
        /// </summary>
        private void InitTransitionObjects() 
        {
            _slide1 = new GameObject("Slide1");
            _slide1.transform.parent = this.transform;
            _slide1.transform.localPosition = Vector3.zero;
            _spriteRenderer1 = _slide1.AddComponent<SpriteRenderer>();
            _spriteRenderer1.sortingOrder = 0;

            _slide2 = new GameObject("Slide2");
            _slide2.transform.parent = this.transform;
            _slide2.transform.localPosition = Vector3.zero;
            _spriteRenderer2 = _slide2.AddComponent<SpriteRenderer>();
            _spriteRenderer2.sortingOrder = 1;
        }
    }
}
