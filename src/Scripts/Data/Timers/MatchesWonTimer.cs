/*
 * Drives a briefcase reward tile that unlocks after a set number of won matches plus a cooldown
 * between openings. The won-match count arrives through the StatsData signal and is shown as
 * "count/max". Each count update re-runs OnStateChange, which picks which of the button, countdown
 * text and match text is visible and whether the animation plays. A click either claims the
 * briefcase, if HoursBetweenOpening have passed since LastBRFCTimeTicks, or starts the inherited
 * timer for the remaining time. Claiming resets the count and the last-open time in StatsData and
 * saves them.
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
	public class MatchesWonTimer : TimerController
	{
		[Header("References")]
		public Button OpenButton;

		public Text TimeText;
		public Text MatchesWonText;
		public ActiveAnimationController ActiveAnimationController;

		[Header("Briefcase Timer Setup")]
		public CurrencyID BriefcaseID;
		
		/// <summary>
		/// Serves both as the denominator in the match text and as the exact count that enables the
		/// open button.
		/// </summary>
		public int MaxMatchesToUnlock = 10;
		public int HoursBetweenOpening = 24;
		public string BriefcaseName = "BrfCsStars";

		protected override void OnEnable()
		{
			base.OnEnable();

			if (OpenButton != null)
			{
				OpenButton.onClick.AddListener(OnOpenClicked);
			}

			GlobalData.StatsData.SignalBriefcaseWonMatches.AddListener(OnMatchesUpdated);
			// Pushes the current count once, so the text and visibility are right before the
			// signal next fires.
			OnMatchesUpdated(GlobalData.StatsData.BriefcaseMatches);

			OnStateChange(State);
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			if (OpenButton != null)
			{
				OpenButton.onClick.RemoveListener(OnOpenClicked);
			}

			GlobalData.StatsData.SignalBriefcaseWonMatches.RemoveListener(OnMatchesUpdated);
		}

		public override void UpdateTime()
		{
			TimeText.text = Singleton<TimerManager>.Instance.tm.GetTimerExpirationTimeFormat(CurrentTimerInfo);
		}

		public void OnMatchesUpdated(int matches)
		{
			// With 3 matches and the default maximum, this shows "3/10".
			MatchesWonText.text = string.Format("{0}/{1}", matches, MaxMatchesToUnlock);
			OnStateChange(State);
		}
		
		protected override void OnStateChange(TimerState newState)
		{
			switch (newState)
			{
				case TimerState.Undefined:
				case TimerState.NotRunning:
				case TimerState.Expired:
					// Outside a running countdown, the button appears only when the stored count
					// equals MaxMatchesToUnlock; any other count shows the match text instead.
					if (GlobalData.StatsData.BriefcaseMatches == MaxMatchesToUnlock)
					{
						if (OpenButton != null)
						{
							OpenButton.gameObject.SetActive(true);
						}

						if (TimeText != null)
						{
							TimeText.gameObject.SetActive(false);
						}

						if (MatchesWonText != null)
						{
							MatchesWonText.gameObject.SetActive(false);
						}

						if (ActiveAnimationController != null)
						{
							ActiveAnimationController.IsActive = true;
						}
					}
					else
					{
						if (OpenButton != null)
						{
							OpenButton.gameObject.SetActive(false);
						}

						if (TimeText != null)
						{
							TimeText.gameObject.SetActive(false);
						}

						if (MatchesWonText != null)
						{
							MatchesWonText.gameObject.SetActive(true);
						}

						if (ActiveAnimationController != null)
						{
							ActiveAnimationController.IsActive = false;
						}
					}
					break;
				// While the countdown runs, only the remaining-time text is shown, whatever the
				// match count.
				case TimerState.Running:
					if (OpenButton != null)
					{
						OpenButton.gameObject.SetActive(false);
					}

					if (TimeText != null)
					{
						TimeText.gameObject.SetActive(true);
					}

					if (MatchesWonText != null)
					{
						MatchesWonText.gameObject.SetActive(false);
					}

					if (ActiveAnimationController != null)
					{
						ActiveAnimationController.IsActive = false;
					}
					break;
				default:
					// Any TimerState value other than the four handled ones throws.
					throw new ArgumentOutOfRangeException("newState");
			}
		}
		
		private void OnOpenClicked()
		{
			// Clicks made during a countdown are ignored.
			if (State == TimerState.Running)
			{
				return;
			}

			var timeNeeded = TimeSpan.FromHours(HoursBetweenOpening).Ticks;
			var timeElapsed = DateTime.UtcNow.Ticks - GlobalData.StatsData.LastBRFCTimeTicks;

			// The comparison is strict, so elapsed time exactly equal to the requirement takes the
			// else branch and starts a zero-second timer.
			if (timeElapsed.CompareTo(timeNeeded) > 0)
			{
				ClaimBriefcase();
			}
			else
			{
				// Example: 24 hours needed and 10 elapsed starts a 14-hour countdown; the
				// briefcase waits for it to end.
				var timeToWait = TimeSpan.FromTicks(timeNeeded - timeElapsed);

				StartTimer(timeToWait.TotalSeconds);
			}
		}

		private void ClaimBriefcase()
		{
			Singleton<GAWrapper>.Instance.LogBriefcaseOpened(BriefcaseName);
			Singleton<Assets.Scripts.Core.Dough.Currency>.Instance.AddCurrency(BriefcaseID, 1, true);
			Singleton<WindowManager>.Instance.OpenWindow(WindowID.ClaimBriefcaseWindow, null, BriefcaseID);

			// Reset count and time
			GlobalData.StatsData.BriefcaseMatches = 0;
			// Stamping the claim time restarts the cooldown that OnOpenClicked measures against.
			GlobalData.StatsData.LastBRFCTimeTicks = DateTime.UtcNow.Ticks;

			GlobalData.StatsDS.Save();

			// Refreshes the text to "0/max" and re-applies the state, which hides the button
			// unless MaxMatchesToUnlock is 0.
			OnMatchesUpdated(0);
		}
	}
}
