using System.Collections.Generic;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Teams
{
    /// <summary>
    /// Asset listing every cup team, loaded once from Resources and reached through the static
    /// methods; it also generates the results of the matches the player does not play.
    /// </summary>
    [CreateAssetMenu(fileName = "TeamPresets", menuName = "DorlaVia/League Cup/Team Presets")]
    public class TeamPresets : ScriptableObject
    {
        private const string ResourcePath = "Cup/TeamPresets";

        public List<TeamDefinition> Teams;

        private static TeamPresets _instance;

        private Dictionary<TeamID, TeamDefinition> _teamDictionary;

        public static TeamPresets Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<TeamPresets>(ResourcePath);
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns null for a team that is not in the presets (Undefined included).
        /// </summary>
        public static TeamDefinition GetTeamDefinition(TeamID teamID)
        {
            TeamPresets presets = Instance;
            if (presets == null)
            {
                Debug.LogError("[TeamPresets] " + ResourcePath + " not found!");
                return null;
            }

            if (presets._teamDictionary == null)
            {
                presets._teamDictionary = new Dictionary<TeamID, TeamDefinition>(presets.Teams.Count);
                for (int i = 0; i < presets.Teams.Count; i++)
                {
                    presets._teamDictionary[presets.Teams[i].TeamID] = presets.Teams[i];
                }
            }

            TeamDefinition teamDefinition;
            presets._teamDictionary.TryGetValue(teamID, out teamDefinition);
            return teamDefinition;
        }

        public static TeamDefinition GetTeamDefinition(string teamStringID)
        {
            return GetTeamDefinition(teamStringID.ToCupTeamID());
        }

        /// <summary>
        /// A random result of team1 against team2: up to maxGoals goals in all, each one scored by
        /// a side with the chance of its Skill against the other's. Without allowTie a level score
        /// is decided by one more goal drawn the same way (a shoot-out).
        /// </summary>
        public static GeneratedMatchResult GenerateResult(string team1, string team2, int maxGoals, bool allowTie)
        {
            float team1Chance = GetTeam1Chance(team1, team2);

            GeneratedMatchResult result = new GeneratedMatchResult();
            int goals = Random.Range(0, maxGoals + 1);
            for (int g = 0; g < goals; g++)
            {
                if (Random.value < team1Chance)
                {
                    result.Score1++;
                }
                else
                {
                    result.Score2++;
                }
            }

            if (!allowTie && result.Score1 == result.Score2)
            {
                DecideTie(team1, team2, ref result.Score1, ref result.Score2);
            }

            return result;
        }

        /// <summary>
        /// Adds the deciding goal to a level score, drawn by the teams' Skill.
        /// </summary>
        public static void DecideTie(string team1, string team2, ref int score1, ref int score2)
        {
            if (Random.value < GetTeam1Chance(team1, team2))
            {
                score1++;
            }
            else
            {
                score2++;
            }
        }

        /// <summary>
        /// Share of team1's Skill in both teams' Skill; an unknown team counts with Skill 1.
        /// </summary>
        private static float GetTeam1Chance(string team1, string team2)
        {
            TeamDefinition definition1 = GetTeamDefinition(team1);
            TeamDefinition definition2 = GetTeamDefinition(team2);
            float skill1 = definition1 != null ? definition1.Skill : 1f;
            float skill2 = definition2 != null ? definition2.Skill : 1f;

            return skill1 / (skill1 + skill2);
        }
    }
}
