/*
 * Window that lets the player shorten a chest slot's timer, either by paying diamonds or by
 * watching a rewarded video. PrepareToOpenWindow takes a ChestSlotSpeedupSetup as context and
 * binds the shared TimerController to that setup's timer ID. OnEnable and OnDisable attach and
 * detach the button, timer and ad listeners as a pair. While the window is open, each timer tick
 * updates the countdown text and the diamond price. When the timer expires, the window closes
 * unless it is still animating open or an ad is playing. The buy and video paths detach the
 * timer-state listener before changing the timer, so that they close the window themselves.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Extensions;
using DorlaVia.Adverts;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Assets.Scripts.Windows 
{
	public class BriefcaseSpeedupWindowController : PuppetBaseWindowController
	{
		private const string BriefcaseVideoID = "briefcase";

		[Space(10)]
		public Text TimerText;

		public TimerController TimerController;
		public Button BuyButton;
		public Button VideoButton;
		public Text SkipText;
		public Button CloseButton;
		public Image ChestIconDisplay;

		public CurrencyDisplay SkipPrice;
		
		public int ButtonPriceRefreshRate = 60;

		/// <summary>
		/// Context passed to PrepareToOpenWindow; every later handler reads its slot index and skip
		/// time.
		/// </summary>
		private ChestSlotSpeedupSetup _setup;
		/// <summary>
		/// True from PrepareToOpenWindow until OnWindowOpened, so an expiry during the opening
		/// animation does not close the window.
		/// </summary>
		private bool _windowAnimating;
		private double _lastRemainingTime;
		private bool _showingVideo;

		private void OnEnable()
		{
			BuyButton.onClick.AddListener(OnBuyClicked);
			CloseButton.onClick.AddListener(OnCloseClicked);

			TimerController.SignalOnTimeChange.AddListener(OnTimeChange);
			TimerController.SignalOnTimerStateChange.AddListener(OnTimerStateChange);
			
			VideoButton.onClick.AddListener(OnVideoClicked);
			Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
		}


		private void OnDisable()
		{
			BuyButton.onClick.RemoveListener(OnBuyClicked);
			CloseButton.onClick.RemoveListener(OnCloseClicked);

			TimerController.SignalOnTimeChange.RemoveListener(OnTimeChange);
			TimerController.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);
			
			VideoButton.onClick.RemoveListener(OnVideoClicked);
			Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
		}

		/// <summary>
		/// Throws InvalidCastException if the context is not a ChestSlotSpeedupSetup.
		/// </summary>
		protected internal override void PrepareToOpenWindow(object context)
		{
			_windowAnimating = true;
			_showingVideo = false;

			_setup = (ChestSlotSpeedupSetup) context;
			TimerController.TimerID = _setup.TimerID;

			var truhla = GlobalData.TruhlyData.GetTruhla(_setup.SlotIndex);

			if (ChestIconDisplay != null)
			{
				ChestIconDisplay.sprite = SoccerCurrency.SoccerInstance.GetChest(truhla.ChestID, truhla.ChestSecondaryID).ChestClosedIcon;
			}

			// The skip label is shown only when at least SkipTime seconds remain. For example,
			// with 10800 and 3600 seconds left, the label is hidden.
			if (TimerController.GetRemainingTimeInSeconds() < _setup.SkipTime)
			{
				SkipText.gameObject.SetActive(false);
			}
			else
			{
				SkipText.text = "-" + DateTimeHelper.TimeToStringHighest2(_setup.SkipTime);
				SkipText.gameObject.SetActive(true);				
			}			
		}

		protected internal override void OnWindowOpened()
		{
			base.OnWindowOpened();

			_windowAnimating = false;

			// Re-checks the timer state here, because an expiry that happened while
			// _windowAnimating was set was ignored.
			OnTimerStateChange(TimerController.State);
		}

		private void OnTimeChange(double time)
		{
		    TimerText.text = DateTimeHelper.TimeToStringHighest2(time);

			UpdateSkipPrice(time);
		}

		private void UpdateSkipPrice(double remainingTime)
		{
			// The price is set again when the remaining time is above _lastRemainingTime, or has
			// dropped by at least ButtonPriceRefreshRate seconds from it.
			var delta = _lastRemainingTime - remainingTime;
			if (delta < 0 || delta >= ButtonPriceRefreshRate)
			{
				SkipPrice.SetCurrency(CurrencyID.Diamonds, GetPrice(remainingTime));
			}
		}

		private void OnTimerStateChange(TimerController.TimerState state)
		{
			switch (state)
			{
				case TimerController.TimerState.Undefined:
					break;
				case TimerController.TimerState.NotRunning:
					break;
				case TimerController.TimerState.Running:
					break;
				case TimerController.TimerState.Expired:
					// Not manipulating UI (closing window) when showing video ad
					if (!_showingVideo && !_windowAnimating)
					{
						CloseWindow();
					}
					break;
				default:
					throw new ArgumentOutOfRangeException("state");
			}
		}

		/// <summary>
		/// If the player cannot afford the price, the diamond shop tab opens instead. Otherwise the
		/// diamonds are spent and saved, and the window closes with a result for the slot.
		/// </summary>
		private void OnBuyClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

			var truhla = GlobalData.TruhlyData.GetTruhla(_setup.SlotIndex);
			var remainingTime = TimerController.GetRemainingTimeInSeconds();
			var price = GetPrice(remainingTime);

			if (price > Currency.Instance.GetCurrency(CurrencyID.Diamonds))
			{
				Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Diamonds.ToString(),
					GetOpenedWindowDetail().WindowId.ToString());
				WindowExt.ShowShop(GetOpenedWindowDetail(), NewShopWindowController.Tab.Diamonds);
			}
			else
			{			    
				Singleton<GAWrapper>.Instance.LogChestSpeedUp(truhla.ChestID.ToString(), GAWrapper.SkipPayment.Diamonds, price);
				Currency.Instance.SpendCurrency(CurrencyID.Diamonds, price);
				Currency.Instance.Save();

				// Detached first, so that ExpireTimer does not trigger the plain CloseWindow in
				// OnTimerStateChange before the close with a result.
				TimerController.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);

				TimerController.ExpireTimer();
				_lastRemainingTime = 0;

				CloseWindow(new ChestSlotSpeedupResult(_setup.SlotIndex));
			}
		}

		private void OnVideoClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

			// Set only when an ad is shown; while it is set, an expiring timer does not close the
			// window.
            if (Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
			{
				_showingVideo = true;
				Singleton<AAdsManager>.Instance.ShowRewardedVideoIfReady(BriefcaseVideoID);
			}
		}
		
		/// <summary>
		/// A result for any other location ID is ignored.
		/// </summary>
		private void OnVideoCompleted(string locationID, bool completed)
		{
			if (locationID == BriefcaseVideoID && !completed)
			{
				_showingVideo = false;
				// Clears the flag and re-checks the state, so a timer that expired while the ad
				// played now closes the window.
				OnTimerStateChange(TimerController.State);
			}
			if (locationID == BriefcaseVideoID && completed)
			{
				var truhla = GlobalData.TruhlyData.GetTruhla(_setup.SlotIndex);
				Singleton<GAWrapper>.Instance.LogChestSpeedUp(truhla.ChestID.ToString(), GAWrapper.SkipPayment.VideoAd, 1);
				Singleton<GAWrapper>.Instance.LogVideoAdWatched(GetActionContext());

				TimerController.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);

                // Takes SkipTime seconds off the timer, and expires it only if nothing is left.
                // For example, 2000 seconds remaining minus 10800 gives zero or less, so the timer
                // expires.
                TimerController.RemoveTime(_setup.SkipTime);
			    if (TimerController.GetRemainingTimeInSeconds() <= 0)
			    {
				    TimerController.ExpireTimer();
			    }
                CloseWindow();
			}
		}
		
		/// <summary>
		/// Chest IDs other than the four listed map to Undefined.
		/// </summary>
		private GAWrapper.ActionContext GetActionContext()
		{
			var truhla = GlobalData.TruhlyData.GetTruhla(_setup.SlotIndex);
			switch (truhla.ChestID)
			{
				case ChestID.Wooden:
					return GAWrapper.ActionContext.ChestWoodenSpeedUp;
				case ChestID.Silver:
					return GAWrapper.ActionContext.ChestSilverSpeedUp;
				case ChestID.Gold:
					return GAWrapper.ActionContext.ChestGoldSpeedUp;
				case ChestID.Diamond:
					return GAWrapper.ActionContext.ChestDiamondSpeedUp;
			}
			return GAWrapper.ActionContext.Undefined;
		}

		/// <summary>
		/// One diamond per started ten minutes. For example, 1500 s divided by 600 is 2.5, which
		/// rounds up to 3, while 0 s costs 0.
		/// </summary>
		private int GetPrice(double remainingTime)
		{
		    return (int)Mathf.Ceil((float) remainingTime / (10 * 60));
		}

		private void OnCloseClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

			CloseWindow();
		}

		protected internal override void OnWindowClosed()
		{
			base.OnWindowClosed();

			// Unbinds the timer so the controller no longer follows this slot after closing.
			TimerController.TimerID = null;
		}
	}

	[Serializable]
	public class ChestSlotSpeedupSetup
	{
		public int SlotIndex;
		public string TimerID;
		public bool VideoEnabled = true;
	    /// <summary>
	    /// Seconds removed by one watched video; compared against GetRemainingTimeInSeconds, so
	    /// 10800 is three hours.
	    /// </summary>
	    public int SkipTime = 10800;

		public ChestSlotSpeedupSetup(int slotIndex, string timerID, bool videoEnabled)
		{
			SlotIndex = slotIndex;
			TimerID = timerID;
			VideoEnabled = videoEnabled;
		}

		public static ChestSlotSpeedupSetup GetNew(int slotIndex, string timerID, bool videoEnabled)
		{
			return new ChestSlotSpeedupSetup(slotIndex, timerID, videoEnabled);
		}
	}
}
