using System;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Core.Timer
{
    /// <summary>
    /// Follows one timer of the TimerManager, named by TimerID, and reports its state and its
    /// remaining time. Several controllers may follow the same id; a change made through one of
    /// them reaches all. State changes are reported once, through OnStateChange and then
    /// SignalOnTimerStateChange; enabling reports only a state that changed while disabled.
    /// </summary>
    public class TimerController : MonoBehaviour
    {
        public enum TimerState
        {
            Undefined,
            NotRunning,
            Running,
            Expired
        }

        #region Serialized data

        [SerializeField]
        private string _timerID;

        #endregion Serialized data

        #region Signals

        public readonly Signal<TimerState> SignalOnTimerStateChange = new Signal<TimerState>();

        /// <summary>
        /// Remaining seconds, on each refresh while the timer runs.
        /// </summary>
        public readonly Signal<double> SignalOnTimeChange = new Signal<double>();

        #endregion Signals

        #region Private data

        private TimerState _state = TimerState.Undefined;
        private bool _listening;

        #endregion Private data

        #region Properties

        public string TimerID
        {
            get { return _timerID; }
            set { SetTimerID(value); }
        }

        public TimerState State
        {
            get { return _state; }
        }

        /// <summary>
        /// The param the timer was started with; null when there is no timer.
        /// </summary>
        public string TimerParam
        {
            get
            {
                TimerInfoSO timerInfo = CurrentTimerInfo;
                return timerInfo != null ? timerInfo.Param : null;
            }
        }

        public TimerInfoSO CurrentTimerInfo
        {
            get
            {
                if (string.IsNullOrEmpty(_timerID))
                {
                    return null;
                }

                return Manager.GetTimerInfo(_timerID);
            }
        }

        private static PersistentTimerManager Manager
        {
            get { return TimerManager.Instance.tm; }
        }

        #endregion Properties

        #region MonoBehaviour Implementation

        protected virtual void Start()
        {
            UpdateState();
            DoTimeUpdate();
        }

        protected virtual void OnEnable()
        {
            if (!_listening)
            {
                Manager.OnRefreshSignal.AddListener(OnRefresh);
                _listening = true;
            }

            UpdateState();
        }

        protected virtual void OnDisable()
        {
            if (_listening && TimerManager.Instance != null)
            {
                Manager.OnRefreshSignal.RemoveListener(OnRefresh);
            }

            _listening = false;
        }

        #endregion MonoBehaviour Implementation

        #region Actions

        /// <summary>
        /// Follows the timer of that id from now on; its state is reported if it differs.
        /// </summary>
        public void SetTimerID(string timerID)
        {
            _timerID = timerID;
            UpdateState();
        }

        /// <summary>
        /// Starts the timer anew for that many seconds, replacing a running or expired one.
        /// </summary>
        public void StartTimer(double seconds, string param = null)
        {
            Manager.CreateTimer(_timerID, (float)seconds, param);
            UpdateState();
            DoTimeUpdate();
        }

        public void ExpireTimer()
        {
            Manager.SetExpiredIfRunning(_timerID);
            UpdateState();
        }

        /// <summary>
        /// Removes the timer, expired or still running (the stadium's income timer is restarted
        /// this way while it runs).
        /// </summary>
        public void RemoveExpiredTimer()
        {
            Manager.RemoveTimer(_timerID);
            UpdateState();
        }

        /// <summary>
        /// Takes that many seconds off a running timer; it may expire at the next refresh.
        /// </summary>
        public void RemoveTime(float seconds)
        {
            Manager.DecreaseTimerIfRunning(_timerID, seconds);
            UpdateState();
            DoTimeUpdate();
        }

        /// <summary>
        /// Removes the timer whatever its state.
        /// </summary>
        public void DisposeTimer()
        {
            Manager.RemoveTimer(_timerID);
            UpdateState();
        }

        public double GetRemainingTimeInSeconds()
        {
            return Manager.GetTimerExpirationDuration(CurrentTimerInfo);
        }

        public string GetTimerExpirationTimeFormat()
        {
            return Manager.GetTimerExpirationTimeFormat(CurrentTimerInfo);
        }

        public DateTime GetCurrentDateTime()
        {
            return Manager.GetCurrentDateTime();
        }

        /// <summary>
        /// Called on each refresh while the timer runs, after SignalOnTimeChange; subclasses show
        /// the remaining time here.
        /// </summary>
        public virtual void UpdateTime()
        {
        }

        #endregion Actions

        #region Internal

        protected virtual void OnStateChange(TimerState newState)
        {
        }

        protected virtual void DoTimeUpdate()
        {
            if (_state != TimerState.Running)
            {
                return;
            }

            SignalOnTimeChange.Dispatch(GetRemainingTimeInSeconds());
            UpdateTime();
        }

        private void OnRefresh(TimerRefreshEvent refreshEvent, TimerInfoSO timerInfo)
        {
            if (refreshEvent == TimerRefreshEvent.GlobalRefresh)
            {
                UpdateState();
                DoTimeUpdate();
            }
            else if (timerInfo != null && timerInfo.ID == _timerID)
            {
                UpdateState();
            }
        }

        private TimerState ReadState()
        {
            if (string.IsNullOrEmpty(_timerID))
            {
                return TimerState.Undefined;
            }

            TimerInfoSO timerInfo = Manager.GetTimerInfo(_timerID);

            if (timerInfo == null)
            {
                return TimerState.NotRunning;
            }

            return timerInfo.IsExpired ? TimerState.Expired : TimerState.Running;
        }

        private void UpdateState()
        {
            TimerState newState = ReadState();

            if (newState == _state)
            {
                return;
            }

            // Stored first, so a handler that reads State, or changes the timer again, sees it.
            _state = newState;
            OnStateChange(newState);
            SignalOnTimerStateChange.Dispatch(newState);
        }

        #endregion Internal
    }
}
