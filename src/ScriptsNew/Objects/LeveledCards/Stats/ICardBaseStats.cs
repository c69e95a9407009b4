/*
 * Describes a card's stats: settable base values, upgrade counts and upgrade caps for strength,
 * jump and speed, read-only per-upgrade, bonus and total figures, and base and total health.
 */
using Assets.ScriptsNew.Objects.LeveledCards.Presets;

namespace Assets.ScriptsNew.Objects.LeveledCards.Stats
{
    public interface ICardBaseStats
    {
        void AllStatsFromCardData();

        float SingleStrengthUpgradeBonus { get; }
        float SingleJumpUpgradeBonus { get; }
        float SingleSpeedUpgradeBonus { get; }
        
        float BaseStrength { get; set; }

        int MaxStrengthUpgrades { get; set; }
        float MaxStrengthBonus { get; set; }
        int StrengthUpgrades { get; set; }
        /// <summary>
        /// Bonus and total have no setter here, so callers of this interface cannot assign them
        /// directly.
        /// </summary>
        float StrengthBonus { get; }
        float StrengthTotal { get; }

        float BaseJump { get; set; }

        int MaxJumpUpgrades { get; set; }
        float MaxJumpBonus { get; set; }
        int JumpUpgrades { get; set; }
        float JumpBonus { get; }
        float JumpTotal { get; }

        float BaseSpeed { get; set; }

        int MaxSpeedUpgrades { get; set; }
        float MaxSpeedBonus { get; set; }
        int SpeedUpgrades { get; set; }
        float SpeedBonus { get; }
        float SpeedTotal { get; }

        float BaseHealth { get; set; }
        float HealthTotal { get; }
        CardID CardID { get; }
        /// <summary>
        /// Dispose is declared directly rather than through IDisposable, so a using statement
        /// cannot take this interface type.
        /// </summary>
        void Dispose();
    }
}
