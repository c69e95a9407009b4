/*
 * Runs a cycle of daily rewards driven by a countdown TimerController. While the timer runs, the
 * reward is locked; when it expires, Claimable turns true and listeners get the change through
 * OnClaimStateChangeSignal. Claiming grants the reward at the saved index, advances and saves that
 * index with wraparound, and restarts the timer toward the next configured UTC reset hour. The
 * claim time is also passed to the notifications manager, and the claim is logged to analytics.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Data;
using Assets.Scripts.Timers;
using Assets.Scripts.Utils.Analytics;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Mobile
{
	public class DailyRewardsManager : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of the first countdown, used only when the timer is found not running
        /// on enable. Zero or less makes the reward claimable at once.
        /// </summary>
        public float InitialTimerDuration = 900;    // 15 minutes
        public TimerController DailyTimer;
        public int ResetHour;
        /// <summary>
        /// Rewards are handed out in array order, one per claim, starting again at index 0 after
        /// the last.
        /// </summary>
        public CurrencyAmount[] DailyRewards;
        
        private bool _claimable;
        private Signal<bool> _onClaimStateChangeSignal = new Signal<bool>();

        #region Properties
        public bool Claimable
        {
            get { return _claimable; }
            // Dispatches only on an actual change, so setting the same value twice does not notify
            // listeners again.
            private set
            {
                if (_claimable != value)
                {
                    _claimable = value;
                    _onClaimStateChangeSignal.Dispatch(_claimable);
                }
            }
        }

        public Signal<bool> OnClaimStateChangeSignal
        {
            get { return _onClaimStateChangeSignal; }
        }
        #endregion

        private void Start()
        {
            // Clamps a saved index that is out of range, for example after the array was
            // shortened, and persists the corrected value.
            if (GlobalData.ApplicationData.DailyRewardIndex >= DailyRewards.Length)
            {
                GlobalData.ApplicationData.DailyRewardIndex = 0;
                GlobalData.ApplicationDS.Save();
            }
        }

        private void OnEnable()
        {
            // Subscribes before reading State, then replays the current state through the handler,
            // so the claimable flag matches the timer even if no state change fires.
            DailyTimer.SignalOnTimerStateChange.AddListener(OnTimerStateChange);
            if (DailyTimer.State == TimerController.TimerState.NotRunning)
            {
                if (InitialTimerDuration > 0)
                {
                    RestartTimer(InitialTimerDuration);
                    Claimable = false;
                }
                else
                {
					Claimable = true;
                }
            }
            OnTimerStateChange(DailyTimer.State);
        }

        private void OnDisable()
        {
            DailyTimer.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);
        }

	    /// <summary>
	    /// Returns true only when a reward was granted. When doubleAmount is set, the same amount
	    /// is added twice: the first call passes false as its second argument. Coin rewards are
	    /// scaled by a multiplier above 1. For example, 50 coins with multiplier 3 grants 150, or
	    /// 300 when doubled.
	    /// </summary>
	    public bool ClaimReward(bool doubleAmount = false)
	    {
	        int rewardIndex = GlobalData.ApplicationData.DailyRewardIndex;
	        if (rewardIndex >= DailyRewards.Length)
	        {
	            rewardIndex = 0;
	        }
	        if (Claimable)
	        {
	            CurrencyAmount dailyRewardAmount = DailyRewards[rewardIndex];
	            if (dailyRewardAmount.ID == CurrencyID.Coins && GlobalData.ApplicationData.CoinsMultiplier > 1)
	            {
	                dailyRewardAmount = new CurrencyAmount(dailyRewardAmount.ID, dailyRewardAmount.Value * GlobalData.ApplicationData.CoinsMultiplier);
	            }
                if (doubleAmount)
                {
                    Currency.Instance.AddCurrency(dailyRewardAmount, false);
                }
                Currency.Instance.AddCurrency(dailyRewardAmount);
	            // Example with 7 rewards: index 6 advances to 7, which wraps to 0.
	            rewardIndex++;
	            if (rewardIndex >= DailyRewards.Length)
	            {
                    rewardIndex = 0;
	            }
                GlobalData.ApplicationData.DailyRewardIndex = rewardIndex;
                GlobalData.ApplicationDS.Save();

				// The next unlock is the configured reset hour, not InitialTimerDuration, which
				// applies only to a timer found idle on enable.
				RestartTimer();
                Singleton<MobileManager>.Instance.NotificationsManager.DailyRewardOpenedTicks = TimerManager.Instance.tm.GetCurrentTicks();

                Singleton<GAWrapper>.Instance.LogDailyRewardClaim(CurrencyUtils.IDToSaveID(dailyRewardAmount.ID), (int)dailyRewardAmount.Value, doubleAmount);

				return true;
	        }
	        // Not claimable: persists the index only if the local clamp changed it.
	        if (GlobalData.ApplicationData.DailyRewardIndex != rewardIndex)
	        {
	            GlobalData.ApplicationData.DailyRewardIndex = rewardIndex;
	            GlobalData.ApplicationDS.Save();
	        }

	        return false;
	    }

        private void OnTimerStateChange(TimerController.TimerState state)
        {
            switch (state)
            {
                case TimerController.TimerState.Undefined:
                case TimerController.TimerState.Running:
                    Claimable = false;
                    break;
                case TimerController.TimerState.NotRunning:
                    // An idle timer is restarted toward the next reset hour, not treated as
                    // expired.
                    RestartTimer();
                    break;
                case TimerController.TimerState.Expired:
                    Claimable = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("state");
            }
        }

        private void RestartTimer()
        {
            // The duration comes from TimerUtils, which computes the time until ResetHour UTC from
            // the timer's own current time.
            DailyTimer.StartTimer(TimerUtils.GetExpirationDurationForUtcHour(ResetHour, DailyTimer.GetCurrentDateTime()));
        }

        private void RestartTimer(float seconds)
        {
            DailyTimer.StartTimer(seconds);
        }
    }
}
