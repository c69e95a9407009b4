/*
 * Shows a prompt asking the player to rate the app, with a currency reward for rating. Rating logs
 * the choice, grants Reward, and saves flags that mark the prompt as completed and switched off.
 * It then opens the store page and closes. Later and Close both log "later", record the time of
 * dismissal and close.
 */
using UnityEngine;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Extensions;
using UnityEngine.UI;
using System;

namespace Assets.Scripts.Windows
{
	public class RateAppWindowController : PuppetBaseWindowController
	{
		[Space(10)]
		public Button RateButton;
		public Button LaterButton;
        public Button CloseButton;
		public CurrencyAmount Reward;

		//UNITY--------------------------------------------------------------
		private void OnEnable()
		{
			// None of the buttons is null-checked, so all three must be assigned.
			RateButton.onClick.AddListener(OnRateClicked);
			LaterButton.onClick.AddListener(OnLaterClicked);
            // Close is wired to the same handler as Later, so dismissing the window counts as
            // "later".
            CloseButton.onClick.AddListener(OnLaterClicked);
        }

		//UNITY--------------------------------------------------------------
		private void OnDisable()
		{
			RateButton.onClick.RemoveListener(OnRateClicked);
			LaterButton.onClick.RemoveListener(OnLaterClicked);
            CloseButton.onClick.RemoveListener(OnLaterClicked);
        }

		//INTERFACE--------------------------------------------------------------
		protected internal override void PrepareToOpenWindow(object context)
		{

		}

		//LOCAL--------------------------------------------------------------
		private void OnRateClicked()
		{
			// The reward value is cast to int only for logging.
			GAWrapper.Instance.LogRateAppWindow("rate", CurrencyUtils.IDToSaveID(Reward.ID), (int)Reward.Value);

            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);
            Currency.Instance.AddCurrency(Reward, true);
			// Both flags are set before the single Save, so they are persisted together.
			GlobalData.ApplicationData.RateAppComplete = true;
            GlobalData.ApplicationData.RateAppOff = true;
            GlobalData.ApplicationDS.Save();

			Application.OpenURL("market://details?id=com.example.puppetgame");

			CloseWindow();
		}

		//LOCAL--------------------------------------------------------------
		private void OnLaterClicked()
		{
			GAWrapper.Instance.LogRateAppWindow("later", CurrencyUtils.IDToSaveID(Reward.ID), (int)Reward.Value);

			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);

			// Stored as UTC ticks, in 100-nanosecond units, marking when the player last declined.
			GlobalData.ApplicationData.RateAppLastShown = DateTime.UtcNow.Ticks;

			CloseWindow();
		}
	}
}
