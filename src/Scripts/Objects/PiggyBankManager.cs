/*
 * Runs a piggy bank that collects a share of every coin change and is later emptied into the
 * player's coins. While enabled it listens to the currency's coin-change signal. Each change shows
 * the piggy bank button on the topmost eligible window and adds a share of the change to the
 * balance, capped by a capacity that stays small while free uses remain. Balance and free uses
 * live in the campaign global data and are saved as they change, and two signals report balance
 * changes and the bank filling up.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.Buttons;
using System;
using System.Linq;
using UnityEngine;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Objects
{
	public class PiggyBankManager : Singleton<PiggyBankManager>
	{
		// Referes to the "PiggyBankButton" prefab, which must contain a "PiggyBankButton" component
		public GameObject PiggyBankButtonPrefab;

		[SerializeField] private WindowID[] _ignoreWindows;
		[SerializeField] private WindowID[] _doNotShowPiggyBankInWindows;

		[SerializeField] private int _initialDeposit = 1000;

		[SerializeField, Tooltip("Initial rate at which the piggy bank gets coins (percentage of coins received from matches, shop, ...)")] private float _maxIncomeMultiplier = 2;
		[SerializeField, Tooltip("Eventual rate at which the piggy bank gets coins (percentage of coins received from matches, shop, ...)")] private float _minIncomeMultiplier = 0.1f;
		[SerializeField, Range(0, 1)] private float _ratioLowestBalanceWithMinIncome = 0.8f;

		[SerializeField, Header("Capacity")] private int _capacity = 1000000;
		[SerializeField, Tooltip("Capacity before the player consumes their free use.")] private int _firstUseCapacity = 1500;

		readonly Signal<bool> _signalOnPiggyBankFull = new Signal<bool>();
		readonly Signal<int, int> _signalOnPiggyBankBalanceChanged = new Signal<int, int>();

		public int InitialDeposit { get { return _initialDeposit; } }
		/// <summary>
		/// The smaller first-use capacity applies while any free use remains, so spending the last
		/// one raises the cap.
		/// </summary>
		public int Capacity { get { return FreeUsesRemaining > 0 ? _firstUseCapacity : _capacity; } }
		public bool IsFull { get { return Balance >= Capacity; } }

		public int FreeUsesRemaining { get { return GlobalData.CampaignGlobalData.PiggyBankFreeUsesRemaining; } }

		public int Balance
		{
			get { return GlobalData.CampaignGlobalData.PiggyBankBalance; }
			set
			{
				if (value != GlobalData.CampaignGlobalData.PiggyBankBalance)
				{
					GlobalData.CampaignGlobalData.PiggyBankBalance = value;
					GlobalData.CampaignGlobalDS.Save();
				}
			}
		}

		/// <summary>
		/// Falls linearly from the max to the min multiplier as the balance climbs to the given
		/// fraction of the full capacity, and Mathf.Lerp clamps beyond that. With the defaults the
		/// divisor is 800,000, so a balance of 400,000 gives a ratio of 0.5 and a multiplier of
		/// 1.05.
		/// </summary>
		float IncomeMultiplier
		{
			get
			{
				var ratio = Balance / (_ratioLowestBalanceWithMinIncome * _capacity);
				return Mathf.Lerp(_maxIncomeMultiplier, _minIncomeMultiplier, ratio);
			}
		}

		public Signal<bool> SignalOnPiggyBankFull { get { return _signalOnPiggyBankFull; } }

		public Signal<int, int> SignalOnPiggyBankBalanceChanged { get { return _signalOnPiggyBankBalanceChanged; } }

		private void OnEnable()
		{
			// A saved balance above the current cap is cut down on enable, so 2,000 becomes 1,500
			// while a free use remains.
			if (Balance > Capacity)
				Balance = Capacity;

			Currency.Instance.SignalOnCoinsChange.AddListener(OnCoinsChanged);
		}

		private void OnDisable()
		{
			Currency.Instance.SignalOnCoinsChange.RemoveListener(OnCoinsChanged);
		}

		public void AddCoins(int amount, bool shouldCommitImmediately = true)
		{
			if (amount < 0)
				return;

			bool pigIsFull = false;

			var oldBalance = Balance;
			var newBalance = Balance + amount;
			if (newBalance > Capacity)
			{
				newBalance = Capacity;
				pigIsFull = true;
			}

			Balance = newBalance;

			// The change signal fires on every non-negative call, even when the bank was already
			// full and the balance did not move.
			_signalOnPiggyBankBalanceChanged.Dispatch(newBalance, oldBalance);

			if (pigIsFull)
				_signalOnPiggyBankFull.Dispatch(IsFull);
		}

		public bool ConsumeFreeUse()
		{
			if (FreeUsesRemaining <= 0)
				return false;

			GlobalData.CampaignGlobalData.PiggyBankFreeUsesRemaining--;
			GlobalData.CampaignGlobalDS.Save();
			return true;
		}

		public void Break()
		{	
			SignalOnPiggyBankFull.Dispatch(false);
		}

		public void Claim()
		{
			// Do not listen to income
			Currency.Instance.SignalOnCoinsChange.RemoveListener(OnCoinsChanged);

			// Add coins and save
			Currency.Instance.AddCoins(Balance);
			Currency.Instance.Save();

			// Listen to income again
			Currency.Instance.SignalOnCoinsChange.AddListener(OnCoinsChanged);

			// Reset balance and free use
			ResetToInitialValue();
			// When no free use remains, ConsumeFreeUse returns false and changes nothing.
			// Otherwise, spending the last free use here is what moves Capacity to the full value.
			ConsumeFreeUse();
		}

		private void ResetToInitialValue()
		{
			Balance = _initialDeposit;
		}

		private void OnCoinsChanged(long balance, long difference, Vector3 pos)
		{
			DisplayPiggyBankButton();

			// Uses the absolute difference, so spending coins also feeds the bank: a change of
			// -100 at a multiplier of 2 adds 200.
			AddCoins(Mathf.RoundToInt(IncomeMultiplier * Mathf.Abs(difference)));
		}

		/// <summary>
		/// Shows the button only on a window whose Content/Foreground child exists, reactivating a
		/// button already there instead of creating a second one.
		/// </summary>
		private void DisplayPiggyBankButton()
		{
			var window = WindowMgr.GetTopWindow(_ignoreWindows);

			if (window == null ||
				_doNotShowPiggyBankInWindows.Contains(window.WindowId))
				return;

			var topUI = WindowManager.Instance.TopUI;
			var windowContent = window.WindowController.transform.Find("Content");
			if (windowContent == null)
			{
				Debug.LogError("PiggyBankManager: Window " + window.WindowId + " does not contain a child named 'Content'");
				return;
			}

			var foreground = windowContent.transform.Find("Foreground");
			if (foreground == null)
			{
				Debug.LogError("PiggyBankManager: Window " + window.WindowId + " does not contain a child named 'Foreground'");
				return;
			}

			var button = foreground.GetComponentInChildren<PiggyBankButton>();

			if (button != null)
			{
				if (!button.gameObject.activeSelf)
					button.gameObject.SetActive(true);
				
				return;
			}

			var go = Instantiate(PiggyBankButtonPrefab, foreground.transform, false);
			button = go.GetComponentInChildren<PiggyBankButton>();

			if (button == null)
				throw new Exception("PiggyBankManager: PiggyBankButtonPrefab does not contain a PiggyBankButton component!");

			button.ParentWindow = window;
		}
	}
}
