/*
 * Runs a chain of five tutorial steps across the town screen and its building popup, opening at
 * most one tutorial window per call. The owner passes itself in through InitializeTutorial.
 * CallTutorialList then picks the first step, in order 6 to 10, that is assigned, not yet played
 * and due for the current season and match. The parent is stored as an object and cast per step:
 * steps 6, 8 and 10 expect a StadiumController and steps 7 and 9 a BuildingPopupWindowController.
 * Calling with the other owner type while such a step is due throws InvalidCastException.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Utils;
using Assets.Scripts.Windows;
using Assets.Scripts.Windows.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.StadiumScreen
{
    public class TutorialStadiumController : MonoBehaviour
    {
        public GameObject HintBubblePrefab;
        public StadiumTutorialLocalization TutorialLocalization;
        public TutorialTask Tutorial6;
        public TutorialTask Tutorial7;
        public TutorialTask Tutorial8;
        public TutorialTask Tutorial9;
        public TutorialTask Tutorial10;
        private enum CurrentState
        {
            SelectBuildMode,
            SelectUpgrade
        }

        private CurrentState _currentState;

        private Button _buildModeButton;
        private Button _exitBuildModeButton;
        private Button _stadiumUpgradeButton;

        private GameObject ActiveArrow;

        private object _parentController;

        private void Start()
        {
        }

        public float BMButtonArrowOffset = 20;
        public float SUButtonArrowOffset = 40;

        private void OnDestroy()
        {
            Destroy(ActiveArrow);
        }

        /// <summary>
        /// Resets the state to SelectBuildMode, then evaluates the tutorial chain at once, so
        /// opening a tutorial window happens inside this call.
        /// </summary>
        public void InitializeTutorial(object parentController)
        {
            _parentController = parentController;
            _currentState = CurrentState.SelectBuildMode;
            CallTutorialList();
        }

        public void CallTutorialList()
        {
            // Step 6 marks itself played before opening its window, so a later call moves on to
            // the next step. Its interactive elements are the build button and the brickyard.
            if (Tutorial6 != null &&
                !GlobalData.HintsData.Tutorial6Played && 
                TutorialMainWindow.IsTimeToStart(Tutorial6.SeasonID, Tutorial6.MatchID))
            {
                GlobalData.HintsData.Tutorial6Played = true;
                List<GameObject> interactiveElementsList = new List<GameObject>();
                interactiveElementsList.Add((((StadiumController) _parentController).BuildModeButton).gameObject);
                interactiveElementsList.Add(((StadiumController)_parentController).BrickyardBuilding.gameObject);
                WindowManager.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial6,TutorialMainWindow.GetObjectTransforms(interactiveElementsList),
                    _parentController), ((StadiumController)_parentController).BrickyardBuilding.TutorialBtnUpdateCallback);

            } else if (Tutorial7 != null && !GlobalData.HintsData.Tutorial7Played
                  && TutorialMainWindow.IsTimeToStart(Tutorial7.SeasonID, Tutorial7.MatchID))
            {
                // Step 7 runs on the building popup and does not set its played flag here. It
                // stays eligible on later calls until its flag is set somewhere else.
                List<GameObject> interactiveElementsList = new List<GameObject>();
                interactiveElementsList.Add(((BuildingPopupWindowController)_parentController).UpgradeButton.gameObject);
                interactiveElementsList.Add(((BuildingPopupWindowController)_parentController).BackButton.gameObject);
                WindowManager.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial7, TutorialMainWindow.GetObjectTransforms(interactiveElementsList),
                    _parentController), ((BuildingPopupWindowController)_parentController).TutorialCloseWindowCallback);

            } else if (Tutorial8 != null && !GlobalData.HintsData.Tutorial8Played
                   && TutorialMainWindow.IsTimeToStart(Tutorial8.SeasonID, Tutorial8.MatchID))
            {

                ((StadiumController)_parentController).TutorialAutomaticClickBuildButton();
                // The TutorialAutomaticClickBuildButton call just above puts the stadium screen
                // into build mode and redraws every building before step 8 points at the
                // brickyard. The played flag is set only after that call.
                GlobalData.HintsData.Tutorial8Played = true;
                List<GameObject> interactiveElementsList = new List<GameObject>();
                interactiveElementsList.Add(((StadiumController)_parentController).BrickyardBuilding.gameObject);
                WindowManager.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial8, TutorialMainWindow.GetObjectTransforms(interactiveElementsList),
                    _parentController), ((StadiumController)_parentController).BrickyardBuilding.TutorialBtnUpgradeCallback);

            } else if (Tutorial9 != null && !GlobalData.HintsData.Tutorial9Played
                   && TutorialMainWindow.IsTimeToStart(Tutorial9.SeasonID, Tutorial9.MatchID))
            {
                List<GameObject> interactiveElementsList = new List<GameObject>();
                // Takes the second Button returned by GetComponentsInChildren, which searches
                // DoubleButtonGO itself and then its children. That object needs at least two
                // Buttons in that search, or the index throws. Step 9 does not set its played flag
                // here.
                interactiveElementsList.Add(((BuildingPopupWindowController)_parentController).DoubleButtonGO.GetComponentsInChildren<Button>()[1].gameObject);
                WindowManager.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial9, TutorialMainWindow.GetObjectTransforms(interactiveElementsList),
                    _parentController), ((BuildingPopupWindowController)_parentController).TutorialUpgradeWindowCallback);

            }  else if (Tutorial10 != null && !GlobalData.HintsData.Tutorial10Played
                    && TutorialMainWindow.IsTimeToStart(Tutorial10.SeasonID, Tutorial10.MatchID))
            {
                // Step 10 closes through the stadium's TutorialCloseWindowCallback, which
                // completes the brickyard tutorial and saves the hint data.
                GlobalData.HintsData.Tutorial10Played = true;
                List<GameObject> interactiveElementsList = new List<GameObject>();
                interactiveElementsList.Add(((StadiumController)_parentController).BrickyardBuilding.gameObject);
                WindowManager.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial10, TutorialMainWindow.GetObjectTransforms(interactiveElementsList),
                    _parentController), ((StadiumController)_parentController).TutorialCloseWindowCallback);

            }


        }
    }
}
