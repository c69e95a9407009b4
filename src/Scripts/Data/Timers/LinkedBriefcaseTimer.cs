/*
 * Shows one briefcase slot among several that share a single group TimerController. The slot's
 * UniqueID is stored as the timer's parameter when it starts the timer, and that tells the slots
 * which one owns a running or expired timer. Each currency change and timer state change re-runs
 * one layout method. That method picks which of the offer, open, skip and claim buttons, the timer
 * text and the animation are visible. The owning slot follows countdown ticks, and Claim disposes
 * the group timer so another slot can start it.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.Utils;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Data.Timers
{
    
    public class LinkedBriefcaseTimer : MonoBehaviour
    {

        [Header("References")]
        public Button SingleOfferButton;
        public Button OpenButton;
        public Button SkipButton;
        public Button ClaimButton;
        public Text TimerText;
        public CurrencyDisplay CurrencyDisplay;
		public ActiveAnimationController ActiveAnimationController;

		[Header("Briefcase Timer Setup")]
        public TimerController GroupTimer;
		public string UniqueID;   // each timer that uses the GroupTimer has to get this ID as a string to get synced
        /// <summary>
        /// Used both as the length of the group timer when this slot opens it and as the static
        /// time text shown while the slot waits to be opened.
        /// </summary>
        public float DuradtionInSeconds;
        public CurrencyID BriefcaseID;

        // Implemented Unity callbacks.
        private void OnEnable()
        {
            SingleOfferButton.onClick.AddListener(OnSingleOfferClicked);
            OpenButton.onClick.AddListener(OnOpenClicked);
            SkipButton.onClick.AddListener(OnSkipClicked);
            ClaimButton.onClick.AddListener(OnClaimClicked);

			// The per-second OnTimeUpdate handler is not added here; it is added only when the
			// Running state belongs to this slot.
			GroupTimer.SignalOnTimerStateChange.AddListener(OnTimerStateChange);
			Singleton<Currency>.Instance.SignalOnCurrencyChange.AddListener(OnCurrencyUpdate);
            // Besides refreshing the count, this also applies the group timer's current state, so
            // the layout is correct right after enabling.
            UpdateCurrency();
        }

        /// <summary>
        /// Every reference, including the Currency singleton, is null-checked so teardown goes on
        /// even if some objects are already gone. Removing OnTimeUpdate here covers the case of
        /// disabling while this slot's timer is still running.
        /// </summary>
        private void OnDisable()
        {
            if (GroupTimer != null)
            {
                GroupTimer.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);
                GroupTimer.SignalOnTimeChange.RemoveListener(OnTimeUpdate);
            }

            if (SingleOfferButton != null) { SingleOfferButton.onClick.RemoveListener(OnSingleOfferClicked); }
			if (OpenButton != null) { OpenButton.onClick.RemoveListener(OnOpenClicked); }
			if (SkipButton != null) { SkipButton.onClick.RemoveListener(OnSkipClicked); }
			if (ClaimButton != null) { ClaimButton.onClick.RemoveListener(OnClaimClicked); }
            if (Singleton<Currency>.Instance != null) { Singleton<Currency>.Instance.SignalOnCurrencyChange.RemoveListener(OnCurrencyUpdate); }
        }

        // Implemented callbacks.
        private void OnCurrencyUpdate(CurrencyID currencyID, long amount, long difference, Vector3 floatingUiPosition)
        {
            // The arguments are ignored, so a change to any currency, not only BriefcaseID,
            // refreshes this slot.
            UpdateCurrency();
        }

        // Private methods.
        private void UpdateCurrency()
        {
            long count = Singleton<Currency>.Instance.GetCurrency(BriefcaseID);
            if (CurrencyDisplay != null)
            {
                CurrencyDisplay.SetCurrency(BriefcaseID, count);
            }
            // The state is re-applied because the NotRunning layout depends on how many briefcases
            // are held.
            OnTimerStateChange(GroupTimer.State);
        }

		private void OnTimerStateChange(TimerController.TimerState newState)
		{
            switch (newState)
            {
				case TimerController.TimerState.Undefined:
                    SingleOfferButton.gameObject.SetActive(false);
                    TimerText.gameObject.SetActive(false);
                    OpenButton.gameObject.SetActive(false);
                    SkipButton.gameObject.SetActive(false);
                    ClaimButton.gameObject.SetActive(false);
					if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = false; }
					break;
				case TimerController.TimerState.NotRunning:
				    // With a count of 2, the open button, the animation and the full duration text
				    // are shown. With a count of 0, the single-offer button is shown instead so
				    // one can be bought.
				    if (Singleton<Currency>.Instance.GetCurrency(BriefcaseID) > 0)
				    {
                        SingleOfferButton.gameObject.SetActive(false);
                        OpenButton.gameObject.SetActive(true);
						if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = true; }
					    TimerText.gameObject.SetActive(true);
                        TimerText.text = DateTimeHelper.TimeToStringHighest2(DuradtionInSeconds);
				    }
				    else
				    {
                        SingleOfferButton.gameObject.SetActive(true);
                        OpenButton.gameObject.SetActive(false);
						if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = false; }
                        TimerText.gameObject.SetActive(false);
				    }
                    SkipButton.gameObject.SetActive(false);
                    ClaimButton.gameObject.SetActive(false);
					break;
				case TimerController.TimerState.Running:
					// A match means this slot started the shared timer; every other slot linked to
					// the same timer hides all of its controls until the timer is free again.
					if (UniqueID == GroupTimer.TimerParam)
					{
						TimerText.gameObject.SetActive(true);
						SingleOfferButton.gameObject.SetActive(false);
						OpenButton.gameObject.SetActive(false);
						SkipButton.gameObject.SetActive(true);
						ClaimButton.gameObject.SetActive(false);
						GroupTimer.SignalOnTimeChange.AddListener(OnTimeUpdate);
						// Rendering the remaining time immediately fills the text without waiting
						// for the first tick.
						OnTimeUpdate(GroupTimer.GetRemainingTimeInSeconds());
					}
					else
					{
						SingleOfferButton.gameObject.SetActive(false);
						TimerText.gameObject.SetActive(false);
						OpenButton.gameObject.SetActive(false);
						SkipButton.gameObject.SetActive(false);
						ClaimButton.gameObject.SetActive(false);
					}
					if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = false; }
					break;
				case TimerController.TimerState.Expired:
					if (UniqueID == GroupTimer.TimerParam)
					{
						SingleOfferButton.gameObject.SetActive(false);
						TimerText.gameObject.SetActive(false);
						OpenButton.gameObject.SetActive(false);
						SkipButton.gameObject.SetActive(false);
						ClaimButton.gameObject.SetActive(true);
						// The countdown text is hidden once expired, so per-tick updates are
						// dropped here.
						GroupTimer.SignalOnTimeChange.RemoveListener(OnTimeUpdate);
						if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = true; }
					}
					else
					{
						SingleOfferButton.gameObject.SetActive(false);
						TimerText.gameObject.SetActive(false);
						OpenButton.gameObject.SetActive(false);
						SkipButton.gameObject.SetActive(false);
						ClaimButton.gameObject.SetActive(false);
						if (ActiveAnimationController != null) { ActiveAnimationController.IsActive = false; }
					}
					break;
                default:
					throw new ArgumentOutOfRangeException("newState");
			}
		}

        private void OnTimeUpdate(double remainingTime)
        {
            TimerText.text = DateTimeHelper.TimeToStringHighest2(remainingTime);
        }

        private void OnSingleOfferClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            // Opens the offer window for exactly one unit of BriefcaseID, parented to the window
            // that contains this object.
            Singleton<WindowManager>.Instance.OpenWindow(WindowID.SingleOffer, WindowManager.GetParentWindowDetail(gameObject), new SingleOfferData(new CurrencyAmount(BriefcaseID, 1), false));
        }

        private void OnOpenClicked()
        {
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
			// Passing UniqueID as the timer parameter is what lets the Running and Expired
			// branches of every linked slot tell which slot owns the timer.
			GroupTimer.StartTimer(DuradtionInSeconds, UniqueID);
            // The hint flag is set and saved only on the first open; later opens skip the save.
            if (!GlobalData.HintsData.BriefcaseUnlocked)
            {
                GlobalData.HintsData.BriefcaseUnlocked = true;
                GlobalData.HintsDS.Save();
            }
        }

        private void OnSkipClicked()
        {
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
			// The speedup window receives the briefcase ID and the shared timer's ID, so it acts
			// on the group timer rather than on this slot alone.
			Singleton<WindowManager>.Instance.OpenWindow(WindowID.BriefcaseSpeedup, null, BriefcaseSpeedupSetup.GetNew(BriefcaseID, GroupTimer.TimerID, true));
        }

        private void OnClaimClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            Singleton<GAWrapper>.Instance.LogBriefcaseOpened(CurrencyUtils.IDToSaveID(BriefcaseID));
            // The shared timer is disposed before the claim window opens. Its state then no longer
            // reflects this slot's claimed run.
            GroupTimer.DisposeTimer();
            Singleton<WindowManager>.Instance.OpenWindow(WindowID.ClaimBriefcaseWindow, null, BriefcaseID);
        }
    }

}
