/*
 * Shows a season's unlocked star count and the maximum star count in two optional texts. The
 * maximum is matches times StarsPerLevel. SetProgressDisplay detaches from any previous season,
 * subscribes to the new season's completion requirement progress event, and redraws. Each later
 * progress event redraws again.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using UnityEngine;
using UnityEngine.UI;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.UnlockRequirement;
using Assets.Scripts.SoccerMatchManager;
using Assets.ExternalAssets.DorlaVia.CampaignSystem;

namespace Assets.Scripts.Screens.CampaignScreen
{
    public class CampaignProgressDisplay : MonoBehaviour
    {
        /// <summary>
        /// Multiplier for the required total. For example, 10 matches at 3 stars each shows "30".
        /// </summary>
        public int StarsPerLevel = 3;

        [Space(5)]
        public UnityEngine.UI.Text UnlockedStarsText;
        public UnityEngine.UI.Text RequiredStarsText;
        

        private ASeason _season;

        void Start()
        {
        }

        void Update()
        {
        }

        public void SetProgressDisplay(ASeason season)
        {
            // Unlink comes first, so switching seasons leaves no handler on the old requirement.
            // Passing null leaves the display detached, and UpdateView then leaves the old text in
            // place.
            Unlink();
            Link(season);
            UpdateView();
        }

        private void OnProgressChange()
        {
            UpdateView();
        }

        private void Link(ASeason season)
        {
            if(season == null)
            {
                return;
            }
            _season = season;
            _season.CompletionSeasonRequirement.OnProgressEvent += OnProgressChange;
        }

        private void Unlink()
        {
            if(_season != null)
            {
                _season.CompletionSeasonRequirement.OnProgressEvent -= OnProgressChange;
                _season = null;
            }
        }


        private void UpdateView()
        {
            if(_season == null)
            {
                return;
            }

            if(UnlockedStarsText != null)
            {
                UnlockedStarsText.text = _season.GetNumberOfUnlockedStars().ToString();
            }
            if(RequiredStarsText != null)
            {
                RequiredStarsText.text = (_season.GetNumOfMatches() * StarsPerLevel).ToString();
            }
        }
    }
}
