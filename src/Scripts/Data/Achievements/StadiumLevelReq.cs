/*
 * Requirement asset whose tracked number is the stadium's current level, fetched through
 * BuildingUtils.GetBuildingLevel on every access of SourceValue. The constructor only forwards its
 * activation rule and values to AIntRequirement.
 */
using Assets.Scripts.Core.Unlockables;
using Assets.Scripts.Core.Unlockables.Requirements;
using Assets.Scripts.Objects.Buldings;
using Assets.Scripts.Screens;
using Assets.Scripts.Screens.StadiumScreen;
using UnityEngine;

namespace Assets.Scripts.Data.Achievements
{
    [CreateAssetMenu(fileName = "StadiumLevelReq", menuName = "DorlaVia/Requirements/Stadium Level")]
    public class StadiumLevelReq : AIntRequirement
    {
        public StadiumLevelReq(NumberActivationRule activationRule, int activationVal = 0, int startVal = 0) : base(activationRule, activationVal, startVal)
        {
        }

        public override int SourceValue
        {
            get { return BuildingUtils.GetBuildingLevel(BuildingID.Stadium); }
        }
    }
}
