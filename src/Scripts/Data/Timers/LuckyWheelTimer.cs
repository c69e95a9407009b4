/*
 * Runs a countdown of HourDuration hours and raises OnTimerExpiredSignal when the base timer
 * reports Expired. Enabling the component calls Start, which calls RunTimer. RunTimer re-applies
 * TimerID and starts a new countdown only when State is NotRunning, so a running or expired timer
 * keeps going. StartFreeSpinTimer starts the countdown whatever the state and saves a reset flag
 * to the campaign data.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Data;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Data.Timers
{
  public class LuckyWheelTimer : TimerController
  {
    public int HourDuration = 3;

    private Signal _onTimerExpiredSignal;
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

    protected override void OnEnable()
    {
      Start();
      base.OnEnable();
    }

    protected override void Start()
    {
      RunTimer();
    }

    public void RunTimer()
    {
      SetTimerID(TimerID);

      if (State == TimerState.NotRunning)
        StartTimer(GetStartTimeInSeconds());
    }

    public void StartFreeSpinTimer()
    {
      StartTimer(GetStartTimeInSeconds());
      GlobalData.CampaignGlobalData.LuckyWheelReset = true;
      GlobalData.CampaignGlobalData.Save();
    }

    public float GetStartTimeInSeconds()
    {
      // With the default of 3 this is 3 * 60 * 60 = 10800 seconds, computed as an int and returned
      // as a float.
      return (HourDuration * 60 * 60);
    }

    public float GetTotalTimeInSeconds()
    {
      return CurrentTimerInfo.Duration;
    }

    protected override void OnStateChange(TimerState newState)
    {
      switch (newState)
      {
        case TimerState.Undefined:
          break;
        case TimerState.NotRunning:
          break;
        case TimerState.Running:
          break;
        case TimerState.Expired:
          // The signal exists only once the property has been read, so with no reader there is
          // nothing to dispatch.
          if (_onTimerExpiredSignal != null)
            _onTimerExpiredSignal.Dispatch();
          break;
        default:
          throw new ArgumentOutOfRangeException("newState");
      }
    }
  }
}
