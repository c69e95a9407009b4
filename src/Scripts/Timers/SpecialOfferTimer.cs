/*
 * Counts down an offer lasting a whole number of hours and can be paused and resumed. RunTimer
 * starts a full countdown. SaveTimerState records the remaining seconds, and ResumeTimer restarts
 * from that value. On expiry the timer parameter is copied into Param, and OnTimerExpiredSignal
 * fires if anything has accessed it.
 */
namespace Assets.Scripts.Timers
{
	using System;
	using Assets.Scripts.Core.Dough;
	using Assets.Scripts.Core.Timer;
	using Assets.Scripts.Screens.StadiumScreen;
	using strange.extensions.signal.impl;
	using UnityEngine;

	public class SpecialOfferTimer : TimerController
	{
		public string Param;
		private double _remainingSeconds;
		private Signal _onTimerExpiredSignal;

		public int HourDuration
		{
			get;
			private set;
		}

		public Signal OnTimerExpiredSignal
		{
			get
			{
				if (_onTimerExpiredSignal == null)
				{
					_onTimerExpiredSignal = new Signal();
				}
				return _onTimerExpiredSignal;
			}
		}

		/// <summary>
		/// Stores the hours and parameter, seeds the saved remaining time with the full duration,
		/// then starts the countdown.
		/// </summary>
		public void RunTimer(int hours, string param)
		{
			this.HourDuration = hours;
			Param = param;
			_remainingSeconds = GetStartTimeInSeconds();
			StartTimer(GetStartTimeInSeconds(), this.Param);
			SetTimerID(this.TimerID);
		}

		/// <summary>
		/// Restarts from the last value stored by RunTimer or SaveTimerState, so SaveTimerState
		/// must run before pausing for progress to carry over.
		/// </summary>
		public void ResumeTimer()
		{
			StartTimer(_remainingSeconds, this.Param);
			SetTimerID(this.TimerID);
		}

		/// <summary>
		/// Integer hours times 3600, e.g. 48 gives 172800 seconds.
		/// </summary>
		public float GetStartTimeInSeconds()
		{
			return this.HourDuration * 3600;
		}

		public void SaveTimerState()
		{
			_remainingSeconds = GetRemainingTimeInSeconds();
		}

		public float GetTotalTimeInSeconds()
		{
			return this.CurrentTimerInfo.Duration;
		}

		protected override void OnStateChange(TimerController.TimerState newState)
		{
			switch (newState)
			{
				case TimerController.TimerState.Undefined:
					break;

				case TimerController.TimerState.NotRunning:
					break;

				case TimerController.TimerState.Running:
					break;

				case TimerController.TimerState.Expired:
					Param = TimerParam;
					if (_onTimerExpiredSignal != null)
					{
						_onTimerExpiredSignal.Dispatch();
					}
					break;

				default:
					throw new ArgumentOutOfRangeException("newState");
			}
		}
	}
}
