/*
 * Requirement asset whose tracked number is the matches-won count, read from GlobalData.StatsData
 * on every access of SourceValue. The constructor only forwards its rule and values to
 * AIntRequirement.
 */
using Assets.Scripts.Core.Unlockables;
using Assets.Scripts.Core.Unlockables.Requirements;
using Assets.Scripts.Screens;
using UnityEngine;

namespace Assets.Scripts.Data.Achievements
{
    [CreateAssetMenu(fileName = "MatchesWonReq", menuName = "DorlaVia/Requirements/Matches Won")]
    public class MatchesWonReq : AIntRequirement
    {
        public MatchesWonReq(NumberActivationRule activationRule, int activationVal = 0, int startVal = 0) : base(activationRule, activationVal, startVal)
        {
        }

        public override int SourceValue
        {
            get { return GlobalData.StatsData.MatchesWon; }
        }
    }
}
