/*
 * Static helpers that turn a card's quality from the Card cache into derived values: the shield
 * count, whether the selected card matches the best owned quality, and a pair of heights for
 * comparing two force values.
 */
using Assets.Scripts.Core;
using static Assets.Scripts.Data.GlobalData;

namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    public class CardQualityUtils
    {
        public static int GetPlayerQuality(CardID cardID)
        {
            Card card = Card.GetCachedCard(cardID);

            return card.GetQuality();
        }

        /// <summary>
        /// Also returns true when the selected card ties the best quality under a different ID, so
        /// any equally strong card counts as best.
        /// </summary>
        public static bool IsBestQualityOwnedCardSelected()
        {
            CardID bestQualityCardID = LeveledCardPresets.Instance.GetBestQualityOwnedCardID();
            CardID selectedCardID = CampaignGlobalData.CurrentLeveledCardID;

            if (bestQualityCardID == selectedCardID)
            {
                return true;
            }

            Card bestQualityCard = Card.GetCachedCard(bestQualityCardID);
            Card selectedCard = Card.GetCachedCard(selectedCardID);

            if (bestQualityCard.GetQuality() == selectedCard.GetQuality())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Integer division floors the quality per 100. Example: quality 250 gives 1 + 2 = 3
        /// shields, and 99 gives 1.
        /// </summary>
        public static int GetPlayerMaxShields(CardID cardID)
        {
            return 1 + GetPlayerQuality(cardID) / 100;
        }

        /// <summary>
        /// Splits the height range around its midpoint by the clipped difference of the two forces.
        /// Example: forces 150 and 100, limit 100, range 0 to 1 give difference 50, normalized 0.5,
        /// half range 0.5, so x = 0.25 and y = 0.75. Equal forces give both values at the midpoint.
        /// </summary>
        public static UnityEngine.Vector2 QualityToBrankaHeights(int force1, int force2, int forceClippingLimit, float minHeight = 0f, float maxHeight = 1f)
        {
            var qualityHeights = new UnityEngine.Vector2();

            int difference = force1 - force2;

            int sign = difference > 0 ? 1 : -1;

            int absoluteDifference = UnityEngine.Mathf.Abs(difference);

            if (absoluteDifference > forceClippingLimit)
            {
                absoluteDifference = forceClippingLimit;
            }

            float forceDifferenceNormalized = (float)absoluteDifference / forceClippingLimit;

            float totalAvailableHeight = maxHeight - minHeight;

            float halfAvailableHeight = totalAvailableHeight / 2;

            float middleHeight = minHeight + halfAvailableHeight;

            qualityHeights.x = middleHeight - halfAvailableHeight * forceDifferenceNormalized * sign;
            qualityHeights.y = middleHeight + halfAvailableHeight * forceDifferenceNormalized * sign;

            return qualityHeights;
        }
    }
}
