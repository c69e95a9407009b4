/*
 * Stat contract for a leveled card. Strength, jump and speed each follow one pattern: a settable
 * base value, upgrade count and upgrade cap, a settable maximum bonus, and read-only
 * single-upgrade bonus, current bonus and total. Health has only a base and a total.
 * AllStatsFromCardData fills the values from the card's data.
 */
using Assets.Scripts.Objects.LeveledCards.Presets;

namespace Assets.Scripts.Objects.LeveledCards.Stats
{
    public interface ICardBaseStats
    {
        void AllStatsFromCardData();

        //------------------------- STRENGTH PROPERTIES -----------------------------//


        float SingleStrengthUpgradeBonus { get; }


        float BaseStrength { get; set; }


        int MaxStrengthUpgrades { get; set; }


        float MaxStrengthBonus { get; set; }


        int StrengthUpgrades { get; set; }


        float StrengthBonus { get; }


        float StrengthTotal { get; }


        //------------------------- JUMP PROPERTIES -----------------------------//


        float SingleJumpUpgradeBonus { get; }

        float BaseJump { get; set; }


        int MaxJumpUpgrades { get; set; }


        float MaxJumpBonus { get; set; }


        int JumpUpgrades { get; set; }


        float JumpBonus { get; }


        float JumpTotal { get; }


        //------------------------- SPEED PROPERTIES -----------------------------//


        float SingleSpeedUpgradeBonus { get; }

        float BaseSpeed { get; set; }


        int MaxSpeedUpgrades { get; set; }


        float MaxSpeedBonus { get; set; }


        int SpeedUpgrades { get; set; }


        float SpeedBonus { get; }


        float SpeedTotal { get; }


        //------------------------- HEALTH PROPERTIES -----------------------------//

        float BaseHealth { get; set; }

        float HealthTotal { get; }


        /// <summary>
        /// Read-only identity and level of the card these stats describe.
        /// </summary>
        CardID CardID { get; }

        int CardLevel { get; }

        void Dispose();

    }
}
