using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Table.Display
{
    /// <summary>
    /// The player's match of one round (0-based): the opponent, then the score and the reward once
    /// it is played, or a mark while it is the round to play. Redraws when enabled and on every
    /// change of the table.
    /// </summary>
    public abstract class TableMatchPlayerDisplay : MonoBehaviour
    {
        public int Round;

        [Space(10)]
        public Image OpponentIcon;
        public Text OpponentNameText;

        /// <summary>
        /// The score from the player's side ("player : opponent"), shown once played.
        /// </summary>
        public Text ScoreText;

        /// <summary>
        /// Shown while this is the round to play.
        /// </summary>
        public GameObject CurrentMatchGO;

        public GameObject RewardGO;
        public CurrencyDisplay RewardCurrencyDisplay;

        private TableSO _tableSO;

        protected abstract TableSO GetTableSO();

        protected abstract CurrencyAmount GetReward(MatchResult matchResult);

        protected virtual void OnEnable()
        {
            _tableSO = GetTableSO();
            if (_tableSO != null)
            {
                _tableSO.OnChangeSignal.AddListener(OnTableChange);
            }

            UpdateDisplay();
        }

        protected virtual void OnDisable()
        {
            if (_tableSO != null)
            {
                _tableSO.OnChangeSignal.RemoveListener(OnTableChange);
                _tableSO = null;
            }
        }

        public void UpdateDisplay()
        {
            TableSO.TableMatch match = _tableSO != null ? _tableSO.GetPlayerMatch(Round) : null;
            if (match == null)
            {
                return;
            }

            bool playerIsTeam1 = match.Team1 == _tableSO.PlayerTeam;
            TeamDefinition opponent = TeamPresets.GetTeamDefinition(playerIsTeam1 ? match.Team2 : match.Team1);
            if (opponent != null)
            {
                if (OpponentIcon != null)
                {
                    OpponentIcon.sprite = opponent.TeamSprite;
                }

                if (OpponentNameText != null)
                {
                    OpponentNameText.text = opponent.NameTerm.GetTranslation();
                }
            }

            if (ScoreText != null)
            {
                ScoreText.gameObject.SetActive(match.Played);
                ScoreText.text = playerIsTeam1 ? match.Score1 + " : " + match.Score2 : match.Score2 + " : " + match.Score1;
            }

            if (CurrentMatchGO != null)
            {
                CurrentMatchGO.SetActive(!_tableSO.TableEnded && _tableSO.CurrentRound == Round);
            }

            if (RewardGO != null)
            {
                CurrencyAmount reward = match.Played ? GetReward(_tableSO.GetPlayerResult(Round)) : null;
                RewardGO.SetActive(reward != null && reward.Value > 0);
                if (reward != null && RewardCurrencyDisplay != null)
                {
                    RewardCurrencyDisplay.SetCurrency(reward);
                }
            }
        }

        #region Callbacks
        private void OnTableChange(TableSO tableSO)
        {
            UpdateDisplay();
        }
        #endregion
    }
}
