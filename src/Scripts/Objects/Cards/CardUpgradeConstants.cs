/*
 * Static tables and formulas for upgrading a card by one level: whether it can be upgraded, the
 * three currency items it needs, a cost figure and a duration. Each per-card overload reads the
 * saved level from CardData's cache and calls the (stars, level) overload. That overload targets
 * level plus one and clamps stars to 1..5 and the target level to 1..50. Cost and time grow
 * linearly with the target level, while item amounts start from a per-star base and add a share
 * that rises every three levels.
 */
using System.Text;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Objects.Player.data;

namespace Assets.Scripts.Objects.Cards
{
    public class CardUpgradeConstants
    {
        /// <summary>
        /// Per-star cost bases, multiplied by the target level in UpgradeCost.
        /// </summary>
        public static int BaseCostStars1 = 250;
        public static int BaseCostStars2 = 500;
        public static int BaseCostStars3 = 750;
        public static int BaseCostStars4 = 1000;
        public static int BaseCostStars5 = 1250;

        /// <summary>
        /// Per-star time bases, multiplied by the target level in UpgradeTime.
        /// </summary>
        public static int BaseTimeStars1 = 10;
        public static int BaseTimeStars2 = 60;
        public static int BaseTimeStars3 = 120;
        public static int BaseTimeStars4 = 180;
        public static int BaseTimeStars5 = 240;

        public static int QualityAdditionPerLevel = 5;
        
        /// <summary>
        /// IsUpgradable stops at this level; the (stars, level) overloads clamp to a literal 50
        /// rather than reading this field.
        /// </summary>
        public static int MaxLevel = 50;
        
        /// <summary>
        /// A null ID or no cached data gives false; otherwise the card must be owned and below
        /// MaxLevel.
        /// </summary>
        public static bool IsUpgradable(CardID cardID)
        {
            if (cardID == null) 
                return false;

            CardData data = CardData.GetCachedCardData(cardID);
            if (data == null) 
                return false;

            return data.Owned && data.Level < MaxLevel;
        }
        
        public static CurrencyAmount[] UpgradeItems(CardID cardID)
        {
            if (cardID == null) 
                return null;

            CardData data = CardData.GetCachedCardData(cardID);
            if (data == null) 
                return null;

            return UpgradeItems(cardID.Stars, data.Level);
        }

        /// <summary>
        /// Example: 3 stars at current level 4 targets level 5. The bases are 9, 10 and 10;
        /// AddShiftedAmount(5) adds 1 to each, then case 5 adds 1 to items 0 and 2, giving 11, 11
        /// and 12.
        /// </summary>
        public static CurrencyAmount[] UpgradeItems(int stars, int currenctLevel)
        {
            // The clamp below prices current level 49 and above as level 50, and anything below 0
            // as level 1.
            currenctLevel += 1;
            CurrencyAmount[] upgradeItems = new CurrencyAmount[3];
            
            // With stars clamped, the switch always hits a case, so all three slots are filled
            // before AddShiftedAmount reads them.
            stars = MathHelper.Limit(stars, 1, 5);
            currenctLevel = MathHelper.Limit(currenctLevel, 1, 50);
            
            switch (stars)
            {
                case 1:
                    upgradeItems[0] = new CurrencyAmount(CurrencyID.Dumb1, 0);
                    upgradeItems[1] = new CurrencyAmount(CurrencyID.Spring1, 0);
                    upgradeItems[2] = new CurrencyAmount(CurrencyID.Wing1, 0);
                    break;
                case 2:
                    upgradeItems[0] = new CurrencyAmount(CurrencyID.Dumb1, 4);
                    upgradeItems[1] = new CurrencyAmount(CurrencyID.Spring1, 5);
                    upgradeItems[2] = new CurrencyAmount(CurrencyID.Wing1, 5);
                    break;
                case 3:
                    upgradeItems[0] = new CurrencyAmount(CurrencyID.Dumb1, 9);
                    upgradeItems[1] = new CurrencyAmount(CurrencyID.Spring1, 10);
                    upgradeItems[2] = new CurrencyAmount(CurrencyID.Wing1, 10);
                    break;
                case 4:
                    upgradeItems[0] = new CurrencyAmount(CurrencyID.Dumb1, 14);
                    upgradeItems[1] = new CurrencyAmount(CurrencyID.Spring1, 15);
                    upgradeItems[2] = new CurrencyAmount(CurrencyID.Wing1, 15);
                    break;
                case 5:
                    upgradeItems[0] = new CurrencyAmount(CurrencyID.Dumb1, 19);
                    upgradeItems[1] = new CurrencyAmount(CurrencyID.Spring1, 20);
                    upgradeItems[2] = new CurrencyAmount(CurrencyID.Wing1, 20);
                    break;
            }

            AddShiftedAmount(upgradeItems, currenctLevel);
            return upgradeItems;
        }

        /// <summary>
        /// Adds (amount-1)/3 to every item, then a bonus chosen by amount mod 9, so the bonus
        /// pattern repeats every nine levels. Example: amount 4 adds 1 to each item, then 1 more to
        /// item 1.
        /// </summary>
        private static void AddShiftedAmount(CurrencyAmount[] upgradeItems, int amount)
        {
            int leftAmount = amount%9;
            int sameAmountToAdd = (amount - 1)/3;

            upgradeItems[0].Value += sameAmountToAdd; 
            upgradeItems[1].Value += sameAmountToAdd; 
            upgradeItems[2].Value += sameAmountToAdd; 
            switch (leftAmount)
            {
                case 1:
                    upgradeItems[0].Value += 1;
                    break;
                case 2:
                    upgradeItems[1].Value += 1;
                    upgradeItems[2].Value += 1;
                    break;
                case 3:
                    upgradeItems[0].Value += 1;
                    upgradeItems[1].Value += 1;
                    upgradeItems[2].Value += 1;
                    break;
                case 4:
                    upgradeItems[1].Value += 1;
                    break;
                case 5:
                    upgradeItems[0].Value += 1;
                    upgradeItems[2].Value += 1;
                    break;
                case 6:
                    upgradeItems[0].Value += 1;
                    upgradeItems[1].Value += 1;
                    upgradeItems[2].Value += 1;
                    break;
                case 7:
                    upgradeItems[2].Value += 1;
                    break;
                case 8:
                    upgradeItems[0].Value += 1;
                    upgradeItems[1].Value += 1;
                    break;
                case 0:
                    upgradeItems[0].Value += 1;
                    upgradeItems[1].Value += 1;
                    upgradeItems[2].Value += 1;
                    break;
            }
        }

        public static string TestUpgradeItems(int stars)
        {
            StringBuilder builder = new StringBuilder(500);

            builder.Append(stars);
            builder.Append(" stars:\n");
            for (int i = 1; i <= 50; i++)
            {
                builder.Append(i + ":\t");

                CurrencyAmount[] items = UpgradeItems(stars, i);
                if (items.Length > 0)
                {
                    builder.Append(items[0].ToCustomString());
                    builder.Append(", ");
                }
                if (items.Length > 1)
                {
                    builder.Append(items[1].ToCustomString());
                    builder.Append(", ");
                }
                if (items.Length > 2)
                {
                    builder.Append(items[2].ToCustomString());
                    builder.Append(", ");
                }
                builder.Append("\n");
            }
            return builder.ToString();
        }
        
        /// <summary>
        /// A null ID or missing data yields the fixed 1000000 instead of a computed cost.
        /// </summary>
        public static int UpgradeCost(CardID cardID)
        {
            if (cardID == null) 
                return 1000000;

            CardData data = CardData.GetCachedCardData(cardID);
            if (data == null) 
                return 1000000;

            return UpgradeCost(cardID.Stars, data.Level);
        }

        /// <summary>
        /// Example: 2 stars at current level 9 gives 500 * 10 = 5000.
        /// </summary>
        public static int UpgradeCost(int stars, int currenctLevel)
        {
            currenctLevel += 1;
            stars = MathHelper.Limit(stars, 1, 5);
            currenctLevel = MathHelper.Limit(currenctLevel, 1, 50);
            switch (stars)
            {
                case 1:
                    return BaseCostStars1 * currenctLevel;
                case 2:
                    return BaseCostStars2 * currenctLevel;
                case 3:
                    return BaseCostStars3 * currenctLevel;
                case 4:
                    return BaseCostStars4 * currenctLevel;
                case 5:
                // After the clamp, only 5 reaches here; default just gives every path a return.
                default:
                    return BaseCostStars5 * currenctLevel;
            }
        }

        /// <summary>
        /// A null ID or missing data yields the fixed 1000000 instead of a computed time.
        /// </summary>
        public static int UpgradeTime(CardID cardID)
        {
            if (cardID == null) 
                return 1000000;

            CardData data = CardData.GetCachedCardData(cardID);
            if (data == null) 
                return 1000000;

            return UpgradeTime(cardID.Stars, data.Level);
        }

        /// <summary>
        /// Example: 1 star at current level 0 gives 10 * 1 = 10.
        /// </summary>
        public static int UpgradeTime(int stars, int currenctLevel)
        {
            currenctLevel += 1;
            stars = MathHelper.Limit(stars, 1, 5);
            currenctLevel = MathHelper.Limit(currenctLevel, 1, 50);
            switch (stars)
            {
                case 1:
                    return BaseTimeStars1 * currenctLevel;
                case 2:
                    return BaseTimeStars2 * currenctLevel;
                case 3:
                    return BaseTimeStars3 * currenctLevel;
                case 4:
                    return BaseTimeStars4 * currenctLevel;
                case 5:
                default:
                    return BaseTimeStars5 * currenctLevel;
            }
        }
    }
}
