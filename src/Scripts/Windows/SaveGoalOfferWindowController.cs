/*
 * Offers, for a limited time, to save one or more goals. The player can pay PriceForOneSave times
 * the count or, for a single save only, watch a rewarded video. PrepareToOpenWindow reads the
 * count and resets the flags, and OnWindowOpened starts a countdown of SecondsTimeShown seconds.
 * The window closes with _saveGoalBought as its result. Expiry of the timer closes it unless a
 * video or shop visit is under way. In those cases the video result, or a later Buy or Close
 * click, closes it instead.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Extensions;
using DorlaVia.Adverts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows
{
	public class SaveGoalOfferWindowController : PuppetBaseWindowController
	{
		/// <summary>
		/// Placement id passed when showing the video and matched against the result, so only a
		/// completed video for this id counts as bought.
		/// </summary>
		public static string SaveGoalVideoID = "SaveGoalVideo";

		/// <summary>
		/// Names logged through ToString when the player acts.
		/// </summary>
		private enum PlayerAction
		{
			Video,
			Diamonds,
			Close
		}

		[Header("Setup")]
		public int SecondsTimeShown = 10;

		[Header("References")]
		public Button VideoButton;
		public Button BuyButton;
		public Button CloseButton;

		public Text RemainingTimeText;				//Countdown to waiting for a goal.
		public Core.Dough.View.CurrencyDisplay ButtonBuyPrice;
		public TimerController SaveGoalTimer;
		public CurrencyAmount PriceForOneSave;

		private int _numOfSavesShown;
		private CurrencyAmount _actualPrice;
		private bool _saveGoalBought;
		private bool _videoAdWatching;
		private bool _shopping;
		private bool _windowOpened;

		//UNITY--------------------------------------------------------------
		private void OnEnable()
		{
			// Cleared here and set in OnWindowOpened, so a timer expiry before the window has
			// opened does not close it.
			_windowOpened = false;

			BuyButton.onClick.AddListener(OnBuyClicked);
			CloseButton.onClick.AddListener(OnCloseClicked);

			SaveGoalTimer.SignalOnTimerStateChange.AddListener(UpdateTimerState);
			SaveGoalTimer.SignalOnTimeChange.AddListener(UpdateTime);

			VideoButton.onClick.AddListener(OnVideoClicked);
			AAdsManager.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
		}

		//UNITY--------------------------------------------------------------
		private void OnDisable()
		{
			BuyButton.onClick.RemoveListener(OnBuyClicked);
			CloseButton.onClick.RemoveListener(OnCloseClicked);

			SaveGoalTimer.SignalOnTimerStateChange.RemoveListener(UpdateTimerState);
			SaveGoalTimer.SignalOnTimeChange.RemoveListener(UpdateTime);

			VideoButton.onClick.RemoveListener(OnVideoClicked);
			AAdsManager.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
		}

		//INTERFACE--------------------------------------------------------------
		protected internal override void OnWindowOpened()
		{
			base.OnWindowOpened();

			_windowOpened = true;
			SaveGoalTimer.StartTimer(SecondsTimeShown);
		}

		//INTERFACE--------------------------------------------------------------
		protected internal override void PrepareToOpenWindow(object context)
		{
			_saveGoalBought = false;
			_videoAdWatching = false;
			_shopping = false;

			// The context must be a boxed int holding the number of saves.
			_numOfSavesShown = (int)context;

			// Example: a price of 10 diamonds for one save and 3 saves gives 30 diamonds.
			_actualPrice = new CurrencyAmount(PriceForOneSave.ID, PriceForOneSave.Value * _numOfSavesShown);
			ButtonBuyPrice.SetCurrency(_actualPrice);

			// The video only stands in for a single save, so it is hidden for two or more.
			if(_numOfSavesShown > 1)
			{
				if(VideoButton != null)
					VideoButton.gameObject.SetActive(false);
			}
			else
			{
				if(VideoButton != null)
					VideoButton.gameObject.SetActive(true);
			}
		}

		//LOCAL--------------------------------------------------------------
		private void OnBuyClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);

			if(_actualPrice.Value > Currency.Instance.GetCurrency(_actualPrice.ID))
			{
				//Show the shoppe for that currency
				NewShopWindowController.Tab tab = (_actualPrice.ID == CurrencyID.Diamonds) ? NewShopWindowController.Tab.Diamonds : NewShopWindowController.Tab.Coins;
				GAWrapper.Instance.LogShopScreenShow(tab.ToString(), GetOpenedWindowDetail().WindowId.ToString());
				WindowExt.ShowShop(this.GetOpenedWindowDetail(), tab);

				// The shopping flag is set before the timer expires, so the expiry does not close
				// the window while the shop is open.
				_shopping = true;
				SaveGoalTimer.ExpireTimer();
			}
			else
			{
				Currency.Instance.SpendCurrency(_actualPrice);
				Currency.Instance.Save();

				// The price is logged with a "D" suffix, e.g. "30D".
				GAWrapper.Instance.LogCancelGoal(PlayerAction.Diamonds.ToString(), _actualPrice.Value + "D");
				_saveGoalBought = true;

				// After a shop visit the timer has already expired, so the window closes directly;
				// otherwise expiring the timer closes it through UpdateTimerState.
				if(_shopping)
				{
					CloseWindow(_saveGoalBought);
				}
				else
				{
					SaveGoalTimer.ExpireTimer();
				}
			}
		}

		//LOCAL--------------------------------------------------------------
		private void OnCloseClicked()
		{
			GAWrapper.Instance.LogCancelGoal(PlayerAction.Close.ToString(), "n/a");

			// The window closes through timer expiry in UpdateTimerState, reporting not bought;
			// after a shop visit the timer has already expired, so it is closed directly.
			_saveGoalBought = false;
			if(_shopping)
			{
				CloseWindow(_saveGoalBought);
			}
			else
			{
				SaveGoalTimer.ExpireTimer();
			}
		}

		//CALLBACK--------------------------------------------------------------
		private void UpdateTime(double remainingTime)
		{
			RemainingTimeText.text = DateTimeHelper.TimeToStringHighest2(remainingTime);
		}

		//CALLBACK--------------------------------------------------------------
		private void UpdateTimerState(TimerController.TimerState newState)
		{
			if(newState == TimerController.TimerState.Expired &&
				_windowOpened &&
				!_videoAdWatching &&
				!_shopping)
			{
				// The expired timer is removed before closing.
				SaveGoalTimer.RemoveExpiredTimer();

				CloseWindow(_saveGoalBought);
			}
		}

		//LOCAL--------------------------------------------------------------
		private void OnVideoClicked()
		{

			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);

			// If no video is ready, the click only plays the sound.
			if(AAdsManager.Instance.IsRewardedVideoReady)
			{
				// The watching flag is set before the timer expires, so the expiry does not close
				// the window under the ad.
				_videoAdWatching = true;
				SaveGoalTimer.ExpireTimer();
				AAdsManager.Instance.ShowRewardedVideoIfReady(SaveGoalVideoID);
			}
		}

		//LOCAL--------------------------------------------------------------
		private void OnVideoCompleted(string locationID, bool completed)
		{
			// Any rewarded video result closes the window; it counts as bought only for this
			// window's placement id when completed.
			_videoAdWatching = false;

			if(locationID == SaveGoalVideoID && completed)
			{
				_saveGoalBought = true;
				GAWrapper.Instance.LogCancelGoal(PlayerAction.Video.ToString(), "1V");
			}
			else
			{
				_saveGoalBought = false;
			}

			CloseWindow(_saveGoalBought);
		}

	}

}
