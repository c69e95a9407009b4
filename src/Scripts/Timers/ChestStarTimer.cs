/*
 * Tracks a star-fed chest. Campaign stars earned are added to the stored counter
 * GlobalData.StatsData.ChestStars. Once the counter reaches StarsToUnlock and the inherited timer
 * is not running, an open button appears; clicking it claims the chest, resets the counter and
 * starts a cooldown. UpdateStarStats runs from Start and again whenever the campaign manager
 * reports a TotalStars change, and it finds new stars by comparing the campaign total with
 * CampaignGlobalSO.StarsAtLastCheck. OnStateChange runs at the end of every star update and
 * decides which of the button, time text, star count and active animation are shown. A gain found
 * at Start sets PlayAnimation and leaves the old text until CommitValue writes the stored count.
 */
using System;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.Scripts.Core;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.Utils;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Timers
{
    public class ChestStarTimer : TimerController
    {
        [Header("References")] 
        public Button OpenButton;
        public Text TimeText;
        public Text MatchesWonText;
        public ActiveAnimationController ActiveAnimationController;
        public Animator StarsAnimator;

        public bool PlayAnimation = false;

        [Header("Chest Timer Setup")] 
        public ChestID ChestID;
        public ChestSecondaryID ChestSecondaryID;
        /// <summary>
        /// Star count at which the chest becomes claimable; the counter is clamped to this value
        /// and shown as the denominator of the star text.
        /// </summary>
        public int StarsToUnlock = 100;

        /// <summary>
        /// Cooldown after a claim, in hours; OnOpenClicked converts it to seconds.
        /// </summary>
        public int HoursBetweenOpening = 24;

        public float DelayBetweenStarAnims = 0.5f;

        /// <summary>
        /// Stars added by the most recent counted gain, from 1 to 3; StarsAnim reads it to pick the
        /// animator parameter, and it keeps its value until the next gain.
        /// </summary>
        private int _starsGot;
        
        protected override void Start()
        {
            base.Start();
            // Passing false means a gain found here is not written to the text at once;
            // PlayAnimation is raised instead.
            UpdateStarStats(false);

        }

        protected override void OnEnable()
        {
            base.OnEnable();            
            if (OpenButton != null)
            {
                OpenButton.onClick.AddListener(OnOpenClicked);
            }

            // If the campaign manager does not exist yet, no star updates arrive while this is
            // enabled, and only the check from Start counts stars.
            if (SoccerCampaignsManager.Instance != null)
            {
                SoccerCampaignsManager.Instance.OnDataChangeEvent += OnDataChangeEvent;
            }            
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            if (OpenButton != null)
            {
                OpenButton.onClick.RemoveListener(OnOpenClicked);
            }

            if (SoccerCampaignsManager.Instance != null)
            {
                SoccerCampaignsManager.Instance.OnDataChangeEvent -= OnDataChangeEvent;
            }
        }

        private void OnDataChangeEvent(CampaignGlobalChangeType changeType)
        {
            if (changeType == CampaignGlobalChangeType.TotalStars)
            {                
                // Star changes raised while this is enabled update the text immediately instead of
                // going through the animation path.
                UpdateStarStats(true);
            }
        }

        private void UpdateStarStats(bool updateFromEditor = false)
        {
            SetText(GlobalData.StatsData.ChestStars);
            // A zero baseline is treated as unset: the current campaign total is recorded and
            // nothing is counted this time, so stars earned before the first check never reach the
            // chest.
            if (CampaignGlobalSO.StarsAtLastCheck == 0)
            {
                CampaignGlobalSO.StarsAtLastCheck = SoccerCampaignsManager.Instance.GetTotalStarsUnlocked();
            }
            else if (CampaignGlobalSO.StarsAtLastCheck < SoccerCampaignsManager.Instance.GetTotalStarsUnlocked()
                     && GlobalData.StatsData.ChestStars < StarsToUnlock)
            {
                // Gains are counted only when the campaign total has risen and the chest is not
                // yet full. Example: baseline 10, total 15 and counter 98 of 100 give min(5, 3) =
                // 3 stars, and the counter becomes min(101, 100) = 100.
                _starsGot = Mathf.Min(SoccerCampaignsManager.Instance.GetTotalStarsUnlocked() -
                                      CampaignGlobalSO.StarsAtLastCheck, 3); // The limit is 3
                GlobalData.StatsData.ChestStars = Mathf.Min(GlobalData.StatsData.ChestStars + _starsGot, StarsToUnlock);
                GlobalData.StatsDS.Save();
                // The baseline moves to the new total so the same stars are not counted twice.
                // While the counter is full this branch is skipped and the baseline stays put, so
                // stars earned meanwhile are counted, up to 3, at the first check after a claim.
                CampaignGlobalSO.StarsAtLastCheck = SoccerCampaignsManager.Instance.GetTotalStarsUnlocked();
                if (updateFromEditor)
                {
                    SetText(GlobalData.StatsData.ChestStars);
                }
                else
                {
                    // The visible text keeps the old count until CommitValue writes the stored
                    // value.
                    PlayAnimation = true;
                }
            }

            // Re-applies the UI for the current state, since a gain may have just filled the
            // counter.
            OnStateChange(State);
        }

        public override void UpdateTime()
        {
            // Shows the remaining time of the current timer in the TimerManager's duration format.
            TimeText.text = Singleton<TimerManager>.Instance.tm.GetTimerExpirationDurationFormat(CurrentTimerInfo);

        }

        public void StarsAnim()
        {
            if (_starsGot > 0 && StarsAnimator != null)
            {
                StarsAnimator.gameObject.SetActive(true);
                // The animator bool is named by the gain written as text, so because of the cap of
                // 3 it is "1", "2" or "3".
                StarsAnimator.SetBool(_starsGot.ToString(), true);
            }            
        }

        public void CommitValue()
        {
            SetText(GlobalData.StatsData.ChestStars);
            PlayAnimation = false;
        }

        protected override void OnStateChange(TimerState newState)
        {
            switch (newState)
            {
                case TimerState.Undefined:
                case TimerState.NotRunning:
                case TimerState.Expired:
                {
                    // The claim UI appears only when the counter is full; otherwise the star count
                    // shows. The time text stays hidden in both cases because no cooldown is
                    // running.
                    if (GlobalData.StatsData.ChestStars >= StarsToUnlock)
                    {
                        if (OpenButton != null)
                        {
                            OpenButton.gameObject.SetActive(true);
                        }

                        if (TimeText != null)
                        {
                            TimeText.gameObject.SetActive(false);
                        }

                        if (MatchesWonText != null)
                        {
                            MatchesWonText.gameObject.SetActive(false);
                        }

                        if (ActiveAnimationController != null)
                        {
                            ActiveAnimationController.IsActive = true;
                        }
                    }
                    else
                    {
                        if (OpenButton != null)
                        {
                            OpenButton.gameObject.SetActive(false);
                        }

                        if (TimeText != null)
                        {
                            TimeText.gameObject.SetActive(false);
                        }

                        if (MatchesWonText != null)
                        {
                            MatchesWonText.gameObject.SetActive(true);
                        }

                        if (ActiveAnimationController != null)
                        {
                            ActiveAnimationController.IsActive = false;
                        }
                    }

                    break;
                }
                // During the cooldown the remaining time and the star count are both visible and
                // claiming is hidden; stars can still accumulate meanwhile.
                case TimerState.Running:
                {                    
                    if (OpenButton != null)
                    {
                        OpenButton.gameObject.SetActive(false);
                    }

                    if (TimeText != null)
                    {
                        TimeText.gameObject.SetActive(true);
                    }

                    if (MatchesWonText != null)
                    {
                        MatchesWonText.gameObject.SetActive(true);
                    }

                    if (ActiveAnimationController != null)
                    {
                        ActiveAnimationController.IsActive = false;
                    }

                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException("newState");
            }
        }

        private void OnOpenClicked()
        {
            // Ignores a click during the cooldown; the button itself is only activated by
            // OnStateChange when the counter is full.
            if (State == TimerState.Running) return;
            ClaimChest();
            // The default of 24 hours becomes 86400 seconds.
            StartTimer(HoursBetweenOpening * 3600); 
            
        }

        private void SetText(int stars)
        {
            // Example: 37 stars with the default threshold shows "37/100".
            MatchesWonText.text = string.Format("{0}/{1}", stars, StarsToUnlock);
        }

        private void ClaimChest()
        {
            // The chest is looked up from the configured IDs, and the claim window receives its
            // full ID; the counter is then reset to 0 and saved before the text is refreshed.
            Chest chestWon = SoccerCurrency.SoccerInstance.GetChest(ChestID, ChestSecondaryID);
            
            Singleton<WindowManager>.Instance.OpenWindow(
                WindowID.ClaimBriefcaseWindow, null, new ChestFullID(chestWon.ChestID, chestWon.SecondaryID),
                null, null);
            GlobalData.StatsData.ChestStars = 0;
            GlobalData.StatsDS.Save();
            SetText(0);
        }

    }
}
