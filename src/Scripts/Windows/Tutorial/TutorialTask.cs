/*
 * Defines a ScriptableObject tutorial: an ordered list of steps plus the season and match at which
 * it applies. FillTutorialSetups stores runtime pointer positions, and Initialize caches the
 * window's hole, arrow, guide and canvas and hooks the hole's button. It then shows part 0 by
 * placing the hole and arrow directly. Each button click advances to the next part, computes its
 * pointer, asks the window to animate the hole there and updates the guide text. The window's
 * MoveHoleAnimDone snaps the arrow onto the hole. Going past the last part closes the window.
 * Progress state lives on the asset instance.
 */
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Objects;
using Assets.Scripts.Utils.I2Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "TutorialTask", menuName = "DorlaVia/Tutorial/TutorialTask")]
    public class TutorialTask : ScriptableObject
    {
        [Header("Start at: ")]
        public SeasonIDs.ID SeasonID;
        public CampaignMatchIDs.ID MatchID;
        [Header("Setups")]
        public List<TutorialPart> TutorialSetups;

        /// <summary>
        /// Index of the part on screen; reset to 0 by Initialize and advanced by GetNextPart.
        /// </summary>
        protected int CurrentIndex;
        protected TutorialMainWindow WindowRef;
        /// <summary>
        /// Protected so derived tasks overriding GetNextPart can reach the caller's controller.
        /// </summary>
        protected object ActiveWindowRef;

        private RectTransform _windowCanvasRT;

        private TutorialArrowController _tutorialArrow;
        private GameObject _tutorialHole;
        private GameObject _tutorialGuide;

        private Button _actionButton;

        #region Model
        [System.Serializable]
        public class TutorialPart
        {
            public bool ObjectInWorldSpace;
            /// <summary>
            /// An auto-property, so Unity does not serialize it; it is only set at runtime by
            /// FillTutorialSetups.
            /// </summary>
            public Vector2 PointerPosition { get; set; }
            public Vector2 PointerOffset;
            public TutorialArrowController.ArrowDirection ArrowDirection;
            public float ArrowOffsetFromCenter;
            public Vector2 TutorialPosition;
            public I2TermSelector TutorialTerm;
        }
        #endregion

        private TutorialPart _currentPart;

        private Vector2 _pointerPos;
        private Vector2 _guidePos;
        private Vector2 _finalPos;

        /// <summary>
        /// Removes the click listener added in Initialize.
        /// </summary>
        private void OnDisable()
        {
            if (_actionButton != null)
            {
                _actionButton.onClick.RemoveListener(GetNextPart);   
            }
        }

        #region Data operations

        /// <summary>
        /// Logs an error when the counts differ but still assigns positions in order, one per given
        /// position.
        /// </summary>
        public void FillTutorialSetups(List<Vector2> objectPositions)
        {
            if (objectPositions.Count != TutorialSetups.Count)
            {
                Debug.LogError("Tutorial steps has no excepted length!");
            }

            for (int i = 0; i < objectPositions.Count; i++)
            {
                TutorialSetups[i].PointerPosition = objectPositions[i];
            }
        }

        #endregion

        #region Initialization

        public void Initialize(TutorialMainWindow windowRef, object activeWindowRef)
        {
            WindowRef = windowRef;
            ActiveWindowRef = activeWindowRef;
            
            _tutorialArrow = windowRef.TutorialArrow;
            _tutorialHole = WindowRef.TutorialHole;
            _tutorialGuide = WindowRef.TutorialGuide;
            _windowCanvasRT = WindowRef.CanvasRT;

            // The advance button is looked up among the hole's children; without one, clicks
            // cannot move through the parts.
            _actionButton = _tutorialHole.GetComponentInChildren<Button>();
            if (_actionButton != null)
            {
                _actionButton.onClick.AddListener(GetNextPart);
            }

            CurrentIndex = 0;
            _currentPart = TutorialSetups[CurrentIndex];

            ComputePointerPos();
            UpdatePointerPos();

            InitializeArrow();
            DisplayTutorialGuide();
        }

        #endregion

        private void DisplayTutorialGuide()
        {
            // The guide's anchored position is the canvas position offset by the part's
            // TutorialPosition; local z is then zeroed.
            _tutorialGuide.GetComponent<RectTransform>().anchoredPosition = 
                new Vector2(_windowCanvasRT.position.x + _currentPart.TutorialPosition.x, 
                            _windowCanvasRT.position.y + _currentPart.TutorialPosition.y);
            
            _tutorialGuide.transform.localPosition = _tutorialGuide.transform.localPosition.WithZ(0f);

            WindowRef.GuideText.SetTerm(_currentPart.TutorialTerm.Term);
        }

        #region Move Hole Animation
        public void MoveHoleAnimDone()
        {
            // Snaps the arrow onto the hole's final spot, flattens z, and re-applies the part's
            // arrow settings.
            _tutorialArrow.transform.position = _tutorialHole.transform.position;
            _tutorialArrow.transform.localPosition = _tutorialArrow.transform.localPosition.WithZ(0f);
            InitializeArrow();
        }
        #endregion

        #region Operations

        /// <summary>
        /// For world objects the point is mapped to viewport space, then to canvas coordinates
        /// centred on the canvas. For example, with a canvas of 1080x1920 and viewport (0.75, 0.5),
        /// this gives (810-540, 960-960) = (270, 0). PointerOffset is added last in both cases, so
        /// an offset of (0, 50) gives (270, 50).
        /// </summary>
        private void ComputePointerPos()
        {
            if (_currentPart.ObjectInWorldSpace)
            {
                Vector2 viewportPosition =
                    Camera.main.WorldToViewportPoint(_currentPart.PointerPosition);
                _pointerPos = new Vector2(viewportPosition.x * _windowCanvasRT.sizeDelta.x - _windowCanvasRT.sizeDelta.x * 0.5f,
                        viewportPosition.y * _windowCanvasRT.sizeDelta.y - _windowCanvasRT.sizeDelta.y * 0.5f);
            }
            else
            {
                _pointerPos = _currentPart.PointerPosition;
            }

            _pointerPos = new Vector2(_pointerPos.x + _currentPart.PointerOffset.x,
                                      _pointerPos.y + _currentPart.PointerOffset.y);
        }

        /// <summary>
        /// Places hole and arrow without animation and is only used for part 0; later parts move
        /// through MoveHoleAnim.
        /// </summary>
        private void UpdatePointerPos()
        {
            // if tutorial is on object
            if (_currentPart.ObjectInWorldSpace)
            {
                _tutorialHole.GetComponent<RectTransform>().anchoredPosition = _pointerPos;
                _tutorialArrow.GetComponent<RectTransform>().anchoredPosition = _pointerPos;
            }
            else // if tutorial should be on the position
            {
                // Screen-space parts use the position as a world position, with local z flattened
                // afterwards.
                _tutorialHole.transform.position = _pointerPos;
                _tutorialArrow.transform.position = _pointerPos;
                _tutorialHole.transform.localPosition = _tutorialHole.transform.localPosition.WithZ(0f);
                _tutorialArrow.transform.localPosition = _tutorialArrow.transform.localPosition.WithZ(0f);
            }
        }

        private void InitializeArrow()
        {
            // Re-applies this part's arrow distance from centre and direction.
            _tutorialArrow.Initialize(null, Vector3.one, _currentPart.ArrowOffsetFromCenter, _currentPart.ArrowDirection);
            _tutorialArrow.SetArrow();
        }

        /// <summary>
        /// With three setups, clicks move the index to 1, then 2, and the third click reaches 3,
        /// which equals Count and closes the window.
        /// </summary>
        protected virtual void GetNextPart()
        {
            CurrentIndex++;

            if (CurrentIndex == TutorialSetups.Count)
            {
                WindowRef.CloseWindow();
            }
            else
            {
                _currentPart = TutorialSetups[CurrentIndex];

                ComputePointerPos();
                WindowRef.MoveHoleAnim(_pointerPos, _currentPart.ObjectInWorldSpace);

                DisplayTutorialGuide();
            }
        }

        #endregion
    }
}
