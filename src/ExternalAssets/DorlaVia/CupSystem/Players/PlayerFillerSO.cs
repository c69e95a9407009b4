using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Saving;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Players
{
    /// <summary>
    /// Saved line-ups of the computer teams of a cup: four card string IDs per team, drawn once
    /// (LeagueCup.GetTeamPlayersWithAutofill) and kept for the whole cup.
    /// </summary>
    public class PlayerFillerSO : ASaveObject
    {
        [Serializable]
        public class TeamPlayers
        {
            public string TeamID;
            public string Player1;
            public string Player2;
            public string Player3;
            public string Player4;
        }

        [SerializeField]
        private List<TeamPlayers> _teamPlayers;

        /// <summary>
        /// Returns null when the team has no line-up yet.
        /// </summary>
        public TeamPlayers GetTeamPlayers(string teamID)
        {
            for (int i = 0; i < _teamPlayers.Count; i++)
            {
                if (_teamPlayers[i].TeamID == teamID)
                {
                    return _teamPlayers[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the team's line-up (replacing one it had) and saves when asked to.
        /// </summary>
        public TeamPlayers SaveCouple(string teamID, string player1, string player2, string player3, string player4, bool save)
        {
            TeamPlayers teamPlayers = GetTeamPlayers(teamID);
            if (teamPlayers == null)
            {
                teamPlayers = new TeamPlayers();
                teamPlayers.TeamID = teamID;
                _teamPlayers.Add(teamPlayers);
            }

            teamPlayers.Player1 = player1;
            teamPlayers.Player2 = player2;
            teamPlayers.Player3 = player3;
            teamPlayers.Player4 = player4;

            if (save)
            {
                Save();
            }

            return teamPlayers;
        }

        public override void WriteDefaults()
        {
            _teamPlayers = new List<TeamPlayers>();
        }
    }
}
