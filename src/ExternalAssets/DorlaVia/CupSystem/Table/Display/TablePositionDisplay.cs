/*
 * Draws one line of a group table into whichever UI fields are assigned. OnEnable takes the table
 * from the subclass's GetTableSO, subscribes to its change signal and redraws. OnDisable
 * unsubscribes and drops the table. UpdateDisplay fetches the row sorted into Position and fills
 * the assigned text, icon and marker fields.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Table.Display
{
    /// <summary>
    /// One line of a table: the team at Position (0-based) with its matches, goals and points.
    /// Redraws when enabled and on every change of the table.
    /// </summary>
    public abstract class TablePositionDisplay : MonoBehaviour
    {
        public int Position;

        [Space(10)]
        public Text PositionText;
        public Image TeamIcon;
        public Text TeamNameText;
        public Text PlayedText;
        public Text GoalsText;
        public Text PointsText;

        /// <summary>
        /// Shown on the line of the player's team.
        /// </summary>
        public GameObject PlayerTeamGO;

        private TableSO _tableSO;

        protected abstract TableSO GetTableSO();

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
                // Cleared so that an UpdateDisplay call while disabled returns early rather than
                // drawing a table this object no longer listens to.
                _tableSO = null;
            }
        }

        public void UpdateDisplay()
        {
            // GetTableRow sorts a copy of all teams on every call, by points, goal difference,
            // goals scored, then group order. A Position outside the team count gives null.
            TableSO.TableTeam row = _tableSO != null ? _tableSO.GetTableRow(Position) : null;
            if (row == null)
            {
                // Nothing is cleared here, so the line keeps whatever it showed before.
                return;
            }

            if (PositionText != null)
            {
                // Position 0 shows "1".
                PositionText.text = (Position + 1).ToString();
            }

            // Null for an ID missing from the presets, which leaves the icon and name as they
            // were.
            TeamDefinition teamDefinition = TeamPresets.GetTeamDefinition(row.TeamID);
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

            if (PlayedText != null)
            {
                PlayedText.text = row.Played.ToString();
            }

            if (GoalsText != null)
            {
                // For example, 7 scored and 3 conceded shows "7:3".
                GoalsText.text = row.GoalsFor + ":" + row.GoalsAgainst;
            }

            if (PointsText != null)
            {
                PointsText.text = row.Points.ToString();
            }

            if (PlayerTeamGO != null)
            {
                PlayerTeamGO.SetActive(row.TeamID == _tableSO.PlayerTeam);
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
