/*
 * Drives the panel for one building's upgrade timer. The buy button pays coins and the required
 * currencies and starts a timer, after which the skip group lets the player finish the timer with
 * diamonds or shorten it with a rewarded video. OnEnable and OnDisable pair every button,
 * time-change and ad subscription, so handlers only run while the object is active.
 * UpdateSkipPrice is fed by the base timer's time signal; it refreshes the diamond price and
 * stores the video skip amount in _videoSkipTime, which OnVideoCompleted later removes from the
 * timer. When any TutorialMainWindow exists in the scene, buying and skipping cost nothing.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.Upgrades;
using Assets.Scripts.Objects.Buldings;
using Assets.Scripts.Timers;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows;
using Assets.Scripts.Windows.Tutorial;
using DorlaVia.Adverts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.StadiumScreen
{
	public class BuildingTimerController : TimerController
	{
		/// <summary>
		/// Minimum drop in remaining time between two refreshes of the skip prices, in the units of
		/// the time signal's value; with 5 and a last refresh at 120, the next refresh comes once
		/// the remaining time is 115 or less.
		/// </summary>
		public int ButtonPriceRefreshRate = 5;

		/// <summary>
		/// Data object of the building which has the running timer.
		/// </summary>
		public BuildingPopupData BuildingData { get; set; }
		/// <summary>
		/// Is showing or not the video for skipping the upgrade
		/// </summary>
		public bool ShowingVideo { get; set; }

		[Header("Buy/UpgradeButton")]
		public GameObject BuyUpgradeGameObject;
		public UpgradeRequirementsDisplay UpgradeRequirementsDisplay;
		public Button BuyUpgradeButton;
		public CurrencyDisplay BuyUpgradePrice;
		public Text BuyUpgradeTime;

		[Header("SkipButton")]
		public GameObject SkipGameObject;
		public Button SkipButton;
		public Button SkipVideoButton;
		public Text SkipVideoTimeText;
		public Text UpgradingTimeText;
		public CurrencyDisplay SkipPrice;

		[Header("Upgrade animation")]
		public GameObject UpgradeAnimation;

		/// <summary>
		/// Remaining time at the last price refresh. It starts at 0, so the first positive value
		/// gives a negative difference and forces a refresh.
		/// </summary>
		private double _lastRemainingTime;
		/// <summary>
		/// Time a completed rewarded video removes. It is computed at each refresh and clamped to
		/// the remaining time when the video ends.
		/// </summary>
		private double _videoSkipTime;

		private const string SkipUpgradeVideoID = "SkipBuildingUpgrade";

		protected override void OnEnable()
		{
			base.OnEnable();
			RegisterListeners();

			SkipVideoButton.onClick.AddListener(OnVideoClicked);

			if (AAdsManager.Instance != null)
			{
				AAdsManager.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			if (UpgradeAnimation != null)
			{
				UpgradeAnimation.SetActive(false);
			}

			UnregisterListeners();

			SkipVideoButton.onClick.RemoveListener(OnVideoClicked);

			if (AAdsManager.Instance != null)
			{
				AAdsManager.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
			}
		}

		public void TutorialBuildClick()
		{
			OnBuyUpgradeClicked();

			// The tutorial step is marked as played and saved whether or not the purchase went
			// through.
			GlobalData.HintsData.Tutorial7Played = true;
			GlobalData.HintsData.Save();
		}

		public void TutorialUpgradeBuyClicked()
		{
			OnSkipClicked();
		}

		private void RegisterListeners()
		{
			if (BuyUpgradeButton != null)
			{
				BuyUpgradeButton.onClick.AddListener(OnBuyUpgradeClicked);
			}
			if (SkipButton != null)
			{
				SkipButton.onClick.AddListener(OnSkipClicked);
			}
			SignalOnTimeChange.AddListener(UpdateSkipPrice);
		}

		private void UnregisterListeners()
		{
			if (BuyUpgradeButton != null)
			{
				BuyUpgradeButton.onClick.RemoveListener(OnBuyUpgradeClicked);
			}
			if (SkipButton != null)
			{
				SkipButton.onClick.RemoveListener(OnSkipClicked);
			}
			SignalOnTimeChange.RemoveListener(UpdateSkipPrice);
		}

		public override void UpdateTime()
		{
			// Shows the time left until the current timer expires, as formatted by the timer
			// manager.
			UpgradingTimeText.text = TimerManager.Instance.tm.GetTimerExpirationDurationFormat(CurrentTimerInfo);
		}

		private void UpdateSkipPrice(double remainingTime)
		{
			double diff = _lastRemainingTime - remainingTime;
			// A negative difference means time went up, as with a new timer or the reset to 0
			// after a skip, and this also forces a refresh.
			if (diff < 0 || diff >= ButtonPriceRefreshRate)
			{
				SkipPrice.SetCurrency(CurrencyID.Diamonds, TimerConstants.DiamondPriceForTimeSkip(GetRemainingTimeInSeconds()));

				_videoSkipTime = TimerConstants.TimeValueForVideoSkip(remainingTime);

				// When the video would remove all but under a second of the remaining time, the
				// label is hidden; 300 remaining with 300 video time hides it, while 300 with 120
				// shows "-" followed by 120 formatted.
				if (Mathf.Abs((float)(_videoSkipTime - remainingTime)) < 1f)
				{
					SkipVideoTimeText.gameObject.SetActive(false);
				}
				else
				{
					SkipVideoTimeText.text = "-" + DateTimeHelper.TimeToStringHighest2(_videoSkipTime);

					SkipVideoTimeText.gameObject.SetActive(true);
				}

				_lastRemainingTime = remainingTime;
			}
		}

		private void OnBuyUpgradeClicked()
		{
			int price;
			// Any open tutorial window makes the build free; otherwise the building's transaction
			// price is truncated to int.
			if (FindObjectsOfType(typeof(TutorialMainWindow)) is TutorialMainWindow[] findTutorials && findTutorials.Length > 0)
			{
				price = 0;
			}
			else
			{
				price = (int)BuildingData.TransactionPrice.Value;
			}

			if (Currency.Instance.Coins >= price)
			{
				// The extra currency requirements come from what the requirements display
				// currently holds, so it must be filled for this building before the click.
				CurrencyAmount[] itemRequirements = UpgradeRequirementsDisplay.CurrentAmounts;

				if (HasItems(itemRequirements))
				{
					// Items and coins are spent only after both checks pass, so a failed click
					// changes no balance.
					UseItems(itemRequirements);

					Currency.Instance.Coins -= price;
					Currency.Instance.Save();

					// The timer runs for the building's current upgrade time and is keyed by the
					// building's string ID.
					StartTimer((float)BuildingData.CurrentUpgradeTime, BuildingUtils.ToStringID(BuildingData.BuildingID));

					SoundManager.PlaySFX(SoundModel.Instance.EffectBuildStart, false, 0f, float.MaxValue, float.MaxValue);

					BuyUpgradeGameObject.SetActive(false);
					SkipGameObject.SetActive(true);
					if (UpgradeAnimation != null)
					{
						UpgradeAnimation.SetActive(true);
					}

					// The flag is saved only when it changes.
					if (!GlobalData.BuildingsData.BuildingInProgress)
					{
						GlobalData.BuildingsData.BuildingInProgress = true;
						GlobalData.BuildingsDS.Save();
					}
				}
				else
				{
					// When items are short, the offer window opens for the first missing currency
					// with only the shortfall; if none is found, nothing happens.
					CurrencyAmount missingAmount = GetFirstMissingItem(itemRequirements);
					if (missingAmount != null)
					{
						SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);
						Singleton<WindowManager>.Instance.OpenWindow(WindowID.SingleOffer, WindowManager.GetParentWindowDetail (gameObject) , new SingleOfferData(missingAmount, true));
					}
				}					
			}
			else
			{
				// Not enough coins: the coin shop tab is logged and opened from the parent window
				// detail, which may be null here.
				SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);
				WindowDetail wd = WindowManager.GetParentWindowDetail(gameObject);
				Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Coins.ToString(), wd != null ? wd.WindowId.ToString() : null);
				WindowExt.ShowShop(wd, NewShopWindowController.Tab.Coins);
			}
		}

		private void OnSkipClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);

			double remainingTimeInSeconds = GetRemainingTimeInSeconds();
			// Nothing is charged when the timer has already run out or no timer is attached.
			if (remainingTimeInSeconds <= 0 || CurrentTimerInfo == null)
			{
				return;
			}

			int price;
			if (FindObjectsOfType(typeof(TutorialMainWindow)) is TutorialMainWindow[] findTutorials && findTutorials.Length > 0)
			{
				price = 0;
			}
			else
			{
				price = TimerConstants.DiamondPriceForTimeSkip(remainingTimeInSeconds);
			}

			if (Currency.Instance.Diamonds >= price)
			{
				Currency.Instance.Diamonds -= price;
				Currency.Instance.Save();
				// Expiring the timer ends the upgrade at once. Resetting _lastRemainingTime makes
				// the next time update refresh the prices.
				TimerManager.Instance.tm.SetExpiredIfRunning(CurrentTimerInfo);
				_lastRemainingTime = 0.0;
			}
			else
			{
				WindowDetail wd = WindowManager.GetParentWindowDetail(gameObject);
				Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Diamonds.ToString(), wd.WindowId.ToString());
				WindowExt.ShowShop(wd, NewShopWindowController.Tab.Diamonds);
			}
		}

		private void OnVideoClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);
			// ShowingVideo is set even when no video is ready; the ad is requested only when one
			// is.
			ShowingVideo = true;
			if (AAdsManager.Instance.IsRewardedVideoReady)
			{
				AAdsManager.Instance.ShowRewardedVideoIfReady(SkipUpgradeVideoID);
			}
		}

		private void OnVideoCompleted(string locationID, bool completed)
		{
			// The watch is logged for every result the ads manager reports, before the location
			// and completion are checked.
			Singleton<GAWrapper>.Instance.LogVideoAdWatched(GAWrapper.ActionContext.BuildingSpeedUp, _videoSkipTime.ToString());
			ShowingVideo = false;

			if (locationID == SkipUpgradeVideoID && completed)
			{
				double actualRemainingTimeInSeconds = GetRemainingTimeInSeconds();
				// Clamp so that no more than the remaining time is removed: with 600 saved and 400
				// left, 400 is removed.
				if (_videoSkipTime > actualRemainingTimeInSeconds)
				{
					_videoSkipTime = actualRemainingTimeInSeconds;
				}

				RemoveTime((float)_videoSkipTime);
			}
		}

		private bool HasItems(CurrencyAmount[] itemRequirements)
		{
			// A null list counts as met. The loop stops at the first currency whose balance is
			// below its amount.
			if (itemRequirements == null)
			{
				return true;
			}

			for (int i = 0; i < itemRequirements.Length; i++)
			{
				CurrencyAmount amount = itemRequirements[i];
				// We are checking only currencies
				if (Currency.Instance.GetCurrency(amount.ID) < amount.Value)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the shortfall, not the full amount: 10 needed with 3 held gives 7.
		/// </summary>
		private CurrencyAmount GetFirstMissingItem(CurrencyAmount[] itemRequirements)
		{
			if (itemRequirements == null)
			{
				return null;
			}

			for (int i = 0; i < itemRequirements.Length; i++)
			{
				CurrencyAmount amount = itemRequirements[i];
				long available = Currency.Instance.GetCurrency(amount.ID);
				if (available < amount.Value)
				{
					// We are checking only currencies
					return new CurrencyAmount(amount.ID, amount.Value - available);
				}
			}

			return null;
		}

		private void UseItems(CurrencyAmount[] itemRequirements)
		{
			if (itemRequirements == null)
			{
				return;
			}

			// Spends each listed currency in order; the buy handler calls this only after HasItems
			// passed.
			for (int i = 0; i < itemRequirements.Length; i++)
			{
				CurrencyAmount amount = itemRequirements[i];
				// We are using only currencies
				Currency.Instance.SpendCurrency(amount.ID, amount.Value, false);
			}
		}
	}
}
