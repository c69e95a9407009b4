/*
 * Describes one star condition for a match as a condition kind plus an integer value.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using System;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem
{
    [Serializable]
    public class StarRequirement
    {
        public enum Requirement
        {
            Win,
            MinScoredGoals,

            MaxOpponentGoals,
        }

        public Requirement RequirementType;
        public int RequirementValue;
    }
}
