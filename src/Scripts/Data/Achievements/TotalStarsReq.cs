/*
 * Requirement asset whose tracked number is the total of unlocked campaign stars, taken from
 * ACampaignsManager.MainManager. While no main manager exists, SourceValue returns -1. The
 * constructor only forwards its rule and values to AIntRequirement.
 */
using Assets.Scripts.Core.Unlockables;
using Assets.Scripts.Core.Unlockables.Requirements;
using Assets.ExternalAssets.DorlaVia.CampaignSystem;
using UnityEngine;

namespace Assets.Scripts.Data.Achievements
{
    [CreateAssetMenu(fileName = "TotalStarsReq", menuName = "DorlaVia/Requirements/Total Stars")]
    public class TotalStarsReq : AIntRequirement
    {
        public TotalStarsReq(NumberActivationRule activationRule, int activationVal = 0, int startVal = 0) : base(activationRule, activationVal, startVal)
        {
        }

        public override int SourceValue
        {
            get { return (ACampaignsManager.MainManager != null 
                ? ACampaignsManager.MainManager.GetTotalStarsUnlocked()
                : -1); }
        }
    }
}
