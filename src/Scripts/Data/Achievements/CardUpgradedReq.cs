/*
 * Requirement asset whose tracked number is the card-upgrade count, read from GlobalData.StatsData
 * on every access of SourceValue. The constructor only forwards its rule and values to
 * AIntRequirement.
 */
using UnityEngine;
using Assets.Scripts.Core.Unlockables;
using Assets.Scripts.Core.Unlockables.Requirements;
using Assets.Scripts.Screens;

namespace Assets.Scripts.Data.Achievements
{
    [CreateAssetMenu(fileName = "CardUpgradedReq", menuName = "DorlaVia/Requirements/Card Upgraded")]
    public class CardUpgradedReq : AIntRequirement
    {
        public CardUpgradedReq(NumberActivationRule activationRule, int activationVal = 0, int startVal = 0) : base(activationRule, activationVal, startVal)
        {
        }

        public override int SourceValue
        {
            get { return GlobalData.StatsData.CardUpgraded; }
        }
    }
}
