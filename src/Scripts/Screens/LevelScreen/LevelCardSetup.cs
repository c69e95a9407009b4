/*
 * Serializable setup for one side of a match: how the player is controlled and by which brain and
 * AI preset, which card at what quality and level, the played position, the goal height ratio, and
 * the shield source and limits.
 */
using Assets.Scripts.AI.Soccer;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Objects.PowerUp;

namespace Assets.Scripts.Screens.LevelScreen
{
    [System.Serializable]
    public class LevelCardSetup
    {
        public PlayerControlType ControlType;
        public BaseSoccerBrain MainBrain;
        public AIPreset AIPreset = AIPreset.Default();

        public CardID CardID;
        public int Quality = 0;
        public int OriginalQuality = 0;
        public int Level = 0;

        public PlayerClassTag PlayedPosition;

        public float BrankaHeightRatio = 1;

        public ShieldDataProvider.ProviderType ShieldProviderType;
        public int ShieldPresetValue = 0;
        public int MaxShields = 0;
    }
}
