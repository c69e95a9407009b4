/*
 * Serializable match record that adds a string MatchID to BasicMatchSO. The three-argument
 * constructor hands both team IDs to the base constructor.
 */
using System;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class MatchSO : BasicMatchSO
    {
        public string MatchID;

        public MatchSO() { }

        public MatchSO(string matchID)
        {
            MatchID = matchID;
        }

        public MatchSO(string matchID, string team1ID, string team2ID) : base(team1ID, team2ID)
        {
            MatchID = matchID;
        }
    }
}
