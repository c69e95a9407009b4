/*
 * Runs a repeating free currency offer on the inherited timer under the fixed ID coinsFreeOfferID.
 * While the timer runs, a timer button is shown; when it has expired or never started, a reward
 * button opens the free offer window with the reward amount. ResetTimer is not called inside this
 * class; it plays the feedback, logs the amount and restarts the countdown. The reward amount is
 * recomputed from the coin multiplier on enable and whenever a multiplier purchase is signalled.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Mobile;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Timers
{
    public class FreeOfferTimerController : TimerController
    {
        [Header("Reward Settings")]
        public static string FreeOfferTimerID = "coinsFreeOfferID";
        public CurrencyAmount Reward;
        public int HoursDuration;

        [Header("Public properties")]
        [Space(5)]
        public Button GetRewardButton;
        public Button TimerButton;
        public Text RemainingTimeText;
        public CurrencyDisplay CurrencyText;
        public OneShotAnimInstantiator OneShotAnim;

        private static Signal _onFreeOfferObtained;
        public static Signal OnFreeOfferObtained
        {
            get
            {
                if (_onFreeOfferObtained == null)
                {
                    _onFreeOfferObtained = new Signal();
                }
                return _onFreeOfferObtained;
            }
        }

        private CurrencyAmount _currencyAmount;

        protected override void OnEnable()
        {
            base.OnEnable();
            RegisterListeners();
            SetCurrencyAmount();
            // The ID is set before the existence check so that StartTimer below runs under this
            // ID.
            SetTimerID(FreeOfferTimerID);

            // Only start a timer if there's no one already running
            if (!Singleton<TimerManager>.Instance.tm.IsTimerDefined(FreeOfferTimerID))
            {
                // A timer already defined in the TimerManager keeps its remaining time across
                // enables. Example: HoursDuration 4 starts a 14400 second countdown only when none
                // is defined.
                StartTimer(HoursDuration * 3600);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UnregisterListeners();
        }

        protected override void OnStateChange(TimerState newState)
        {
            switch (newState)
            {
                case TimerState.Undefined:
                case TimerState.NotRunning:
                case TimerState.Expired:
                {
                    GetRewardButton.gameObject.SetActive(true);
                    TimerButton.gameObject.SetActive(false);
                    break;
                }
                case TimerState.Running:
                {
                    // The obtained signal fires whenever the Running state is applied here, not
                    // only right after a reward.
                    OnFreeOfferObtained.Dispatch();
                    GetRewardButton.gameObject.SetActive(false);
                    TimerButton.gameObject.SetActive(true);
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException("newState");
            }
        }

        private void RegisterListeners()
        {
            if (GetRewardButton != null)
            {
                GetRewardButton.onClick.AddListener(OnGetRewardClicked);
            }
            CoinMultiplierPurchaser.CoinMultiplierBought.AddListener(SetCurrencyAmount);
        }

        private void UnregisterListeners()
        {
            if (GetRewardButton != null)
            {
                GetRewardButton.onClick.RemoveListener(OnGetRewardClicked);
            }
            CoinMultiplierPurchaser.CoinMultiplierBought.RemoveListener(SetCurrencyAmount);
        }

        private void OnGetRewardClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            // Clicking does not restart the timer; the window receives the multiplied amount from
            // SetCurrencyAmount.
            Singleton<WindowManager>.Instance.OpenWindow(WindowID.FreeOfferWindow,
                WindowManager.GetParentWindowDetail(gameObject),
                _currencyAmount);
        }

        private void SetCurrencyAmount()
        {
            // Example: a reward of 50 with multiplier 3 gives 150, and a multiplier of 1 or less
            // leaves 50.
            _currencyAmount = new CurrencyAmount(Reward.ID, // multiplies the reward if multiplier is > 1
                GlobalData.ApplicationData.CoinsMultiplier > 1
                    ? Reward.Value * GlobalData.ApplicationData.CoinsMultiplier
                    : Reward.Value);

            CurrencyText.SetCurrency(_currencyAmount);
        }

        public override void UpdateTime()
        {
            RemainingTimeText.text = Singleton<TimerManager>.Instance.tm.GetTimerExpirationDurationFormat(CurrentTimerInfo);
        }

        public void ResetTimer()
        {
            SoundManager.PlaySFX(SoundModel.Instance.Coins);
            if (OneShotAnim != null)
            {
                OneShotAnim.CreateOneShotAnim();
            }
            // The amount is logged truncated to an int.
            Singleton<GAWrapper>.Instance.LogFreeCoins(((int)_currencyAmount.Value));
            // The ID is applied again before restarting so the new countdown runs under the free
            // offer ID.
            SetTimerID(FreeOfferTimerID);
            StartTimer(HoursDuration * 3600);
        }
    }
}
