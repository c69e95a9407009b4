using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.Saving;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Objects;
using Assets.Scripts.Timers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Assets.Scripts.Data.Offers
{
    /// <summary>
    /// Manages special offer timer logic
    /// </summary>
    public class OfferManager : Singleton<OfferManager>
    {

        #region References

        /// <summary>
        /// Reference to Special offer timer based on singleton main Timer Object 
        /// </summary>

        public SpecialOfferTimer SpecialOfferTimer;



        /// <summary>
        /// List of specific offers
        /// </summary>
        public List<RewardPack> SpecialOffers;

        #endregion


        #region Static  Reference to Special Offer Timer used mostly in View

        /// <summary>
        /// A shortcut reference for the special offer timer 
        /// </summary>
        public static SpecialOfferTimer SpecialOfferTimerRef
        {
            get
            {
                if (Instance != null)
                    return Instance.SpecialOfferTimer;

                return null;
            }
        }

        #endregion

        #region Properties and variables

        /// <summary>
        /// Manager Logic True = Timer is Running 
        /// </summary>
        public bool RewardTimerRunning
        {
            // SpecialOfferTimerRef is null without an instance, and then this throws.
            get { return SpecialOfferTimerRef.State == TimerController.TimerState.Running ? true : false; }
        }



        /// <summary>
        /// Index into SpecialOffers, or -1 when no offer is active; the index is kept instead of
        /// the pack.
        /// </summary>
        public int ActiveOfferIndex { get { return activeOfferIndex; } private set { activeOfferIndex = value; } }

        private int activeOfferIndex = -1;

        public bool RewardActive;

        #endregion



        #region Unity event functions

        private void OnEnable()
        {
            // Needs the instance and its timer to exist by the time this runs; a null ref throws
            // here.
            SpecialOfferTimerRef.SignalOnTimerStateChange.AddListener(OnTimerStateChange);
        }

        private void OnDisable()
        {
            if (SpecialOfferTimerRef != null)
            {
                SpecialOfferTimerRef.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);
            }


        }


        private void Start()
        {
           
        }


        #endregion

        #region Methods

        /// <summary>
        /// Return a referenced actual offer from OfferManager List or null 
        /// </summary>
        /// <returns></returns>
        public RewardPack GetActualOffer()
        {
            // Expects the index to match the current list; any index other than -1 is used
            // directly.
            if (ActiveOfferIndex != -1)
                return this.SpecialOffers[this.ActiveOfferIndex];
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Return a new actual offer based on conditions
        /// </summary>
        /// <returns></returns>
        public RewardPack GetNewActualOffer()
        {
            // Picks the first offer in list order that qualifies, so the order of the list sets
            // priority.
            for (int i = 0; i < this.SpecialOffers.Count; i++)
            {
                var offer = this.SpecialOffers[i];

                if (offer == null)
                {
                  continue;
                }

                bool levelConditionsFulfilled = false;
                bool otherConditionsFulfilled = false;

                // An offer that has already been bought never comes back.
                if (GlobalData.ApplicationData.BoughtOffersList.Contains(offer.ID))//if offer is already bought, we cant offer it again
                    continue;

                if(GlobalData.StatsData.MatchesPlayed < offer.ShowAfterMatchesPlayed)
                    continue;

                // Reaching exactly ShowAfterMatchesPlayed qualifies on its own. Past that point
                // the level conditions must pass, and an offer without any can only show at that
                // exact count.
                if (GlobalData.StatsData.MatchesPlayed == offer.ShowAfterMatchesPlayed)
                    levelConditionsFulfilled = true;

                if (offer.LevelConditions.Length > 0 && !levelConditionsFulfilled)
                {
                    levelConditionsFulfilled = ConditionsOK(offer.LevelConditions);

                }

                if (!levelConditionsFulfilled)
                {
                    continue;
                }

                // Other conditions are checked only when some exist; an empty array passes.
                if(offer.OtherConditions.Length > 0)
                {
                    otherConditionsFulfilled = ConditionsOK(offer.OtherConditions);

                    if (!otherConditionsFulfilled)
                    {
                        continue;
                    }
                }

                ActiveOfferIndex = i;//return the succesfully met conditions
                return offer;
            }

            return null;
        }

        private bool ConditionsOK(OfferCondition[] conditionArray)
        {
            // Every condition has to pass; an empty array returns true.
            for (int j = 0; j < conditionArray.Length; j++)
            {
                if(!conditionArray[j].CheckCondition())
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Refresh Actual Referenced Offer ID
        /// </summary>
        private void SetActualOfferIndex()
        {
            // The timer parameter holds the running offer's ID, and it is matched here against the
            // list.
            var actualOfferID = SpecialOfferTimerRef.TimerParam;

            for (int i = 0; i < this.SpecialOffers.Count; i++)
            {
                var offer = this.SpecialOffers[i];
            
                if(offer == null)
                {
                    continue;
                }

                if (offer.ID == actualOfferID)
                {
                    ActiveOfferIndex = i;//save the index to list (we dont want to save localization stuff in .dat files)
                    return;
                }
            }

            // When no offer in the list has that ID, there is no active offer.
            ActiveOfferIndex = -1;//reset a -1, do not null, as offer index is int, not referernece
        }

        #endregion

        #region Event Callbacks

        private void OnTimerStateChange(TimerController.TimerState newState)
        {
            switch (newState)
            {
                case TimerController.TimerState.Undefined:
                    break;
                case TimerController.TimerState.NotRunning:
                    break;
                case TimerController.TimerState.Expired:
                    // An expired timer clears the active offer; NotRunning leaves the index as it
                    // was.
                    ActiveOfferIndex = -1;
                    break;
                case TimerController.TimerState.Running:
                    SetActualOfferIndex();//if timer run, refresh id
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("newState");
            }
        }

        #endregion
    }
}
