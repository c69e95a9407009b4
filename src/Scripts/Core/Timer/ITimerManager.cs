using System;
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Core.Timer
{
    /// <summary>
    /// Timers are keyed by string id and are either running or expired. Durations are float
    /// seconds: a timer with 10 s left has 15 s after IncreaseTimerIfRunning(id, 5), but
    /// ChangeTimerDurationIfRunning(id, 5) leaves exactly 5 s.
    /// </summary>
    public interface ITimerManager
    {
        #region Signals

        /// <summary>
        /// Raised with a TimerRefreshEvent naming what happened to the timer passed alongside it.
        /// </summary>
        Signal<TimerRefreshEvent, TimerInfoSO> OnRefreshSignal { get; }

        #endregion

        #region Actions

        /// <summary>
        /// Add expired timer listener. If we expire the timer an action is triggered
        /// and the timer gets removed.
        /// </summary>
        void AddExpiredTimerListener(string id, Action<TimerInfoSO> action);

        /// <summary>
        /// Removes the expired timer listener.
        /// </summary>
        void RemoveExpiredTimerListener(string id, Action<TimerInfoSO> action);

        /// <summary>
        /// Clears saved expired timers
        /// </summary>
        void ClearAllExpired();
        /// <summary>
        /// The counterpart of ClearAllExpired for timers still running.
        /// </summary>
        void ClearAllRunning();
        /// <summary>
        /// Clear, unlike the two members above, names no timer state.
        /// </summary>
        void Clear();

        /// <summary>
        /// Creates the timer.
        /// </summary>
        /// <param name="id">ID of the timer.</param>
        /// <param name="expiresInSeconds">How long the timer will run before getting expired in seconds..</param>
        TimerInfoSO CreateTimer(string id, float expiresInSeconds, string param = null);

        /// <summary>
        /// Stops the timer with defined id and returns the timer 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        TimerInfoSO RemoveTimer(string id);

        /// <summary>
        /// Increases the timer if running. Time is increased in seconds.
        /// </summary>
        /// <returns><c>true</c>, if timer if running was increased, <c>false</c> otherwise.</returns>
        bool IncreaseTimerIfRunning(string id, float increaseBySeconds);

        /// <summary>
        /// Decreases the timer if running in seconds.
        /// </summary>
        /// <returns><c>true</c>, if timer if running was decreased, <c>false</c> otherwise.</returns>
        bool DecreaseTimerIfRunning(string id, float decreaseBySeconds);

        /// <summary>
        /// Changes the timer duration if running (aka from now the timer should run this count of seconds)
        /// </summary>
        /// <returns><c>true</c>, if timer if running time was increased, <c>false</c> otherwise.</returns>
        bool ChangeTimerDurationIfRunning(string id, float durationInSeconds);

        /// <summary>
        /// Sets the timer expired if running.
        /// </summary>
        /// <returns><c>true</c>, if timer if running was set expired, <c>false</c> otherwise.</returns>
        bool SetExpiredIfRunning(TimerInfoSO timerInfo);
        /// <summary>
        /// This overload is for callers that hold only the id, not the TimerInfoSO.
        /// </summary>
        bool SetExpiredIfRunning(string id);

        /// <summary>
        /// Sets all timers expired.
        /// </summary>
        void SetAllExpired();

        /// <summary>
        /// Gets the timer information.
        /// </summary>
        TimerInfoSO GetTimerInfo(string id);
        /// <summary>
        /// These are narrower than GetTimerInfo: each looks among running or among expired timers
        /// only.
        /// </summary>
        TimerInfoSO GetRunningTimerInfo(string id);
        TimerInfoSO GetExpiredTimerInfo(string id);

        /// <summary>
        /// Visits each expired timer not yet consumed, one callback call per timer.
        /// </summary>
        void GetUnconsumedExpiredTimers(Action<TimerInfoSO> callbackAction);
        /// <summary>
        /// Prefix lookups gather a family of timers whose ids share a prefix.
        /// </summary>
        List<TimerInfoSO> GetRunningTimersWithPrefix(string prefix);
        List<TimerInfoSO> GetExpiredTimersWithPrefix(string prefix);
        List<TimerInfoSO> GetTimersWithPrefix(string prefix);

        /// <summary>
        /// The raw expiration duration as a double; the two overloads below format it for display.
        /// </summary>
        double GetTimerExpirationDuration(TimerInfoSO timer);
        string GetTimerExpirationDurationFormat(TimerInfoSO timerInfoSO);
        string GetTimerExpirationDurationFormat(string timerID);

        /// <summary>
        /// Determines whether the timer with id is running.
        /// </summary>
        /// <returns><c>true</c> if this timer is running; otherwise, <c>false</c>.</returns>
        bool IsTimerRunning(string id);

        /// <summary>
        /// Determines whether the timer is expired with specified id.
        /// </summary>
        /// <returns><c>true</c> if timer is expired; otherwise, <c>false</c>.</returns>
        bool IsTimerExpired(string id);

        /// <summary>
        /// Defined is asked separately from IsTimerRunning and IsTimerExpired.
        /// </summary>
        bool IsTimerDefined(string id);

        /// <summary>
        /// Refreshes one timer; RefreshAll does the same for every timer.
        /// </summary>
        bool RefreshTimerInfo(TimerInfoSO timerInfo);

        /// <summary>
        /// Refresh the states of all timers.
        /// </summary>
        void RefreshAll();

        #endregion Actions

        #region System Stuff

        /// <summary>
        /// The current time as the manager reports it, as a DateTime and as a long tick count.
        /// </summary>
        DateTime GetCurrentDateTime();
        long GetCurrentTicks();

        #endregion

        #region Save

        /// <summary>
        /// Persists the timer state.
        /// </summary>
        void Save();

        #endregion Save
    }

    /// <summary>
    /// The kind of change reported through OnRefreshSignal.
    /// </summary>
    public enum TimerRefreshEvent
    {
        GlobalRefresh,
        Added,
        Updated,
        Expired,
        Disposed
    }
}
