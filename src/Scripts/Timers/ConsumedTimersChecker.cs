/*
 * Turns consumed timers into static signals. When the base listener reports a consumed timer,
 * OnConsume matches its ID against the stadium, free offer and first free chest timer IDs and
 * dispatches the matching signal. Each signal is created lazily by its property getter and shared
 * across the whole process.
 */
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Screens.StadiumScreen;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Timers
{
    public class ConsumedTimersChecker : AConsumeTimersListener {

        private static Signal _onFreeOfferTimerExpired;

        public static Signal OnFreeOfferTimerExpired
        {
            get
            {
                if(_onFreeOfferTimerExpired == null)
                {
                    _onFreeOfferTimerExpired = new Signal();
                }
                return _onFreeOfferTimerExpired;
            }
        }

        private static Signal _buildingExpiredSignal;

        public static Signal OnBuildingExpiredSignal
        {
            get
            {
                if(_buildingExpiredSignal == null)
                {
                    _buildingExpiredSignal = new Signal();
                }
                return _buildingExpiredSignal;
            }
        }

        private static Signal _onFreeChestTimerExpired;

        public static Signal OnFreeChestTimerExpired
        {
            get
            {
                if (_onFreeChestTimerExpired == null)
                {
                    _onFreeChestTimerExpired = new Signal();
                }
                return _onFreeChestTimerExpired;
            }
        }

        /// <summary>
        /// Dispatch reads the backing fields, not the properties, so a signal nobody has fetched
        /// yet is not created here and the event is dropped. An unmatched ID does nothing, and only
        /// the first free chest timer ID is checked.
        /// </summary>
        protected override void OnConsume(TimerInfoSO timer) {
            if (timer.ID == StadiumController.StadiumTimerID)
            {
                if (_buildingExpiredSignal != null)
                {
                    _buildingExpiredSignal.Dispatch();
                }
            }
            else if(timer.ID == FreeOfferTimerController.FreeOfferTimerID)
            {
                if(_onFreeOfferTimerExpired != null)
                {
                    _onFreeOfferTimerExpired.Dispatch();
                }
            }
            else if (timer.ID == FreeChestTimer.Timer1ID)
            {
                if (_onFreeChestTimerExpired != null)
                {
                    _onFreeChestTimerExpired.Dispatch();
                }
            }
        }
    }
}
