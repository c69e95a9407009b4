/*
 * Tracks whether a whole season has collected enough unlocked stars, 10 by default. Linking looks
 * up the season through the campaigns manager, subscribes to its change signal and evaluates at
 * once. Each Stars or Explicit change recomputes the star count, Unlocked and Progress, then fires
 * the unlock and progress callbacks. CheckRequirements repeats the evaluation on demand, and
 * UnlinkFromSourceObject detaches from the season.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.Scripts.Core.Helpers;
using UnityEngine;
using System;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.UnlockRequirement
{
    using ChangeType = Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType.CampaignChangeType;
    [Serializable]
    public class SeasonStarRequirement : IUnlockRquirement
    {
        /// <summary>
        /// When false, LinkToSourceObject and CheckRequirements do nothing, leaving the state at
        /// its defaults.
        /// </summary>
        public bool Enabled;

        public int StarsToUnlock = 10;
        public SeasonPresetID SeasonID;

        /// <summary>
        /// The linked season; null until linking finds it, and null again after
        /// UnlinkFromSourceObject.
        /// </summary>
        ASeason _seasonReference;

        #region IUnlockRquirement Members

        public bool Unlocked { get; private set; }
        public float Progress { get; private set; }

        public int CurrentStarsCount { get; private set; }

        /// <summary>
        /// An empty SeasonID or an unknown season logs an error and leaves the requirement
        /// unlinked.
        /// </summary>
        public void LinkToSourceObject(ACampaignsManager aCampaignsManager)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (!string.IsNullOrEmpty(SeasonID.Value))
            {
                _seasonReference = aCampaignsManager.GetSeason(SeasonID.Value);
                
                if (_seasonReference == null)
                {
                    Debug.LogErrorFormat("Unable to get season for SeasonStarRequirement (SeasonID:{0})", SeasonID.Value);
                }
                else
                {
                    _seasonReference.ChangeSignal.AddListener(OnSeasonChange);
                    // Evaluates straight after subscribing, so Unlocked and Progress are valid
                    // without waiting for a star change.
                    OnSeasonChange(_seasonReference, ChangeType.Explicit);
                }
            }
            else
            {
                Debug.LogErrorFormat("Wrong season ID set for SeasonStarRequirement (SeasonID:{0})", SeasonID.Value);
            }
        }

        public void UnlinkFromSourceObject()
        {
            if (_seasonReference != null)
            {
                _seasonReference.ChangeSignal.RemoveListener(OnSeasonChange);
                _seasonReference = null;
            }
        }

        /// <summary>
        /// Checks the ID and the linked season again before evaluating, logging a separate error
        /// for each failure.
        /// </summary>
        public void CheckRequirements()
        {
            if (!IsEnabled)
            {
                return;
            }

            if (!string.IsNullOrEmpty(SeasonID.Value))
            {
                if (_seasonReference == null)
                {
                    Debug.LogErrorFormat("Unable to get season for SeasonStarRequirement (SeasonID:{0})", SeasonID.Value);
                }
                else
                {
                    OnSeasonChange(_seasonReference, ChangeType.Explicit);
                }
            }
            else
            {
                Debug.LogErrorFormat("Wrong season ID set for SeasonStarRequirement (SeasonID:{0})", SeasonID.Value);
            }
        }

        public bool IsEnabled
        {
            get { return Enabled; }
        }

        /// <summary>
        /// The setter overwrites the whole event delegate, so earlier handlers are dropped.
        /// </summary>
        public Action OnUnlockEvent
        {
            get
            {
                return UnlockEvent;
            }
            set
            {
                UnlockEvent = value;
            }
        }

        public Action OnProgressEvent
        {
            get
            {
                return ProgressEvent;
            }
            set
            {
                ProgressEvent = value;
            }
        }

        #endregion

        #region Callbacks
        /// <summary>
        /// Reads the season's star count once and derives the rest from it; for example, 7 stars
        /// against StarsToUnlock 10 gives Unlocked false and Progress 0.7. UnlockEvent is raised on
        /// every Stars or Explicit evaluation while unlocked, and ProgressEvent on every such
        /// evaluation.
        /// </summary>
        void OnSeasonChange(ASeason season, ChangeType changeType)
        {
            if (changeType == ChangeType.Stars || changeType == ChangeType.Explicit)
            {
                CurrentStarsCount = season.GetNumberOfUnlockedStars();
                Unlocked = CurrentStarsCount >= StarsToUnlock;
                Progress = Assets.Scripts.Core.Helpers.MathHelper.Saturate((float)CurrentStarsCount/(float)StarsToUnlock);

                if (Unlocked && UnlockEvent != null)
                {
                    UnlockEvent.Invoke();
                }

                if (ProgressEvent != null)
                {
                    ProgressEvent.Invoke();
                }
            }     
        }

        private event Action ProgressEvent;

        private event Action UnlockEvent;
        #endregion
    }
}
