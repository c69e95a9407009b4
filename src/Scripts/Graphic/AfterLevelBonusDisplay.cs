using Assets.Scripts.Core.Dough;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic
{
    /// <summary>
    /// The bonus part of the after-level window: coins for each goal scored, power-up collected,
    /// save, crossbar hit and ability used. The coins are added and saved at once, and each line
    /// shows its count and its coins.
    /// </summary>
    public class AfterLevelBonusDisplay : MonoBehaviour
    {
        [Header("Coins per bonus")]
        public int CoinsPerGoal = 10;
        public int CoinsPerPowerUp = 5;
        public int CoinsPerSave = 10;
        public int CoinsPerHit = 10;
        public int CoinsPerAbility = 5;

        [Header("Texts")]
        public Text GoalsText;
        public Text PowerUpsText;
        public Text SavesText;
        public Text HitsText;
        public Text AbilitiesText;
        public Text TotalText;

        public void RewardAndDisplayBonus(int goals, int powerUps, int saveBonus, int hitBonus, int abilityUsed)
        {
            int total = ShowBonus(GoalsText, goals, CoinsPerGoal)
                        + ShowBonus(PowerUpsText, powerUps, CoinsPerPowerUp)
                        + ShowBonus(SavesText, saveBonus, CoinsPerSave)
                        + ShowBonus(HitsText, hitBonus, CoinsPerHit)
                        + ShowBonus(AbilitiesText, abilityUsed, CoinsPerAbility);

            if (TotalText != null)
            {
                TotalText.text = total.ToString();
            }

            if (total > 0)
            {
                Currency.Instance.AddCurrency(new CurrencyAmount(CurrencyID.Coins, total));
                Currency.Instance.Save();
            }
        }

        /// <summary>
        /// Shows "count x coins" on the line and returns the line's coins.
        /// </summary>
        private int ShowBonus(Text text, int count, int coinsEach)
        {
            int coins = count * coinsEach;
            if (text != null)
            {
                text.text = count + " x " + coinsEach;
            }
            return coins;
        }
    }
}
