using System;
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core.Saving;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Spider
{
    /// <summary>
    /// Saved state of the championship's knock-out bracket ("spider") of 16 teams, played series
    /// by series: 0 the last sixteen, 1 the quarter-finals, 2 the semi-finals, 3 the final (match
    /// 0) with the match for third place (match 1). A match always has a winner.
    /// </summary>
    public class SpiderSO : ASaveObject
    {
        #region Records

        /// <summary>
        /// One match of the bracket (BasicMatch is not serializable).
        /// </summary>
        [Serializable]
        public class SpiderMatch
        {
            public int Series;
            public int Index;
            public string Team1;
            public string Team2;
            public int Score1;
            public int Score2;
            public bool Played;

            public string Winner
            {
                get { return Played ? (Score1 > Score2 ? Team1 : Team2) : null; }
            }

            public string Loser
            {
                get { return Played ? (Score1 > Score2 ? Team2 : Team1) : null; }
            }

            public bool HasTeam(string teamID)
            {
                return Team1 == teamID || Team2 == teamID;
            }
        }

        #endregion

        #region Constants

        public const string Layout16Players = "16players";

        public const int SeriesCount = 4;

        public const int FinalSeries = 3;

        /// <summary>
        /// The order of the 16 slots in the first series (slot 2i is the winner of group i, slot
        /// 2i+1 its runner-up): a group winner meets the runner-up of the neighbouring group, and
        /// two teams of one group can meet again only in the final.
        /// </summary>
        private static readonly int[] Layout16PlayersSeeds = new int[]
        {
            0, 3, 4, 7, 8, 11, 12, 15,
            2, 1, 6, 5, 10, 9, 14, 13
        };

        #endregion

        #region Data

        [SerializeField]
        private string _layout;
        [SerializeField]
        private string _playerTeam;
        [SerializeField]
        private int _currentSeries;
        [SerializeField]
        private bool _spiderEnded;
        [SerializeField]
        private List<SpiderMatch> _matches;

        private readonly Signal<SpiderSO> _onChangeSignal = new Signal<SpiderSO>();

        #endregion

        #region Properties

        /// <summary>
        /// Dispatched when the bracket is cleared, filled or a series is completed.
        /// </summary>
        public Signal<SpiderSO> OnChangeSignal
        {
            get { return _onChangeSignal; }
        }

        public bool SpiderEnded
        {
            get { return _spiderEnded; }
        }

        public int CurrentSeries
        {
            get { return _currentSeries; }
        }

        public string PlayerTeam
        {
            get { return _playerTeam; }
        }

        #endregion

        #region Setup

        public void ClearSpider()
        {
            WriteDefaults();
            OnChangeSignal.Dispatch(this);
        }

        /// <summary>
        /// Fills the first series from the 16 teams in the order of the layout, and saves.
        /// </summary>
        public void InitializeSpider(string layout, string[] teams, string playerTeam)
        {
            if (layout != Layout16Players || teams.Length != Layout16PlayersSeeds.Length)
            {
                Debug.LogError("[SpiderSO] InitializeSpider() - unknown layout " + layout + " for " + teams.Length + " teams!");
                return;
            }

            WriteDefaults();
            _layout = layout;
            _playerTeam = playerTeam;

            for (int i = 0; i < Layout16PlayersSeeds.Length / 2; i++)
            {
                _matches.Add(new SpiderMatch
                {
                    Series = 0,
                    Index = i,
                    Team1 = teams[Layout16PlayersSeeds[i * 2]],
                    Team2 = teams[Layout16PlayersSeeds[i * 2 + 1]]
                });
            }

            Save();
            OnChangeSignal.Dispatch(this);
        }

        public override void WriteDefaults()
        {
            _layout = null;
            _playerTeam = null;
            _currentSeries = 0;
            _spiderEnded = false;
            _matches = new List<SpiderMatch>();
        }

        #endregion

        #region Matches

        /// <summary>
        /// The team's match of the current series as stored (Team1, Team2); null when the team is
        /// out, or the bracket is empty or has ended.
        /// </summary>
        public BasicMatch GetCurrentSeriesMatchForTeam(string teamID)
        {
            SpiderMatch match = GetCurrentSpiderMatch(teamID);
            if (match == null)
            {
                return null;
            }

            return new BasicMatch(match.Team1, match.Team2);
        }

        /// <summary>
        /// The player's match of the current series with the opponent as Team1 and the player as
        /// Team2; null when the player is out.
        /// </summary>
        public BasicMatch GetCurrentMatchForPlayer()
        {
            SpiderMatch match = GetCurrentSpiderMatch(_playerTeam);
            if (match == null)
            {
                return null;
            }

            return new BasicMatch(match.Team1 == _playerTeam ? match.Team2 : match.Team1, _playerTeam);
        }

        /// <summary>
        /// Stores the result of the given match of the current series (its teams in either order;
        /// a level score is decided by a shoot-out), generates the series' other matches and builds
        /// the next series. Once the player is out the rest of the bracket is played out at once.
        /// </summary>
        public void CompleteCurrentSeriesWithResult(BasicMatch match, int maxGoals)
        {
            if (_spiderEnded || _matches.Count == 0)
            {
                Debug.LogError("[SpiderSO] CompleteCurrentSeriesWithResult() - no series to complete!");
                return;
            }

            for (int i = 0; i < _matches.Count; i++)
            {
                SpiderMatch spiderMatch = _matches[i];
                if (spiderMatch.Series != _currentSeries || spiderMatch.Played)
                {
                    continue;
                }

                int score1, score2;
                if (spiderMatch.Team1 == match.Team1 && spiderMatch.Team2 == match.Team2)
                {
                    score1 = match.Score1;
                    score2 = match.Score2;
                }
                else if (spiderMatch.Team1 == match.Team2 && spiderMatch.Team2 == match.Team1)
                {
                    score1 = match.Score2;
                    score2 = match.Score1;
                }
                else
                {
                    continue;
                }

                if (score1 == score2)
                {
                    TeamPresets.DecideTie(spiderMatch.Team1, spiderMatch.Team2, ref score1, ref score2);
                }

                spiderMatch.Score1 = score1;
                spiderMatch.Score2 = score2;
                spiderMatch.Played = true;
            }

            PlayCurrentSeries(maxGoals);

            if (!_spiderEnded && GetCurrentSpiderMatch(_playerTeam) == null)
            {
                CompleteSpider(maxGoals);
                return;
            }

            OnChangeSignal.Dispatch(this);
        }

        /// <summary>
        /// Generates every match left, up to the final, and saves.
        /// </summary>
        public void CompleteSpider(int maxGoals)
        {
            while (!_spiderEnded && _matches.Count > 0)
            {
                PlayCurrentSeries(maxGoals);
            }

            Save();
            OnChangeSignal.Dispatch(this);
        }

        /// <summary>
        /// Generates the unplayed matches of the current series and moves on to the next one.
        /// </summary>
        private void PlayCurrentSeries(int maxGoals)
        {
            List<SpiderMatch> series = GetSeries(_currentSeries);
            for (int i = 0; i < series.Count; i++)
            {
                if (!series[i].Played)
                {
                    GeneratedMatchResult result = TeamPresets.GenerateResult(series[i].Team1, series[i].Team2, maxGoals, false);
                    series[i].Score1 = result.Score1;
                    series[i].Score2 = result.Score2;
                    series[i].Played = true;
                }
            }

            if (_currentSeries >= FinalSeries)
            {
                _spiderEnded = true;
                return;
            }

            _currentSeries++;
            if (_currentSeries == FinalSeries)
            {
                // The semi-final winners meet in the final, the losers play for third place.
                _matches.Add(new SpiderMatch { Series = FinalSeries, Index = 0, Team1 = series[0].Winner, Team2 = series[1].Winner });
                _matches.Add(new SpiderMatch { Series = FinalSeries, Index = 1, Team1 = series[0].Loser, Team2 = series[1].Loser });
            }
            else
            {
                for (int i = 0; i < series.Count / 2; i++)
                {
                    _matches.Add(new SpiderMatch { Series = _currentSeries, Index = i, Team1 = series[i * 2].Winner, Team2 = series[i * 2 + 1].Winner });
                }
            }
        }

        private List<SpiderMatch> GetSeries(int series)
        {
            List<SpiderMatch> matches = new List<SpiderMatch>();
            for (int i = 0; i < _matches.Count; i++)
            {
                if (_matches[i].Series == series)
                {
                    matches.Add(_matches[i]);
                }
            }

            return matches;
        }

        private SpiderMatch GetCurrentSpiderMatch(string teamID)
        {
            if (_spiderEnded || string.IsNullOrEmpty(teamID))
            {
                return null;
            }

            for (int i = 0; i < _matches.Count; i++)
            {
                SpiderMatch match = _matches[i];
                if (match.Series == _currentSeries && !match.Played && match.HasTeam(teamID))
                {
                    return match;
                }
            }

            return null;
        }

        #endregion

        #region Places

        /// <summary>
        /// The match of the given series and index; null when it is not drawn yet.
        /// </summary>
        public SpiderMatch GetMatch(int series, int index)
        {
            for (int i = 0; i < _matches.Count; i++)
            {
                if (_matches[i].Series == series && _matches[i].Index == index)
                {
                    return _matches[i];
                }
            }

            return null;
        }

        public string GetTeamAtFirstPlace()
        {
            SpiderMatch final = GetMatch(FinalSeries, 0);
            return final != null ? final.Winner : null;
        }

        public string GetTeamAtSecondPlace()
        {
            SpiderMatch final = GetMatch(FinalSeries, 0);
            return final != null ? final.Loser : null;
        }

        public string GetTeamAtThirdPlace()
        {
            SpiderMatch thirdPlace = GetMatch(FinalSeries, 1);
            return thirdPlace != null ? thirdPlace.Winner : null;
        }

        /// <summary>
        /// The team's final place: 1 to 4 from the last series, 5 for a quarter-final loser, 9 for
        /// a loser of the last sixteen; 0 for a team not in the bracket or still playing.
        /// </summary>
        public int GetTeamPlace(string teamID)
        {
            if (string.IsNullOrEmpty(teamID))
            {
                return 0;
            }

            for (int i = 0; i < _matches.Count; i++)
            {
                SpiderMatch match = _matches[i];
                if (!match.HasTeam(teamID) || !match.Played)
                {
                    continue;
                }

                if (match.Series == FinalSeries)
                {
                    int place = match.Index == 0 ? 1 : 3;
                    return match.Winner == teamID ? place : place + 1;
                }

                // A semi-final loser still plays for third place.
                if (match.Loser == teamID && match.Series < FinalSeries - 1)
                {
                    return match.Series == 0 ? 9 : 5;
                }
            }

            return 0;
        }

        #endregion
    }
}
