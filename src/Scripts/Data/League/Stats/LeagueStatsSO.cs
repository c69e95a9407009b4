/*
 * Saved per-team medal counts for league play. They are kept as a serialized list and mirrored
 * into a dictionary keyed by team ID for lookup. The dictionary is rebuilt from the list in
 * OnInitialized, so both hold the same objects. GetTeamStat creates and registers an entry with
 * zero medals the first time a team ID is requested.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Saving;
using UnityEngine;

namespace Assets.Scripts.Data.League.Stats
{
    public class LeagueStatsSO : ASaveObject
    {
        [SerializeField]
        private List<LeagueTeamStat> teamStats;
        private Dictionary<string, LeagueTeamStat> teamStatsDictionary;

        public override void WriteDefaults()
        {
            teamStats = new List<LeagueTeamStat>(32);
            teamStatsDictionary = new Dictionary<string, LeagueTeamStat>(32);
        }

        protected internal override void OnInitialized()
        {
            base.OnInitialized();

            teamStatsDictionary = new Dictionary<string, LeagueTeamStat>(32);

            for (int i = 0; i < teamStats.Count; i++)
            {
                var teamStat = teamStats[i];
                // Dictionary.Add throws on a repeated key, so the saved list must not contain the
                // same team ID twice.
                teamStatsDictionary.Add(teamStat.TeamID, teamStat);
            }
        }

        public LeagueTeamStat GetTeamStat(string teamID)
        {
            // A null or empty ID, or a call made before the dictionary exists, returns null and
            // creates no entry.
            if (string.IsNullOrEmpty(teamID) || teamStatsDictionary == null)
            {
                return null;
            }

            LeagueTeamStat result;

            if (!teamStatsDictionary.TryGetValue(teamID, out result)) // there's no stat for this team ID yet
            {
                result = new LeagueTeamStat(teamID);

                // The new entry goes into both collections, so it is saved with the list and found
                // by later lookups.
                teamStats.Add(result);
                teamStatsDictionary.Add(teamID, result);
            }

            return result;
        }
    }


    [System.Serializable]
    public class LeagueTeamStat
    {
        public string TeamID;

        public int Gold;

        public int Silver;

        public int Bronze;

        public LeagueTeamStat() { }

        public LeagueTeamStat(string teamId)
        {
            TeamID = teamId;
        }
    }
}
