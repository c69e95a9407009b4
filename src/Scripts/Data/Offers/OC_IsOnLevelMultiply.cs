using Assets.Scripts.Core.Dough.Rewarding;
using UnityEngine;

namespace Assets.Scripts.Data.Offers
{
    /// <summary>
    /// Condition fulfilled when the number of played matches is a multiple of the given number
    /// </summary>
    [CreateAssetMenu(fileName = "OC_IsOnLevelMultiply", menuName = "DorlaVia/OfferConditions/Is on the level multiply")]
    public class OC_IsOnLevelMultiply : OfferCondition
    {

        public int LevelMultiply = 5;

        #region Overrides of OfferCondition

        public override bool CheckCondition()
        {

            // With the default 5 this passes at 0, 5, 10 and so on, so zero played also passes; a
            // LevelMultiply of 0 throws.
            if (GlobalData.StatsData.MatchesPlayed % LevelMultiply == 0)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
