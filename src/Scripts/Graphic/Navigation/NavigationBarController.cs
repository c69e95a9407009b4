using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data.Offers;
using static Assets.Scripts.Core.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Navigation
{
    /// <summary>
    /// The bottom navigation bar. The screen buttons change to their screen and the one of the
    /// current screen is highlighted; the special offer button shows only while the offer timer
    /// runs. The shop button carries its own OpenWindowButton, so the bar only hands it out.
    /// </summary>
    public class NavigationBarController : MonoBehaviour
    {
        public enum NavigationButtons
        {
            Play,
            Album,
            Stadium,
            Rewards,
            Championship,
            Shop,
            SpecialOffer
        }

        [Serializable]
        public class NavigationButton
        {
            public NavigationButtons ID;
            public Button Button;

            // Switched on while the button's screen is the current one; may be left empty.
            public ToggleDisplays Selection;
        }

        #region Public Fields

        public List<NavigationButton> Buttons = new List<NavigationButton>();

        #endregion

        #region Unity Methods

        private void Awake()
        {
            for (int i = 0; i < Buttons.Count; i++)
            {
                var id = Buttons[i].ID;
                if (Buttons[i].Button != null && id != NavigationButtons.Shop)
                {
                    Buttons[i].Button.onClick.AddListener(() => OnButtonClick(id));
                }
            }
        }

        #endregion

        #region Public Methods

        public GameObject GetNavigationButton(NavigationButtons button)
        {
            var navigationButton = Buttons.Find(b => b.ID == button);
            if (navigationButton != null && navigationButton.Button != null)
            {
                return navigationButton.Button.gameObject;
            }

            return null;
        }

        /// <summary>
        /// Highlights the button of the current screen and no other.
        /// </summary>
        public void UpdateSelection()
        {
            var currentScreen = ScreenUtils.ScreenIDToEnum(ScreenMgr.CurrentScreenID);
            for (int i = 0; i < Buttons.Count; i++)
            {
                if (Buttons[i].Selection != null)
                {
                    var screen = GetScreenID(Buttons[i].ID);
                    Buttons[i].Selection.SetState(screen != ScreenID.Undefined && screen == currentScreen);
                }
            }
        }

        /// <summary>
        /// Shows the special offer button while the offer timer runs and an offer is active.
        /// </summary>
        public void CheckSpecialOfferButtonState()
        {
            var button = GetNavigationButton(NavigationButtons.SpecialOffer);
            if (button != null)
            {
                var offerManager = Singleton<OfferManager>.Instance;
                button.SetActive(offerManager.RewardTimerRunning && offerManager.GetActualOffer() != null);
            }
        }

        #endregion

        #region Private Methods

        private void OnButtonClick(NavigationButtons button)
        {
            if (button == NavigationButtons.SpecialOffer)
            {
                // An expired offer only hides the button: opening the window with a pack would
                // start its timer again.
                CheckSpecialOfferButtonState();
                var offerManager = Singleton<OfferManager>.Instance;
                if (offerManager.RewardTimerRunning && offerManager.GetActualOffer() != null)
                {
                    WindowMgr.OpenWindow(WindowID.SpecialOfferWindow, null, offerManager.GetActualOffer());
                }
                return;
            }

            // Tapping the button of the screen already shown does nothing.
            var screenID = ScreenUtils.ToStringID(GetScreenID(button));
            if (screenID != ScreenMgr.CurrentScreenID)
            {
                ScreenMgr.ChangeScreen(screenID);
            }
        }

        private static ScreenID GetScreenID(NavigationButtons button)
        {
            switch (button)
            {
                case NavigationButtons.Play:
                    return ScreenID.Campaign;
                case NavigationButtons.Album:
                    return ScreenID.Album;
                case NavigationButtons.Stadium:
                    return ScreenID.Stadium;
                case NavigationButtons.Rewards:
                    return ScreenID.Rewards;
                case NavigationButtons.Championship:
                    return ScreenID.Championship;
                default:
                    return ScreenID.Undefined;
            }
        }

        #endregion
    }
}
