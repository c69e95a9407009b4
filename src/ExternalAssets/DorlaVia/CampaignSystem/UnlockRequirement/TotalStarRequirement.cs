/*
 * Tracks whether the total of unlocked stars across all campaigns reaches StarsToUnlock.
 * LinkToSourceObject keeps the campaigns manager, subscribes to its data change event and
 * evaluates at once. Each TotalStars or Explicit change recomputes the count, Unlocked and
 * Progress, then fires the unlock and progress callbacks.
 */
using System;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.Scripts.Core.Helpers;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.UnlockRequirement
{
    using ChangeType = Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType.CampaignGlobalChangeType;
    [System.Serializable]
    public class TotalStarRequirement : IUnlockRquirement
    {
        public bool Enabled;

        /// <summary>
        /// Has no initializer, so it is 0 unless set, and then any star count of 0 or more counts
        /// as unlocked.
        /// </summary>
        public int StarsToUnlock;

        /// <summary>
        /// Set by linking and used by every evaluation; CheckRequirements relies on it having been
        /// set by LinkToSourceObject.
        /// </summary>
        private ACampaignsManager _aCampaignsManager;

        #region IUnlockRquirement Members

        public bool Unlocked { get; private set; }
        public float Progress { get; private set; }

        public int CurrentStarsCount { get; private set; }

        public void LinkToSourceObject(ACampaignsManager aCampaignsManager)
        {
            if (!IsEnabled)
            {
                return;
            }

            _aCampaignsManager = aCampaignsManager;
            _aCampaignsManager.OnDataChangeEvent += OnDataChange;

            // Evaluates immediately, so the state is valid before the first change event arrives.
            CheckRequirements();
        }

        public void UnlinkFromSourceObject()
        {
            if (_aCampaignsManager != null)
            {
                _aCampaignsManager.OnDataChangeEvent -= OnDataChange;
                _aCampaignsManager = null;
            }
        }

        public void CheckRequirements()
        {
            if (!IsEnabled)
            {
                return;
            }

            OnDataChange(ChangeType.Explicit);
        }

        public bool IsEnabled
        {
            get { return Enabled; }
        }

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
        /// Ignores change types other than TotalStars and Explicit. For example, 15 total stars
        /// against StarsToUnlock 20 gives Unlocked false and Progress 0.75. UnlockEvent fires on
        /// every such evaluation while unlocked.
        /// </summary>
        void OnDataChange(ChangeType changeType)
        {
            if (changeType == ChangeType.TotalStars || changeType == ChangeType.Explicit)
            {
                CurrentStarsCount = _aCampaignsManager.GetTotalStarsUnlocked();
                Unlocked = CurrentStarsCount >= StarsToUnlock;
                Progress = MathHelper.Saturate(CurrentStarsCount/(float) StarsToUnlock);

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
