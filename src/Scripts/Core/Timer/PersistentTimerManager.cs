/*
 * Timers live in a list inside a JSDataStorage-backed TimersSO, and every change is reported on
 * one signal: Added on create, Updated when an expiration moves, Expired on expiry, Disposed on
 * removal, and GlobalRefresh from RefreshAll. Each mutating path first changes the data, then
 * saves, then dispatches, so handlers see the saved state. IsExpired is set only in Expire, which
 * may pass the timer to an expired listener registered for its id and then remove it, so a timer
 * can disappear during any refresh. Queries refresh before reading, so their answers match the
 * clock at the moment of the call.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Saving;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Core.Timer
{
    /// <summary>
    /// The ITimerManager of TimerManager: wall-clock timers keyed by id, saved after every change
    /// so they keep running while the game is closed. A timer expires when a refresh finds its
    /// time passed; the queries refresh the timer they are asked about first.
    /// </summary>
    public class PersistentTimerManager : ITimerManager
    {
        #region Private data

        /// <summary>
        /// The storage owns the TimersSO, and the Timers property reads its list on each access
        /// rather than keeping its own reference.
        /// </summary>
        private readonly JSDataStorage<TimersSO> _dataStorage;
        /// <summary>
        /// One multicast delegate per id. An id with no listeners has no entry, because
        /// RemoveExpiredTimerListener deletes the key once its last delegate is gone.
        /// </summary>
        private readonly Dictionary<string, Action<TimerInfoSO>> _expiredListeners = new Dictionary<string, Action<TimerInfoSO>>();
        /// <summary>
        /// A single signal serves all timers, so handlers filter by event and by timer id
        /// themselves.
        /// </summary>
        private readonly Signal<TimerRefreshEvent, TimerInfoSO> _onRefreshSignal = new Signal<TimerRefreshEvent, TimerInfoSO>();

        #endregion Private data

        public PersistentTimerManager(string saveName)
        {
            _dataStorage = new JSDataStorage<TimersSO>(saveName, null);
        }

        private List<TimerInfoSO> Timers
        {
            get { return _dataStorage.Data.Timers; }
        }

        #region Signals

        public Signal<TimerRefreshEvent, TimerInfoSO> OnRefreshSignal
        {
            get { return _onRefreshSignal; }
        }

        #endregion Signals

        #region Actions

        public void AddExpiredTimerListener(string id, Action<TimerInfoSO> action)
        {
            Action<TimerInfoSO> listeners;
            // For a new id, TryGetValue leaves listeners null, and null + action is just action,
            // so the first registration needs no special case. Adding the same action twice makes
            // it run twice.
            _expiredListeners.TryGetValue(id, out listeners);
            _expiredListeners[id] = listeners + action;
        }

        public void RemoveExpiredTimerListener(string id, Action<TimerInfoSO> action)
        {
            Action<TimerInfoSO> listeners;
            if (_expiredListeners.TryGetValue(id, out listeners))
            {
                // Delegate subtraction removes the last matching occurrence. When nothing is left,
                // the result is null and the key is dropped.
                listeners -= action;

                if (listeners == null)
                {
                    _expiredListeners.Remove(id);
                }
                else
                {
                    _expiredListeners[id] = listeners;
                }
            }
        }

        public void ClearAllExpired()
        {
            // Like every RemoveAll call, this saves once and dispatches Disposed for each removed
            // timer.
            RemoveAll(x => x.IsExpired);
        }

        public void ClearAllRunning()
        {
            RemoveAll(x => !x.IsExpired);
        }

        public void Clear()
        {
            RemoveAll(x => true);
        }

        /// <summary>
        /// A timer of that id that exists already is replaced.
        /// </summary>
        public TimerInfoSO CreateTimer(string id, float expiresInSeconds, string param = null)
        {
            // Removing by id first keeps ids unique. The replaced timer raises no Disposed event;
            // only Added is raised, for the new one.
            Timers.RemoveAll(x => x.ID == id);

            // One clock reading is both StartTicks and the base of ExpirationTicks, so Duration
            // equals their difference. For example, 90 seconds puts expiration 900,000,000 ticks
            // after the start.
            long now = GetCurrentTicks();
            TimerInfoSO timerInfo = new TimerInfoSO
            {
                ID = id,
                Param = param,
                Duration = expiresInSeconds,
                StartTicks = now,
                ExpirationTicks = now + SecondsToTicks(expiresInSeconds)
            };

            Timers.Add(timerInfo);
            Save();

            _onRefreshSignal.Dispatch(TimerRefreshEvent.Added, timerInfo);
            return timerInfo;
        }

        public TimerInfoSO RemoveTimer(string id)
        {
            TimerInfoSO timerInfo = Timers.Find(x => x.ID == id);

            if (timerInfo != null)
            {
                Timers.Remove(timerInfo);
                Save();
                _onRefreshSignal.Dispatch(TimerRefreshEvent.Disposed, timerInfo);
            }

            return timerInfo;
        }

        public bool IncreaseTimerIfRunning(string id, float increaseBySeconds)
        {
            return MoveExpirationIfRunning(id, SecondsToTicks(increaseBySeconds), false);
        }

        public bool DecreaseTimerIfRunning(string id, float decreaseBySeconds)
        {
            return MoveExpirationIfRunning(id, -SecondsToTicks(decreaseBySeconds), false);
        }

        public bool ChangeTimerDurationIfRunning(string id, float durationInSeconds)
        {
            return MoveExpirationIfRunning(id, SecondsToTicks(durationInSeconds), true);
        }

        public bool SetExpiredIfRunning(TimerInfoSO timerInfo)
        {
            // The Contains check rejects a stale reference to a timer already removed or replaced,
            // which would otherwise raise Expired for data no longer stored.
            if (timerInfo == null || timerInfo.IsExpired || !Timers.Contains(timerInfo))
            {
                return false;
            }

            // A forced expiry records the current time as the expiration, whereas a refresh
            // records the scheduled time.
            Expire(timerInfo, GetCurrentTicks());
            return true;
        }

        public bool SetExpiredIfRunning(string id)
        {
            return SetExpiredIfRunning(Timers.Find(x => x.ID == id));
        }

        public void SetAllExpired()
        {
            long now = GetCurrentTicks();

            // FindAll returns a copy, so the loop survives Expire removing timers through their
            // expired listeners.
            foreach (TimerInfoSO timerInfo in Timers.FindAll(x => !x.IsExpired))
            {
                Expire(timerInfo, now);
            }
        }

        public TimerInfoSO GetTimerInfo(string id)
        {
            TimerInfoSO timerInfo = Timers.Find(x => x.ID == id);

            if (timerInfo != null)
            {
                // The refresh may expire the timer, and Expire may then remove it. Contains(null)
                // is false, so an unknown id also returns null.
                RefreshTimerInfo(timerInfo);
            }

            // An expired timer with an expired listener is gone after the refresh.
            return Timers.Contains(timerInfo) ? timerInfo : null;
        }

        public TimerInfoSO GetRunningTimerInfo(string id)
        {
            TimerInfoSO timerInfo = GetTimerInfo(id);
            // Because GetTimerInfo refreshes first, a timer whose time has just passed counts as
            // expired, not running.
            return timerInfo != null && !timerInfo.IsExpired ? timerInfo : null;
        }

        public TimerInfoSO GetExpiredTimerInfo(string id)
        {
            TimerInfoSO timerInfo = GetTimerInfo(id);
            return timerInfo != null && timerInfo.IsExpired ? timerInfo : null;
        }

        public void GetUnconsumedExpiredTimers(Action<TimerInfoSO> callbackAction)
        {
            // Timers that came due while nothing was asking are expired first, so they are
            // included here. The callback works on a copied list and may set IsConsumed safely.
            RefreshTimers();

            foreach (TimerInfoSO timerInfo in Timers.FindAll(x => x.IsExpired && !x.IsConsumed))
            {
                callbackAction(timerInfo);
            }
        }

        public List<TimerInfoSO> GetRunningTimersWithPrefix(string prefix)
        {
            RefreshTimers();
            // The ordinal comparison matches the exact characters with no culture rules. An empty
            // prefix matches every id.
            return Timers.FindAll(x => !x.IsExpired && x.ID.StartsWith(prefix, StringComparison.Ordinal));
        }

        public List<TimerInfoSO> GetExpiredTimersWithPrefix(string prefix)
        {
            RefreshTimers();
            return Timers.FindAll(x => x.IsExpired && x.ID.StartsWith(prefix, StringComparison.Ordinal));
        }

        public List<TimerInfoSO> GetTimersWithPrefix(string prefix)
        {
            RefreshTimers();
            return Timers.FindAll(x => x.ID.StartsWith(prefix, StringComparison.Ordinal));
        }

        /// <summary>
        /// Seconds left until the timer expires; 0 once it has expired.
        /// </summary>
        public double GetTimerExpirationDuration(TimerInfoSO timer)
        {
            if (timer == null || timer.IsExpired)
            {
                return 0;
            }

            // Math.Max turns the small negative value of a timer that is past due but not yet
            // refreshed into 0.
            return Math.Max(0, TicksToSeconds(timer.ExpirationTicks - GetCurrentTicks()));
        }

        /// <summary>
        /// The time left as a clock, e.g. "01:05:09"; a day or more is shown in hours.
        /// </summary>
        public string GetTimerExpirationDurationFormat(TimerInfoSO timerInfoSO)
        {
            // Rounding up shows 0.2 seconds left as 00:00:01 rather than 00:00:00. The TotalHours
            // cast keeps days as hours, so 90061 seconds shows 25:01:01.
            TimeSpan left = TimeSpan.FromSeconds(Math.Ceiling(GetTimerExpirationDuration(timerInfoSO)));
            return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }

        public string GetTimerExpirationDurationFormat(string timerID)
        {
            // An unknown id gives a null timer, which formats as 00:00:00.
            return GetTimerExpirationDurationFormat(GetTimerInfo(timerID));
        }

        /// <summary>
        /// The time left in its two highest units, e.g. "1h 05m".
        /// </summary>
        public string GetTimerExpirationTimeFormat(TimerInfoSO timerInfoSO)
        {
            return DateTimeHelper.TimeToStringHighest2(GetTimerExpirationDuration(timerInfoSO));
        }

        public bool IsTimerRunning(string id)
        {
            return GetRunningTimerInfo(id) != null;
        }

        public bool IsTimerExpired(string id)
        {
            return GetExpiredTimerInfo(id) != null;
        }

        public bool IsTimerDefined(string id)
        {
            return GetTimerInfo(id) != null;
        }

        /// <summary>
        /// Expires a running timer whose time has passed; true when it did.
        /// </summary>
        public bool RefreshTimerInfo(TimerInfoSO timerInfo)
        {
            if (timerInfo == null || timerInfo.IsExpired)
            {
                return false;
            }

            long now = GetCurrentTicks();

            // A timer due exactly now counts as expired, since only a time strictly before
            // ExpirationTicks keeps it running.
            if (now < timerInfo.ExpirationTicks)
            {
                return false;
            }

            // The scheduled ExpirationTicks is kept, not the current time, so a timer noticed late
            // still records when it was due. This happens, for example, after the game was closed.
            Expire(timerInfo, timerInfo.ExpirationTicks);
            return true;
        }

        /// <summary>
        /// Expires every timer whose time has passed, then raises GlobalRefresh (with no timer)
        /// so that the countdowns update.
        /// </summary>
        public void RefreshAll()
        {
            RefreshTimers();
            // The timer argument is null for GlobalRefresh, so handlers must check it before
            // reading it.
            _onRefreshSignal.Dispatch(TimerRefreshEvent.GlobalRefresh, null);
        }

        #endregion Actions

        #region System Stuff

        public DateTime GetCurrentDateTime()
        {
            // The Utc kind stops consumers from treating the wall-clock ticks as local time.
            return new DateTime(GetCurrentTicks(), DateTimeKind.Utc);
        }

        /// <summary>
        /// The wall clock, UTC.
        /// </summary>
        public long GetCurrentTicks()
        {
            return DateTime.UtcNow.Ticks;
        }

        #endregion System Stuff

        #region Save

        public void Save()
        {
            _dataStorage.Save();
        }

        #endregion Save

        #region Internal

        /// <summary>
        /// Expires the running timers whose time has passed, without raising GlobalRefresh.
        /// </summary>
        public void RefreshTimers()
        {
            foreach (TimerInfoSO timerInfo in Timers.FindAll(x => !x.IsExpired))
            {
                RefreshTimerInfo(timerInfo);
            }
        }

        private void Expire(TimerInfoSO timerInfo, long expirationTicks)
        {
            timerInfo.IsExpired = true;
            timerInfo.ExpirationTicks = expirationTicks;
            // The expired state is saved before Expired is dispatched, so handlers that read or
            // save the data see it.
            Save();

            _onRefreshSignal.Dispatch(TimerRefreshEvent.Expired, timerInfo);

            // An expired listener takes the timer over: it is called and the timer removed.
            Action<TimerInfoSO> listeners;
            // An Expired handler may already have removed or replaced the timer; in that case its
            // listeners are skipped. Otherwise they run while the timer is still stored, and
            // RemoveTimer then raises Disposed.
            if (_expiredListeners.TryGetValue(timerInfo.ID, out listeners) && Timers.Contains(timerInfo))
            {
                listeners(timerInfo);
                RemoveTimer(timerInfo.ID);
            }
        }

        private bool MoveExpirationIfRunning(string id, long ticks, bool fromNow)
        {
            // This lookup refreshes first, so a timer already due expires here and is not moved.
            TimerInfoSO timerInfo = GetRunningTimerInfo(id);

            if (timerInfo == null)
            {
                return false;
            }

            // Example: a timer started at T and due at T+60s, decreased by 20s, is now due at
            // T+40s, and Duration becomes 40. With fromNow and 60 seconds, the timer has 60
            // seconds left whatever it had before.
            timerInfo.ExpirationTicks = (fromNow ? GetCurrentTicks() : timerInfo.ExpirationTicks) + ticks;
            timerInfo.Duration = (float)TicksToSeconds(timerInfo.ExpirationTicks - timerInfo.StartTicks);
            Save();

            _onRefreshSignal.Dispatch(TimerRefreshEvent.Updated, timerInfo);
            // If the shift puts the expiration in the past, the timer expires at once with the new
            // ExpirationTicks as its time. Updated is dispatched before Expired.
            RefreshTimerInfo(timerInfo);
            return true;
        }

        private void RemoveAll(Predicate<TimerInfoSO> match)
        {
            // The matches are collected before removal so they can still be named in the Disposed
            // events. Save runs even when nothing matched.
            List<TimerInfoSO> removed = Timers.FindAll(match);
            Timers.RemoveAll(match);
            Save();

            foreach (TimerInfoSO timerInfo in removed)
            {
                _onRefreshSignal.Dispatch(TimerRefreshEvent.Disposed, timerInfo);
            }
        }

        private static long SecondsToTicks(double seconds)
        {
            // The cast truncates toward zero; 1.5 seconds gives 15,000,000 ticks.
            return (long)(seconds * TimeSpan.TicksPerSecond);
        }

        private static double TicksToSeconds(long ticks)
        {
            // There are 10,000,000 ticks per second, so 25,000,000 ticks gives 2.5.
            return (double)ticks / TimeSpan.TicksPerSecond;
        }

        #endregion Internal
    }
}
