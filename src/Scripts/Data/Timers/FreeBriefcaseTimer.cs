/*
 * Drives a free-briefcase countdown on top of TimerController. Each timer state sets which of the
 * open button, timer text and animation are shown. A NotRunning state starts a new countdown at
 * once, so the timer cycles on its own. Once it expires, the open button appears. Pressing it
 * restarts the countdown, grants one briefcase and opens the claim window.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.Utils;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Utils.Analytics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Data.Timers
{

    public class FreeBriefcaseTimer : TimerController
    {
        
        [Header("References")]
        public Button OpenButton;
        public Text TimerText;
		public ActiveAnimationController ActiveAnimationController;

		[Header("Briefcase Setup")]
		public float DurationInSeconds;
		public CurrencyID BriefcaseID;
        /// <summary>
        /// Label sent to analytics when the briefcase is opened; it does not affect the currency
        /// granted.
        /// </summary>
        public string BriefcaseName = "BrfCsFree";

        /// <summary>
        /// Calling OnStateChange with the current State makes the UI match the timer as soon as the
        /// object is enabled. It does not wait for the next state change.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            OpenButton.onClick.AddListener(OnOpenClicked);
            OnStateChange(State);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Pairs with the AddListener in OnEnable so repeated enable/disable cycles leave one
            // click handler, not several.
            OpenButton.onClick.RemoveListener(OnOpenClicked);
        }

        public override void UpdateTime()
        {
			TimerText.text = Singleton<TimerManager>.Instance.tm.GetTimerExpirationTimeFormat(CurrentTimerInfo);
        }

        /// <summary>
        /// Each reference is null-checked, so the layout still applies when a button, the text or
        /// the animation controller is left unassigned.
        /// </summary>
        protected override void OnStateChange(TimerState newState)
        {
            switch (newState)
            {
                case TimerState.Undefined:
                    if (OpenButton != null) { OpenButton.gameObject.SetActive(false); }
                    if (TimerText != null) { TimerText.gameObject.SetActive(false); }
					if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = false; }
					break;
                case TimerState.NotRunning:
                    if (OpenButton != null) { OpenButton.gameObject.SetActive(false); }
                    if (TimerText != null) { TimerText.gameObject.SetActive(false); }
                    if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = false; }
                    // Starting the timer here means a NotRunning state never waits for input; a
                    // new countdown of DurationInSeconds begins immediately.
                    StartTimer(DurationInSeconds);
                    break;
                case TimerState.Running:
                    if (OpenButton != null) { OpenButton.gameObject.SetActive(false); }
                    if (TimerText != null) {  TimerText.gameObject.SetActive(true); }
					if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = false; }
                    break;
                case TimerState.Expired:
                    if (OpenButton != null) { OpenButton.gameObject.SetActive(true); }
                    if (TimerText != null) { TimerText.gameObject.SetActive(false); }
                    if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = true; }
					break;
                default:
                    // Any state outside the four handled values is rejected rather than leaving
                    // the UI in a mixed layout.
                    throw new ArgumentOutOfRangeException("newState");
            }
        }

        private void OnOpenClicked()
        {
            // The countdown restarts first, then exactly one unit of BriefcaseID is added. The
            // opening is logged under BriefcaseName, and the claim window opens with BriefcaseID
            // as its argument.
            StartTimer(DurationInSeconds);
        	Singleton<Currency>.Instance.AddCurrency(BriefcaseID, 1);
            Singleton<GAWrapper>.Instance.LogBriefcaseOpened(BriefcaseName);
            Singleton<WindowManager>.Instance.OpenWindow(WindowID.ClaimBriefcaseWindow, null, BriefcaseID);
        }
    }

}
