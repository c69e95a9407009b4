using System;
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core.Saving;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Table
{
    /// <summary>
    /// Saved state of the championship's group stage: a single round robin of the group's teams,
    /// played round by round. Each round the player plays one match and the others are generated;
    /// a win and a tie score the points given to InitializeTable.
    /// </summary>
    public class TableSO : ASaveObject
    {
        #region Records

        /// <summary>
        /// One team's line of the table.
        /// </summary>
        [Serializable]
        public class TableTeam
        {
            public string TeamID;
            public int Played;
            public int Wins;
            public int Ties;
            public int Defeats;
            public int GoalsFor;
            public int GoalsAgainst;
            public int Points;

            public int GoalDifference
            {
                get { return GoalsFor - GoalsAgainst; }
            }
        }

        /// <summary>
        /// One scheduled match of the table (BasicMatch is not serializable).
        /// </summary>
        [Serializable]
        public class TableMatch
        {
            public int Round;
            public string Team1;
            public string Team2;
            public int Score1;
            public int Score2;
            public bool Played;
        }

        #endregion

        #region Data

        [SerializeField]
        private bool _initialized;
        [SerializeField]
        private bool _tableEnded;
        [SerializeField]
        private int _currentRound;
        [SerializeField]
        private int _rounds;
        [SerializeField]
        private string _playerTeam;
        [SerializeField]
        private int _tiePoints;
        [SerializeField]
        private int _winPoints;
        [SerializeField]
        private List<TableTeam> _teams;
        [SerializeField]
        private List<TableMatch> _matches;

        private readonly Signal<TableSO> _onChangeSignal = new Signal<TableSO>();

        #endregion

        #region Properties

        /// <summary>
        /// Dispatched when the table is created or a round is completed.
        /// </summary>
        public Signal<TableSO> OnChangeSignal
        {
            get { return _onChangeSignal; }
        }

        public bool Initialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// True once every round has been played.
        /// </summary>
        public bool TableEnded
        {
            get { return _tableEnded; }
        }

        /// <summary>
        /// The round to play next, from 0; equals Rounds once the table has ended.
        /// </summary>
        public int CurrentRound
        {
            get { return _currentRound; }
        }

        public int Rounds
        {
            get { return _rounds; }
        }

        public string PlayerTeam
        {
            get { return _playerTeam; }
        }

        public int TeamCount
        {
            get { return _teams.Count; }
        }

        #endregion

        #region Setup

        /// <summary>
        /// Starts a new table of the given teams; every team meets every other once. The rounds
        /// follow the circle method: the first team stays and the others rotate, so with 4 teams
        /// there are 3 rounds of 2 matches.
        /// </summary>
        public void InitializeTable(string[] teams, string playerTeam, int tiePoints, int winPoints)
        {
            _playerTeam = playerTeam;
            _tiePoints = tiePoints;
            _winPoints = winPoints;
            _currentRound = 0;
            _tableEnded = false;

            _teams = new List<TableTeam>(teams.Length);
            for (int i = 0; i < teams.Length; i++)
            {
                _teams.Add(new TableTeam { TeamID = teams[i] });
            }

            // An odd number of teams gets an empty slot: whoever meets it rests that round.
            List<string> rotation = new List<string>(teams);
            if (rotation.Count % 2 == 1)
            {
                rotation.Add(null);
            }

            _rounds = rotation.Count - 1;
            _matches = new List<TableMatch>();
            for (int round = 0; round < _rounds; round++)
            {
                for (int m = 0; m < rotation.Count / 2; m++)
                {
                    string team1 = rotation[m];
                    string team2 = rotation[rotation.Count - 1 - m];
                    if (team1 != null && team2 != null)
                    {
                        _matches.Add(new TableMatch { Round = round, Team1 = team1, Team2 = team2 });
                    }
                }

                // Rotate every team but the first one place on.
                string last = rotation[rotation.Count - 1];
                rotation.RemoveAt(rotation.Count - 1);
                rotation.Insert(1, last);
            }

            _initialized = true;

            OnChangeSignal.Dispatch(this);
        }

        public override void WriteDefaults()
        {
            _initialized = false;
            _tableEnded = false;
            _currentRound = 0;
            _rounds = 0;
            _playerTeam = null;
            _tiePoints = 0;
            _winPoints = 0;
            _teams = new List<TableTeam>();
            _matches = new List<TableMatch>();
        }

        #endregion

        #region Matches

        /// <summary>
        /// The player's match of the current round with the opponent as Team1 and the player as
        /// Team2; null when the table has ended or the player rests this round.
        /// </summary>
        public BasicMatch GetCurrentMatchForPlayer()
        {
            if (!_initialized || _tableEnded)
            {
                return null;
            }

            TableMatch match = GetPlayerMatch(_currentRound);
            if (match == null)
            {
                return null;
            }

            return new BasicMatch(GetOpponent(match, _playerTeam), _playerTeam);
        }

        /// <summary>
        /// Stores the result of the given match of the current round (its teams in either order),
        /// generates the results of the round's other matches with up to maxGoals goals, counts
        /// them into the table and moves on to the next round.
        /// </summary>
        public void CompleteCurrentMatch(BasicMatch match, int maxGoals)
        {
            if (!_initialized || _tableEnded)
            {
                Debug.LogError("[TableSO] CompleteCurrentMatch() - no round to complete!");
                return;
            }

            for (int i = 0; i < _matches.Count; i++)
            {
                TableMatch tableMatch = _matches[i];
                if (tableMatch.Round != _currentRound || tableMatch.Played)
                {
                    continue;
                }

                if (tableMatch.Team1 == match.Team1 && tableMatch.Team2 == match.Team2)
                {
                    SetResult(tableMatch, match.Score1, match.Score2);
                }
                else if (tableMatch.Team1 == match.Team2 && tableMatch.Team2 == match.Team1)
                {
                    SetResult(tableMatch, match.Score2, match.Score1);
                }
            }

            for (int i = 0; i < _matches.Count; i++)
            {
                TableMatch tableMatch = _matches[i];
                if (tableMatch.Round == _currentRound && !tableMatch.Played)
                {
                    GeneratedMatchResult result = TeamPresets.GenerateResult(tableMatch.Team1, tableMatch.Team2, maxGoals, true);
                    SetResult(tableMatch, result.Score1, result.Score2);
                }
            }

            _currentRound++;
            if (_currentRound >= _rounds)
            {
                _tableEnded = true;
            }

            OnChangeSignal.Dispatch(this);
        }

        private void SetResult(TableMatch match, int score1, int score2)
        {
            match.Score1 = score1;
            match.Score2 = score2;
            match.Played = true;

            AddResult(GetTeam(match.Team1), score1, score2);
            AddResult(GetTeam(match.Team2), score2, score1);
        }

        private void AddResult(TableTeam team, int goalsFor, int goalsAgainst)
        {
            team.Played++;
            team.GoalsFor += goalsFor;
            team.GoalsAgainst += goalsAgainst;

            if (goalsFor > goalsAgainst)
            {
                team.Wins++;
                team.Points += _winPoints;
            }
            else if (goalsFor == goalsAgainst)
            {
                team.Ties++;
                team.Points += _tiePoints;
            }
            else
            {
                team.Defeats++;
            }
        }

        private TableTeam GetTeam(string teamID)
        {
            for (int i = 0; i < _teams.Count; i++)
            {
                if (_teams[i].TeamID == teamID)
                {
                    return _teams[i];
                }
            }

            return null;
        }

        private static string GetOpponent(TableMatch match, string teamID)
        {
            return match.Team1 == teamID ? match.Team2 : match.Team1;
        }

        #endregion

        #region Table

        /// <summary>
        /// The team at the 0-based table position: by points, then goal difference, then goals
        /// scored, then the group's order. Null past the last position.
        /// </summary>
        public string GetTeamAtTablePosition(int position)
        {
            TableTeam row = GetTableRow(position);
            return row != null ? row.TeamID : null;
        }

        public TableTeam GetTableRow(int position)
        {
            List<TableTeam> sorted = GetSortedTeams();
            if (position < 0 || position >= sorted.Count)
            {
                return null;
            }

            return sorted[position];
        }

        private List<TableTeam> GetSortedTeams()
        {
            List<TableTeam> sorted = new List<TableTeam>(_teams);
            sorted.Sort((a, b) =>
            {
                int compare = b.Points.CompareTo(a.Points);
                if (compare == 0)
                {
                    compare = b.GoalDifference.CompareTo(a.GoalDifference);
                }
                if (compare == 0)
                {
                    compare = b.GoalsFor.CompareTo(a.GoalsFor);
                }
                if (compare == 0)
                {
                    compare = _teams.IndexOf(a).CompareTo(_teams.IndexOf(b));
                }
                return compare;
            });
            return sorted;
        }

        /// <summary>
        /// The player's match in the given round; null when the player rests or there is no such
        /// round.
        /// </summary>
        public TableMatch GetPlayerMatch(int round)
        {
            for (int i = 0; i < _matches.Count; i++)
            {
                TableMatch match = _matches[i];
                if (match.Round == round && (match.Team1 == _playerTeam || match.Team2 == _playerTeam))
                {
                    return match;
                }
            }

            return null;
        }

        /// <summary>
        /// The player's result in the given round; Undefined until that match is played.
        /// </summary>
        public MatchResult GetPlayerResult(int round)
        {
            TableMatch match = GetPlayerMatch(round);
            if (match == null || !match.Played)
            {
                return MatchResult.Undefined;
            }

            int playerScore = match.Team1 == _playerTeam ? match.Score1 : match.Score2;
            int opponentScore = match.Team1 == _playerTeam ? match.Score2 : match.Score1;
            if (playerScore > opponentScore)
            {
                return MatchResult.Victory;
            }

            return playerScore == opponentScore ? MatchResult.Tie : MatchResult.Defeat;
        }

        #endregion
    }
}
