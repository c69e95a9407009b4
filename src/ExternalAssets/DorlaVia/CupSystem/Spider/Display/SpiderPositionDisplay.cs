/*
 * Shows the team at one of the top three places of a finished cup bracket. OnEnable takes the
 * bracket save from the subclass, listens to its change signal and draws at once; OnDisable stops
 * listening and drops the save, so the display follows the bracket only while active. Subclasses
 * draw the prize in UpdateReward.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core.Dough.View;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Spider.Display
{
    /// <summary>
    /// One place of the finished bracket (Position 1 to 3): the team that took it, and through
    /// UpdateReward the prize of that place. Redraws when enabled and on every change of the
    /// bracket.
    /// </summary>
    public abstract class SpiderPositionDisplay : MonoBehaviour
    {
        /// <summary>
        /// Only 1, 2 and 3 name a place; any other value looks up a null team ID.
        /// </summary>
        public int Position = 1;

        [Space(10)]
        public Image TeamIcon;
        public Text TeamNameText;

        public GameObject RewardGO;
        public CurrencyDisplay RewardCurrencyDisplay;

        private SpiderSO _spiderSO;

        protected abstract SpiderSO GetSpiderSO();

        /// <summary>
        /// Shows the prize of the place; does nothing here.
        /// </summary>
        protected virtual void UpdateReward(int position, string finalTeamID)
        {
        }

        protected virtual void OnEnable()
        {
            _spiderSO = GetSpiderSO();
            if (_spiderSO != null)
            {
                _spiderSO.OnChangeSignal.AddListener(OnSpiderChange);
            }

            UpdateDisplay();
        }

        protected virtual void OnDisable()
        {
            if (_spiderSO != null)
            {
                _spiderSO.OnChangeSignal.RemoveListener(OnSpiderChange);
                // Cleared so the next OnEnable fetches the save anew.
                _spiderSO = null;
            }
        }

        public void UpdateDisplay()
        {
            // Until the final and the third-place match are played nothing is drawn, so whatever
            // was shown before stays.
            if (_spiderSO == null || !_spiderSO.SpiderEnded)
            {
                return;
            }

            string teamID = GetTeamAtPosition();
            TeamDefinition teamDefinition = TeamPresets.GetTeamDefinition(teamID);
            // An unknown team leaves the icon and name as they were, but UpdateReward still runs.
            if (teamDefinition != null)
            {
                if (TeamIcon != null)
                {
                    TeamIcon.sprite = teamDefinition.TeamSprite;
                }

                if (TeamNameText != null)
                {
                    TeamNameText.text = teamDefinition.NameTerm.GetTranslation();
                }
            }

            UpdateReward(Position, teamID);
        }

        private string GetTeamAtPosition()
        {
            switch (Position)
            {
                // Final winner: a final of A 2-1 B puts A first and B second; place 3 is the
                // winner of the third-place match.
                case 1:
                    return _spiderSO.GetTeamAtFirstPlace();
                case 2:
                    return _spiderSO.GetTeamAtSecondPlace();
                case 3:
                    return _spiderSO.GetTeamAtThirdPlace();
                default:
                    return null;
            }
        }

        #region Callbacks
        /// <summary>
        /// Redraws from the stored save; the argument is not used.
        /// </summary>
        private void OnSpiderChange(SpiderSO spiderSO)
        {
            UpdateDisplay();
        }
        #endregion
    }
}
