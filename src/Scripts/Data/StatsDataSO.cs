/*
 * Saved counters for the player's matches, goals, upgrades, lab experiments and chests, split into
 * overall and league figures. Most counters are plain public fields. Won matches go through
 * properties backed by serialized private fields. Every assignment to MatchesWon dispatches
 * SignalChestWonMatches, even when the value does not change, so WriteDefaults also fires it once.
 */
using Assets.Scripts.Core.Saving;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class StatsDataSO : ASaveObject
    {

        public int MatchesPlayed;

        [SerializeField]
        private int _matchesWon;

        public int MatchesLost;

        public int MatchesTied;


        public int CardUpgraded;

        public int ScoredGoals;

        public int ReceivedGoals;

        public int LabExperiments;

        public int ChestStars;

        /// <summary>
        /// LastChestTimeTicks and MatchesPlayedLeague are not touched by WriteDefaults.
        /// </summary>
        public long LastChestTimeTicks;

        public int MatchesPlayedLeague;

        public int ScoredGoalsLeague;

        public int ReceivedGoalsLeague;

        [SerializeField]
        private int _matchesWonLeague;

        /// <summary>
        /// The signal is created with the object and is readonly, so listeners stay attached for
        /// the object's life. Unity does not serialize it because it is private without
        /// SerializeField.
        /// </summary>
        private readonly Signal _signalChestWonMatches = new Signal();


        public int MatchesWon
        {
            get { return _matchesWon; }
            // Each set dispatches once, so an increment such as MatchesWon++ notifies listeners
            // once.
            set
            {
                _matchesWon = value;
                DispatchChestWonMatches();
            }
        }
        /// <summary>
        /// MatchesWonLeague only stores the value and dispatches nothing.
        /// </summary>
        public int MatchesWonLeague
        {
            get { return _matchesWonLeague; }
            set
            {
                _matchesWonLeague = value;
            }
        }



        public Signal SignalChestWonMatches
        {
            get { return _signalChestWonMatches; }
        }

        public override void WriteDefaults()
        {
            MatchesPlayed = 0;
            MatchesWon = 0;
            MatchesLost = 0;
            MatchesTied = 0;
            MatchesWonLeague = 0;
            ScoredGoalsLeague = 0; 
            ReceivedGoalsLeague = 0;
            CardUpgraded = 0;
            ScoredGoals = 0;
            ReceivedGoals = 0;
            LabExperiments = 0;
            ChestStars = 0;
        }

        private void DispatchChestWonMatches()
        {
            _signalChestWonMatches.Dispatch();
        }
    }
}
