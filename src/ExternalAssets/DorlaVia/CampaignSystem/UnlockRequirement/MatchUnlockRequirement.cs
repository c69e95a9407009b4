/*
 * Tracks whether a given match in a given season has earned enough stars to unlock something.
 * LinkToSourceObject looks up the match through the campaigns manager and subscribes to its change
 * signal. It then evaluates at once, so Unlocked, Progress and CurrentStarsCount are current right
 * after linking. Later star changes re-run the same evaluation, which also fires the unlock and
 * progress callbacks. UnlinkFromSourceObject removes the subscription and clears the reference.
 */
using System;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.Scripts.Core.Helpers;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.UnlockRequirement
{
    using ChangeType = Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType.CampaignMatchChangeType;
    [System.Serializable]
    public class MatchUnlockRequirement : IUnlockRquirement
    {
        /// <summary>
        /// When false, linking and checking return early, so Unlocked, Progress and
        /// CurrentStarsCount stay at their defaults.
        /// </summary>
        public bool Enabled;

        public int StarsToUnlock = 1;
        public SeasonPresetID SeasonID;
        public CampaignMatchPresetID MatchID;

        /// <summary>
        /// Set by LinkToSourceObject and cleared by UnlinkFromSourceObject; CheckRequirements needs
        /// it to be set.
        /// </summary>
        ASeasonMatch _matchReference;

        #region IUnlockRquirement Members

        public bool Unlocked { get; private set; }
        public float Progress { get; private set; }

        public int CurrentStarsCount { get; private set; }

        /// <summary>
        /// Both IDs must be non-empty. A missing season returns without logging, while a missing
        /// match logs an error and leaves the requirement unlinked.
        /// </summary>
        public void LinkToSourceObject(ACampaignsManager aCampaignsManager)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (!string.IsNullOrEmpty(SeasonID.Value) && !string.IsNullOrEmpty(MatchID.Value))
            {
                ASeason aSeason = aCampaignsManager.GetSeason(SeasonID.Value);
                if (aSeason != null)
                {
                    _matchReference = aSeason.GetSeasonMatch(MatchID.Value);                    

                    if (_matchReference == null)
                    {
                        Debug.LogErrorFormat("Unable to get campaignMatch for MatchUnlockRequirement (campaignID:{0} matchID:{1})", SeasonID.Value, MatchID.Value);
                    }
                    else
                    {
                        _matchReference.ChangeSignal.AddListener(OnMatchChange);
                        // Evaluates right away, so the state reflects the current stars without
                        // waiting for the next change.
                        OnMatchChange(_matchReference, ChangeType.Explicit);
                    }
                }
            }
            else
            {
                Debug.LogErrorFormat("Wrong campaign and/or match ID set for MatchUnlockRequirement (campaignID:{0} matchID:{1})", SeasonID.Value, MatchID.Value);
            }
        }

        public void UnlinkFromSourceObject()
        {
            if (_matchReference != null)
            {
                _matchReference.ChangeSignal.RemoveListener(OnMatchChange);
                _matchReference = null;
            }
        }

        /// <summary>
        /// Re-evaluates against the linked match; if linking has not succeeded, it only logs an
        /// error.
        /// </summary>
        public void CheckRequirements()
        {
            if (!IsEnabled)
            {
                return;
            }

            if (_matchReference == null)
            {
                Debug.LogErrorFormat("Unable to get campaignMatch for MatchUnlockRequirement (campaignID:{0} matchID:{1})", SeasonID.Value, MatchID.Value);
                return;
            }

            OnMatchChange(_matchReference, ChangeType.Explicit);
        }

        public bool IsEnabled
        {
            get { return Enabled; }
        }

        /// <summary>
        /// Exposes the private event as a delegate; assigning through the setter replaces every
        /// earlier handler rather than adding one.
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
        /// Reacts only to Stars or Explicit changes. For example, with StarsToUnlock 3 and 2
        /// unlocked stars, Unlocked is false and Progress is about 0.667; with 4 stars, Unlocked is
        /// true and Progress is clamped to 1. UnlockEvent fires on every evaluation while unlocked,
        /// not just the first time.
        /// </summary>
        void OnMatchChange(ASeasonMatch seasonMatch, ChangeType changeType)
        {
            if (changeType == ChangeType.Stars || changeType == ChangeType.Explicit)
            {
                Unlocked = seasonMatch.GetNumberOfUnlockedStars() >= StarsToUnlock;
                Progress = MathHelper.Saturate(((float) seasonMatch.GetNumberOfUnlockedStars())/((float) StarsToUnlock));

                CurrentStarsCount = seasonMatch.GetNumberOfUnlockedStars();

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
