/*
 * Offer condition that holds when the stored count of played matches equals any entry of Levels.
 * For Levels {3, 10} it is true only when MatchesPlayed is exactly 3 or 10. An empty array never
 * matches.
 */
using Assets.Scripts.Core.Dough.Rewarding;
using UnityEngine;

namespace Assets.Scripts.Data.Offers
{


    /// <summary>
    /// Condition fulfilled when the number of played matches is one of the given levels
    /// </summary>
    [CreateAssetMenu(fileName = "OC_IsOnGivenLevels", menuName = "DorlaVia/OfferConditions/Is on the given levels")]
    public class OC_IsOnGivenLevels : OfferCondition
    {
        public int[] Levels;

        public OC_IsOnGivenLevels()
        {

        }

        private void Start()
        {
        
        }

        private void Update()
        {
        
        }

        #region Overrides of OfferCondition

        public override bool CheckCondition()
        {
            // The scan returns on the first equal entry. Levels must be assigned, because a null
            // array throws when its Length is read.
            for (int i = 0; i < this.Levels.Length; i++)
            {
                if (Levels[i] == GlobalData.StatsData.MatchesPlayed)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
