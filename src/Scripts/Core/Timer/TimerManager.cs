using UnityEngine;

namespace Assets.Scripts.Core.Timer
{
    /// <summary>
    /// Holds the game's timers (tm) and drives them: every frame the timers whose time has passed
    /// expire, and every RefreshInterval seconds a global refresh lets the countdowns update.
    /// The timers are saved under SaveName.
    /// </summary>
    public class TimerManager : Singleton<TimerManager>
    {
        #region Serialized data

        public string SaveName = "_tmrs";
        public float RefreshInterval = 1f;

        #endregion Serialized data

        public PersistentTimerManager tm;

        private float _timeToRefresh;

        protected TimerManager()
        {
        }

        #region MonoBehaviour Implementation

        protected override void Initialize()
        {
            base.Initialize();
            tm = new PersistentTimerManager(SaveName);
        }

        protected virtual void Update()
        {
            tm.RefreshTimers();

            _timeToRefresh -= Time.unscaledDeltaTime;

            if (_timeToRefresh <= 0f)
            {
                _timeToRefresh = RefreshInterval;
                tm.RefreshAll();
            }
        }

        protected virtual void OnApplicationPause(bool pauseStatus)
        {
            // Coming back, the time spent away is applied at once.
            if (pauseStatus)
            {
                tm.Save();
            }
            else
            {
                tm.RefreshAll();
            }
        }

        protected virtual void OnApplicationQuit()
        {
            tm.Save();
        }

        #endregion MonoBehaviour Implementation
    }
}
