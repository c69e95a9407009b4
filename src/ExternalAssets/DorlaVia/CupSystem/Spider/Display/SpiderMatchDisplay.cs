/*
 * Draws one bracket match from a SpiderSO supplied by the subclass. While the component is enabled
 * it listens to that save's change signal and redraws on each change. A redraw looks the match up
 * by Series and Index, then fills in both teams, the score and the player marker.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Spider.Display
{
    /// <summary>
    /// One cell of the bracket: the match Index of Series (see SpiderSO), its two teams and the
    /// score once played. A cell whose match is not drawn yet is hidden. Redraws when enabled and
    /// on every change of the bracket.
    /// </summary>
    public abstract class SpiderMatchDisplay : MonoBehaviour
    {
        public int Series;
        public int Index;

        [Space(10)]
        public GameObject MatchGO;
        public Image Team1Icon;
        public Text Team1NameText;
        public Image Team2Icon;
        public Text Team2NameText;
        public Text ScoreText;

        /// <summary>
        /// Shown when the player's team plays in this match.
        /// </summary>
        public GameObject PlayerMatchGO;

        private SpiderSO _spiderSO;

        /// <summary>
        /// Called on every enable. A null result leaves the cell hidden, and no listener is added.
        /// </summary>
        protected abstract SpiderSO GetSpiderSO();

        protected virtual void OnEnable()
        {
            // The fetched instance is kept so that OnDisable removes the listener from the same
            // object, even if a later call would return another one.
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
                _spiderSO = null;
            }
        }

        public void UpdateDisplay()
        {
            SpiderSO.SpiderMatch match = _spiderSO != null ? _spiderSO.GetMatch(Series, Index) : null;
            if (MatchGO != null)
            {
                // MatchGO shows or hides the whole cell; the other widgets are still updated only
                // when a match exists.
                MatchGO.SetActive(match != null);
            }

            if (match == null)
            {
                return;
            }

            ShowTeam(match.Team1, Team1Icon, Team1NameText);
            ShowTeam(match.Team2, Team2Icon, Team2NameText);

            if (ScoreText != null)
            {
                ScoreText.gameObject.SetActive(match.Played);
                // The text is written even while hidden. Score1 is always Team1's side, for
                // example "2 : 1".
                ScoreText.text = match.Score1 + " : " + match.Score2;
            }

            if (PlayerMatchGO != null)
            {
                PlayerMatchGO.SetActive(match.HasTeam(_spiderSO.PlayerTeam));
            }
        }

        private void ShowTeam(string teamID, Image icon, Text nameText)
        {
            TeamDefinition teamDefinition = TeamPresets.GetTeamDefinition(teamID);
            // For an unknown team ID, the icon and name keep whatever they showed before.
            if (teamDefinition == null)
            {
                return;
            }

            if (icon != null)
            {
                icon.sprite = teamDefinition.TeamSprite;
            }

            if (nameText != null)
            {
                nameText.text = teamDefinition.NameTerm.GetTranslation();
            }
        }

        #region Callbacks
        /// <summary>
        /// The argument is ignored. The redraw reads the instance stored in OnEnable.
        /// </summary>
        private void OnSpiderChange(SpiderSO spiderSO)
        {
            UpdateDisplay();
        }
        #endregion
    }
}
