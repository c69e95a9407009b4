/*
 * Shows an in-game settings window whose Surrender, Language and Controls buttons each open
 * another window through the shared WindowManager, passing this window's detail as the parent.
 * Button listeners are attached on enable and removed on disable. Before opening,
 * PrepareToOpenWindow reads a bool context, and when it is true it swaps the surrender label and
 * confirmation text to tutorial-skip terms. A confirmed surrender closes this window with the
 * "surrender" result.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Utils.I2Utils;
using Assets.Scripts.Windows.Extensions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows
{
    public class SettingsIngameWindowController : PuppetBaseWindowController
    {
        [Header("Surrender")]
        public Button SurrenderButton;
        public ConfirmationWndSetup SurrenderConfirmationWndSetup;

        [Header("Language")]
        public Button LanguageButton;

        [Header("Controls")]
        public Button ControlsButton;

        [Header("Tutorial terms")]
        public I2TermSelector SkipTutorialBtnTerm;
        public I2TermSelector SkipTutorialTxtTerm;

        /// <summary>
        /// Set from the open context and read only in PrepareToOpenWindow.
        /// </summary>
        private bool _isTutorial;

        /// <summary>
        /// Adding here and removing in OnDisable keeps exactly one listener per button across
        /// enable cycles, so a click never fires a handler twice.
        /// </summary>
        private void OnEnable()
        {
            if (SurrenderButton != null)
            {
                SurrenderButton.onClick.AddListener(OnSurrenderClick);
            }

            if (LanguageButton != null)
            {
                LanguageButton.onClick.AddListener(OnLanguageClick);
            }

            if (ControlsButton != null)
            {
                ControlsButton.onClick.AddListener(OnControlsClick);
            }
        }

        private void OnDisable()
        {
            if (SurrenderButton != null)
            {
                SurrenderButton.onClick.RemoveListener(OnSurrenderClick);
            }

            if (LanguageButton != null)
            {
                LanguageButton.onClick.RemoveListener(OnLanguageClick);
            }

            if (ControlsButton != null)
            {
                ControlsButton.onClick.RemoveListener(OnControlsClick);
            }
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            // The context must be a boxed bool: null or any other type throws on this cast.
            _isTutorial = (bool) context;
            if (_isTutorial)
            {
                if (SurrenderButton != null)
                {
                    // Expects a Localize component under the button, otherwise setting Term
                    // throws.
                    SurrenderButton.GetComponentInChildren<Localize>().Term = SkipTutorialBtnTerm.Term;
                }
                
                if (SurrenderConfirmationWndSetup != null)
                {
                    // Edits the setup object that OnSurrenderClick later hands to the confirmation
                    // window, so the skip text shows there.
                    SurrenderConfirmationWndSetup.MainTextTerm.Term = SkipTutorialTxtTerm.Term;
                }
            }
        }

        #region IB Callbacks

        private void OnSurrenderClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // The confirmation window passes its answer back through OnSurrenderResult.
            Singleton<WindowManager>.Instance.OpenWindow(WindowID.ConfirmationWindow, GetOpenedWindowDetail(), SurrenderConfirmationWndSetup, OnSurrenderResult);
        }

        private void OnLanguageClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            Singleton<WindowManager>.Instance.OpenWindow(WindowID.LanguageWindow, GetOpenedWindowDetail());
        }

        private void OnControlsClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            Singleton<WindowManager>.Instance.OpenWindow(WindowID.ControlsWindow, GetOpenedWindowDetail());
        }

        #endregion

        #region Results of windows

        private void OnSurrenderResult(WindowDetail windowDetail, object result)
        {
            // A false result (the user declined) leaves this window open and does nothing.
            if ((bool)result)
            {
                // Notify the listeners that we have surrendered (used to quit out of tutorial)
                CloseWindow("surrender");
            }
        }

        #endregion
    }
}
