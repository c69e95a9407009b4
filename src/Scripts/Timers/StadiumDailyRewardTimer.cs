/*
 * Runs one countdown of HourDuration hours and derives a timer for each building from it by
 * offset: a building's remaining time is the shared remaining time minus its Completed value.
 * Start loads saved offsets and then starts the countdown. ResetTimerForbuilding shifts every
 * offset before the countdown restarts. Each tick updates the expiry and claim-ready flags and
 * fires the per-building signals, and SaveTimes writes the offsets back. Each signal is created on
 * first access and dispatched only if it exists.
 */
namespace Assets.Scripts.Timers
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Core.Dough;
    using Assets.Scripts.Core.Helpers;
    using Assets.Scripts.Core.Timer;
    using Assets.Scripts.Data;
    using Assets.Scripts.Objects.Buldings;
    using Assets.Scripts.Screens.StadiumScreen;
    using UnityEngine;
    using strange.extensions.signal.impl;

    /// <summary>
    /// Completed is an offset in seconds subtracted from the shared countdown's remaining time.
    /// Expired marks a building whose period has run out; ReadyClaim marks one with something to
    /// collect.
    /// </summary>
    public class BuildingTimer
    {
        public BuildingID Building;
        public double Completed = 0;
        public bool Expired = false;
        public bool ReadyClaim = false;
    }

    public class StadiumDailyRewardTimer : TimerController
    {
        /// <summary>
        /// Filled in Start. Each add path either runs on the fresh list or first checks for an
        /// existing entry, so each building has one entry.
        /// </summary>
        private List<BuildingTimer> timers;
        /// <summary>
        /// Length of the shared countdown in hours; 24 gives 86400 seconds.
        /// </summary>
        public int HourDuration = 24;
        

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

        private Signal<BuildingID> _onBuidldingTimeExpired;
        /// <summary>
        /// Fired per building when its offset period runs out.
        /// </summary>
        public Signal<BuildingID> OnBuidldingTimeExpired
        {
            get
            {
                if (_onBuidldingTimeExpired == null)
                {
                    _onBuidldingTimeExpired = new Signal<BuildingID>();
                }
                return _onBuidldingTimeExpired;
            }
        }

        private Signal<BuildingID> _onBuidldingClaimReady;
        /// <summary>
        /// Fired once per building when it first becomes ready to claim.
        /// </summary>
        public Signal<BuildingID> OnBuidldingClaimReady
        {
            get
            {
                if (_onBuidldingClaimReady == null)
                {
                    _onBuidldingClaimReady = new Signal<BuildingID>();
                }
                return _onBuidldingClaimReady;
            }
        }

        private Signal<BuildingID> _onBuidldingReset;
        /// <summary>
        /// Fired when a building's offset and flags are reset.
        /// </summary>
        public Signal<BuildingID> OnBuidldingReset
        {
            get
            {
                if (_onBuidldingReset == null)
                {
                    _onBuidldingReset = new Signal<BuildingID>();
                }
                return _onBuidldingReset;
            }
        }



        protected override void Start()
        {
            // The list must exist before LoadTimes fills it. RunTimer then starts the countdown
            // only if it is idle.
            timers = new List<BuildingTimer>();
            LoadTimes();
            RunTimer();
        }

        /// <summary>
        /// A building with no entry gets one at offset 0 (what LoadTimes skips as not saved: the
        /// last building reset, or one never reset) and returns -1, so callers must treat a
        /// negative value as not tracked yet.
        /// </summary>
        public double GetRemainingTimeForBuildings(BuildingID buildingId)
        {
            int index = timers.FindIndex((x) => x.Building == buildingId);
            if (index != -1)
            {
                // Example: 50000 s left on the shared countdown with Completed 20000 gives 30000 s
                // for this building. Zero or less means its period has run out.
                return GetRemainingTimeInSeconds() - timers[index].Completed;
            }

            AddTimer(0, buildingId);
            return -1;
        }


        /// <summary>
        /// Sets one building's offset to startTime and clears its flags, and adds the elapsed
        /// shared time (start minus remaining) to every other offset. This keeps the others'
        /// remaining time when the countdown restarts at full length: with start 86400, remaining
        /// 60000 and Completed 10000, the offset becomes 36400, and 86400 − 36400 = 50000 = 60000 −
        /// 10000.
        /// </summary>
        public void ResetTimerForbuilding(BuildingID buildingId, double startTime = 0)
        {
            int index = timers.FindIndex((x) => x.Building == buildingId);
            if (index == -1)
            {
                BuildingTimer timer = new BuildingTimer();
                timer.Building = buildingId;
                timer.Completed = 0;
                timers.Add(timer);
            }

            for (int i = 0; i < timers.Count; i++)
            {
                if (timers[i].Building == buildingId)
                {
                    timers[i].Expired = false;
                    timers[i].ReadyClaim = false;
                    timers[i].Completed = startTime;
                    if (_onBuidldingReset != null)
                        OnBuidldingReset.Dispatch(buildingId);
                }
                else
                {
                    timers[i].Completed += GetStartTimeInSeconds() - GetRemainingTimeInSeconds();
                }
            }

            // RunTimer starts a new full countdown only if the state is NotRunning after
            // RemoveExpiredTimer.
            RemoveExpiredTimer();
            RunTimer();
        }

        /// <summary>
        /// Copies each entry's offset into its saved field, then saves once. Building IDs outside
        /// the eight listed are not stored.
        /// </summary>
        public void SaveTimes()
        {
            foreach (BuildingTimer timer in timers)
            {
                switch (timer.Building)
                {
                    case BuildingID.Academy:
                        GlobalData.BuildingsData.AcademyTimer = timer.Completed;
                        break;
                    case BuildingID.Brickyard:
                        GlobalData.BuildingsData.BrickyardTimer = timer.Completed;
                        break;
                    case BuildingID.Cinema:
                        GlobalData.BuildingsData.CinemaTimer = timer.Completed;
                        break;
                    case BuildingID.Factory:
                        GlobalData.BuildingsData.FactoryTimer = timer.Completed;
                        break;
                    case BuildingID.Hospital:
                        GlobalData.BuildingsData.HospitalTimer = timer.Completed;
                        break;
                    case BuildingID.Hotel:
                        GlobalData.BuildingsData.HotelTimer = timer.Completed;
                        break;
                    case BuildingID.Marketplace:
                        GlobalData.BuildingsData.MarketplaceTimer = timer.Completed;
                        break;
                    case BuildingID.Stadium:
                        GlobalData.BuildingsData.StadiumTimer = timer.Completed;
                        break;
                    default:
                        break;
                }
            }
            GlobalData.BuildingsData.Save();
        }

        private void LoadTimes()
        {
            // A saved zero means no entry. A building whose offset was zero is only added later,
            // by GetRemainingTimeForBuildings or ResetTimerForbuilding.
            if (GlobalData.BuildingsData.AcademyTimer != 0)
            {
                AddTimer(GlobalData.BuildingsData.AcademyTimer, BuildingID.Academy);
            }
            if (GlobalData.BuildingsData.BrickyardTimer != 0)
            {
                AddTimer(GlobalData.BuildingsData.BrickyardTimer, BuildingID.Brickyard);
            }
            if (GlobalData.BuildingsData.CinemaTimer != 0)
            {
                AddTimer(GlobalData.BuildingsData.CinemaTimer, BuildingID.Cinema);
            }
            if (GlobalData.BuildingsData.FactoryTimer != 0)
            {
                AddTimer(GlobalData.BuildingsData.FactoryTimer, BuildingID.Factory);
            }
            if (GlobalData.BuildingsData.HospitalTimer != 0)
            {
                AddTimer(GlobalData.BuildingsData.HospitalTimer, BuildingID.Hospital);
            }
            if (GlobalData.BuildingsData.HotelTimer != 0)
            {
                AddTimer(GlobalData.BuildingsData.HotelTimer, BuildingID.Hotel);
            }
            if (GlobalData.BuildingsData.MarketplaceTimer != 0)
            {
                AddTimer(GlobalData.BuildingsData.MarketplaceTimer, BuildingID.Marketplace);
            }
            if (GlobalData.BuildingsData.StadiumTimer != 0)
            {
                AddTimer(GlobalData.BuildingsData.StadiumTimer, BuildingID.Stadium);
            }

            // Entries whose period has already run out are flagged expired and ready to claim
            // directly, without firing the per-building signals.
            foreach (BuildingTimer timer in timers)
            {
                if (GetRemainingTimeInSeconds() - timer.Completed <= 0)
                {
                    timer.Expired = true;
                    timer.ReadyClaim = true;
                }
            }
        }

        public bool IsSomeBuildingReadyToClaim()
        {
            foreach (BuildingTimer timer in timers)
            {
                if (timer.ReadyClaim)
                {
                    return true;
                }
            }
            return false;
        }

        public List<BuildingID> GetBuildingReadyToClaim()
        {
            List<BuildingID> readyBuildings = new List<BuildingID>();

            foreach (BuildingTimer timer in timers)
            {
                if (timer.ReadyClaim)
                {
                    readyBuildings.Add(timer.Building);
                }
            }
            return readyBuildings;
        }

        private void AddTimer(double completed, BuildingID id)
        {
			var bt = new BuildingTimer();
			bt.Completed = completed;
            bt.Building = id;

            this.timers.Add(bt);
        }

        public void RunTimer()
        {
            // Registers the timer ID, then starts a full countdown only from NotRunning, so a
            // running or expired countdown is left as it is.
            SetTimerID(TimerID);
            if (State == TimerState.NotRunning)
            {
                StartTimer(GetStartTimeInSeconds());
            }
        }

        public float GetStartTimeInSeconds()
        {
            // Integer hours times 3600, e.g. 24 gives 86400.
            return HourDuration * 60 * 60;
        }

        public float GetTotalTimeInSeconds()
        {
            return this.CurrentTimerInfo.Duration;
        }

        protected override void DoTimeUpdate()
        {
            base.DoTimeUpdate();

            // If neither the expiry signal nor the claim-ready signal has been accessed, this
            // returns before touching any flag. Flags then change only through LoadTimes and
            // resets.
            if (_onBuidldingTimeExpired == null && _onBuidldingClaimReady == null)
                return;

            for (int i = 0; i < timers.Count; i++)
            {
                if (timers[i].Expired)
                    continue;

                // An entry expires once its offset period runs out, and is also made ready to
                // claim. Expired entries are skipped on later ticks, so each signal fires once per
                // period.
                double Remaining = GetRemainingTimeInSeconds() - timers[i].Completed;
                if (Remaining <= 0)
                {
                    timers[i].Expired = true;
                    if (_onBuidldingTimeExpired != null)
                        OnBuidldingTimeExpired.Dispatch(timers[i].Building);
                    if (!timers[i].ReadyClaim)
                    {
                        timers[i].ReadyClaim = true;
                        if (_onBuidldingClaimReady != null)
                            OnBuidldingClaimReady.Dispatch(timers[i].Building);
                    }
                }

                if (!timers[i].ReadyClaim)
                {
                    double timeToClaim = TimeForOneItem(timers[i].Building);
                    // Before expiry, a building becomes claimable once its elapsed time (start
                    // minus its remaining time) reaches the time for one reward item.
                    if (GetStartTimeInSeconds() - Remaining >= timeToClaim)
                    {
                        timers[i].ReadyClaim = true;
                        if (_onBuidldingClaimReady != null)
                            OnBuidldingClaimReady.Dispatch(timers[i].Building);
                    }
                }
            }
        }


        /// <summary>
        /// Splits the countdown length evenly over the building's daily reward amount: 86400 s with
        /// a reward of 24 gives 3600 s per item.
        /// </summary>
        private double TimeForOneItem(BuildingID id)
        {
            int buildingLevel = BuildingUtils.GetBuildingLevel(id);
            CurrencyAmount reward = BuildingUtils.GetDailyReward(id, buildingLevel);
            return GetStartTimeInSeconds() / reward.Value;
        }

        /// <summary>
        /// Only Expired acts: it fires the overall expiry signal if one was created. Any enum value
        /// not listed throws.
        /// </summary>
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
