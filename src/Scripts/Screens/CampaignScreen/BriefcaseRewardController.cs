/*
 * Shows one reward from a season's reward list in a briefcase view and lets the player claim it.
 * Assigning Season subscribes to that season's global change signal and refreshes at once; later
 * star, unlock and claim changes refresh again. Each refresh picks a reward with
 * GetRewardToDisplay, stores it in _currentReward, and updates the view and the optional stars
 * hint from it. While the component is enabled, clicks on the view claim _currentReward if its
 * requirement is met and it is still unclaimed: its currency amounts are added, it is marked
 * claimed, and the season is saved.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Graphic.Rewards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Screens.CampaignScreen;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Screens.CampaignScreen
{
    public class BriefcaseRewardController : MonoBehaviour
    {

        /// <summary>
        /// Clicks are bound in OnEnable and unbound in OnDisable. If this is null, clicks are not
        /// handled and every refresh leaves the display unchanged.
        /// </summary>
        public UnlockableRewardView RewardView;
        /// <summary>
        /// Optional hint, driven through its Animator's "Created" bool and "Destroy" trigger, so an
        /// assigned hint object must carry an Animator.
        /// </summary>
        public GameObject GetStarsHint;

        /// <summary>
        /// Reward chosen by the most recent refresh. OnRewardClicked acts on this value, not on the
        /// list.
        /// </summary>
        private SeasonReward _currentReward;

        void OnEnable()
        {
            if (RewardView != null)
                RewardView.OnClickEvent += OnRewardClicked;
        }

        void OnDisable()
        {
            if (RewardView != null)
                RewardView.OnClickEvent -= OnRewardClicked;
        }

        private ASeason _season;
        /// <summary>
        /// The setter removes the listener from the previous season before adding one to the new
        /// season, so only one season drives this view. Assigning null only detaches. Assigning the
        /// same season again re-subscribes and refreshes.
        /// </summary>
        public ASeason Season {
            get
            {
                return _season;
            }
            set
            {
                if (_season != null)
                {
                    _season.GlobalChangeSignal.RemoveListener(OnCampaignDataChange);
                    _season = null;
                }
                if (value != null)
                {
                    _season = value;
                    _season.GlobalChangeSignal.AddListener(OnCampaignDataChange);
                    // Refresh at once, so the view matches the new season without waiting for a
                    // change signal.
                    OnRewardsDataChange(_season.GetCampaignRewards());
                }
            }
        }

        private void OnRewardClicked()
        {
            if(_currentReward.IsRequirementCompleted && !_currentReward.IsClaimed())
            {
                List<CurrencyAmount> currencyAmounts = new List<CurrencyAmount>();
                List<CardAmount> cardAmounts = new List<CardAmount>();
                // Amounts are generated into the two lists. Only the currency list is granted
                // below.
                _currentReward.Reward.ConditionalReward.GenerateRewards(ref currencyAmounts, ref cardAmounts, true);

                if(currencyAmounts.Count > 0)
                {
                    Currency.Instance.AddCurrencies(currencyAmounts, true);
                }
                _currentReward.SetClaimed(true);
                _season.Save();
            }
        }


        private void OnCampaignDataChange(ASeason season, CampaignGlobalChangeType changeType)
        {
            // Any other change type leaves the view as it is.
            if (changeType == CampaignGlobalChangeType.SeasonStars || changeType == CampaignGlobalChangeType.RewardUnlocked || changeType == CampaignGlobalChangeType.RewardClaimed)
            {
                OnRewardsDataChange(season.GetCampaignRewards());
            }
        }

        private void OnRewardsDataChange(List<SeasonReward> campaignRewards)
        {
            // An empty list gives null here, and the view and hint then keep their previous state.
            _currentReward = GetRewardToDisplay(campaignRewards);
            if (_currentReward != null && RewardView != null)
            {
                // Given the priority in GetRewardToDisplay, a claimed reward is picked only when
                // every reward is claimed. In that case the view and hint are hidden.
                if (_currentReward.IsClaimed())
                {
                    RewardView.gameObject.SetActive(false);
                    if(GetStarsHint != null)
                    {
                        GetStarsHint.SetActive(false);
                    }
                    return;
                }
                RewardView.gameObject.SetActive(true);
                RewardView.SetIcon(_currentReward.RewardIcon);
                RewardView.SetUnlockState(_currentReward.CompletionSeasonRequirement.StarsToUnlock, _currentReward.CompletionSeasonRequirement.CurrentStarsCount);
                RewardView.SetClaimable(_currentReward.IsRequirementCompleted && !_currentReward.IsClaimed());
                if(GetStarsHint != null)
                {

                    // The hint shows only while stars are still missing and the app has been
                    // opened fewer than 20 times. For example, on the 25th open the hint is never
                    // shown.
                    if (!_currentReward.IsRequirementCompleted && Assets.Scripts.Data.GlobalData.ApplicationData.AppOpenCount < 20 && !_currentReward.IsClaimed())
                    {
                        GetStarsHint.SetActive(true);
                        GetStarsHint.GetComponent<Animator>().SetBool("Created", true);
                    }
                    else if (GetStarsHint.activeInHierarchy)
                    {
                        GetStarsHint.GetComponent<Animator>().SetBool("Created", false);
                        GetStarsHint.GetComponent<Animator>().SetTrigger("Destroy");
                    }
                    else
                    {
                        GetStarsHint.SetActive(false);
                    }
                    
                }
            }
        }


        /// <summary>
        /// Priority order: a completed but unclaimed reward with the lowest StarsToUnlock comes
        /// first. Next is the unfinished reward with the highest Progress. Last is the claimed
        /// reward with the highest StarsToUnlock. An empty list returns null. Example: rewards at
        /// 10, 20 and 30 stars, with 10 claimed and 20 completed, return the 20 reward. Comparisons
        /// are strict, so on a tie the earlier reward in the list is kept.
        /// </summary>
        private SeasonReward GetRewardToDisplay(List<SeasonReward> campaignRewards)
        {
            SeasonReward closestunlocked = null;
            SeasonReward closestToUnlock = null;
            SeasonReward highestclaimed = null;
            for(int i = 0; i < campaignRewards.Count; i++)
            {
                SeasonReward reward = campaignRewards[i];
                if (reward.IsClaimed())
                {
                    if(highestclaimed == null)
                    {
                        highestclaimed = reward;
                    }
                    else if(highestclaimed.CompletionSeasonRequirement.StarsToUnlock < reward.CompletionSeasonRequirement.StarsToUnlock)
                    {
                        highestclaimed = reward;
                    }
                }
                else if (reward.IsRequirementCompleted)
                {
                    if (closestunlocked == null)
                    {
                        closestunlocked = reward;
                    }
                    else if (closestunlocked.CompletionSeasonRequirement.StarsToUnlock > reward.CompletionSeasonRequirement.StarsToUnlock)
                    {
                        closestunlocked = reward;
                    }
                }
                else
                {
                    if (closestToUnlock == null)
                    {
                        closestToUnlock = reward;
                    }
                    else if (closestToUnlock.CompletionSeasonRequirement.Progress < reward.CompletionSeasonRequirement.Progress)
                    {
                        closestToUnlock = reward;
                    }
                }
                
            }
            if(closestunlocked != null)
            {
                return closestunlocked;
            }
            if(closestToUnlock != null)
            {
                return closestToUnlock;
            }
            if(highestclaimed != null)
            {
                return highestclaimed;
            }
            return null;
        }
        
    }
}
