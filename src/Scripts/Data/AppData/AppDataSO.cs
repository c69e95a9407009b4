/*
 * Saved application-wide settings and counters. These cover sound and music toggles, rate-app and
 * offer timing, notification switches, coin multipliers and a generated player ID. WriteDefaults
 * resets every field to its starting value, and ControlType broadcasts its changes through a
 * signal.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Saving;
using UnityEngine;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Data.AppData
{
	public class AppDataSO : ASaveObject
	{
		public long FirstRunTicks;
		public int AppOpenCount;

		public bool SoundEnabled;
		public bool MusicEnabled;

		public bool RateAppOff;
		public bool RateAppComplete;
		public long RateAppLastShown;
		public int SpecialOfferLastShown;

		public List<string> BoughtOffersList; // List containing IDs of Bought offers from StoreSystem, so we can disable purchase buttons if they are deleted from App, but are still popping up in NexGen as available purchases in case of user restoring purchases
		public int DailyRewardIndex;

		public bool DailyRewNotifEnabled;
		public bool StadiumNotifEnabled;
		public bool FreeChestNotifEnabled;
		public bool ChestOpeningNotifEnabled;
		public bool FreeShopCoinsNotifEnabled;

		public bool DoubleCoins;
		public int CoinsMultiplier;

		public int MysteryCratesOpened;
		public int MysteryPuzzlesObtained;

		public int MysteryVideoLastWatch;
		public int MysteryVideoWatchCount;

		public string PlayerCustomID;

		public int LastChampionshipPage;

		/// <summary>
		/// Kept private so that writes through ControlType pass through SetControlType and dispatch
		/// the signal. WriteDefaults sets the field directly, so resetting sends no signal.
		/// </summary>
		[SerializeField]
		private string _controlType;
		private readonly Signal<string> _signalControlTypeChange = new Signal<string>();


		public string ControlType
		{
			get { return _controlType; }
			set { SetControlType(value); }
		}

		public Signal<string> SignalOnControlTypeChange
		{
			get { return _signalControlTypeChange; }
		}


		public override void WriteDefaults()
		{
			FirstRunTicks = new DateTime().Ticks;
			AppOpenCount = 0;

			SoundEnabled = true;
			MusicEnabled = true;

			// Produces IDs such as "P_42". The integer Random.Range excludes its upper bound, so
			// the number runs from 0 to 9999.
			PlayerCustomID = GenerateCustomPlayerID();

			RateAppOff = false;
			RateAppComplete = false;
			RateAppLastShown = 0;
			SpecialOfferLastShown = 0;

			MysteryVideoLastWatch = 0;
			MysteryVideoWatchCount = 0;

			BoughtOffersList = new List<string>();
			_controlType = "ctrl_1";

			DailyRewardIndex = 0;

			DailyRewNotifEnabled = true;
			FreeChestNotifEnabled = true;
			ChestOpeningNotifEnabled = true;
			FreeShopCoinsNotifEnabled = true;
			StadiumNotifEnabled = true;

			DoubleCoins = false;
			CoinsMultiplier = 1;

			MysteryCratesOpened = 0;
			MysteryPuzzlesObtained = 0;

			// Starts at 1, unlike the other counters here, which start at 0.
			LastChampionshipPage = 1;
		}


		public DateTime FirstRunDateTime()
		{
			return new DateTime(FirstRunTicks);
		}

		private string GenerateCustomPlayerID()
		{
			return "P_" + UnityEngine.Random.Range(0, 10000).ToString();
		}

		/// <summary>
		/// Dispatches on every assignment, even when the value is unchanged.
		/// </summary>
		private void SetControlType(string type)
		{
			_controlType = type;
			_signalControlTypeChange.Dispatch(type);
		}
	}
}
