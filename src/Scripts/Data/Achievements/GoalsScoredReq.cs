/*
 * Requirement asset whose tracked number is the scored-goals count, read from GlobalData.StatsData
 * on every access of SourceValue. The constructor only forwards its rule and values to
 * AIntRequirement.
 */
using Assets.Scripts.Core.Unlockables;
using Assets.Scripts.Core.Unlockables.Requirements;
using Assets.Scripts.Screens;
using UnityEngine;

namespace Assets.Scripts.Data.Achievements
{
    [CreateAssetMenu(fileName = "GoalsScoredReq", menuName = "DorlaVia/Requirements/Goals Scored")]
    public class GoalsScoredReq : AIntRequirement
    {
        public GoalsScoredReq(NumberActivationRule activationRule, int activationVal = 0, int startVal = 0) : base(activationRule, activationVal, startVal)
        {
        }

        public override int SourceValue
        {
            get { return GlobalData.StatsData.ScoredGoals; }
        }
    }
}
