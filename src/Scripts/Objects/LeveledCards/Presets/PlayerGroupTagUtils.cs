/*
 * Maps each of the four rarity tags to a fixed lowercase string; any other value maps to
 * "undefined".
 */
namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    public class PlayerGroupTagUtils
    {
        public static string TagToString(PlayerRarityTag tag)
        {
            switch (tag)
            {
                case PlayerRarityTag.Common:
                    return "common";
                case PlayerRarityTag.Rare:
                    return "rare";
                case PlayerRarityTag.Epic:
                    return "epic";
                case PlayerRarityTag.Legendary:
                    return "legendary";

                default:
                    return "undefined";
            }
        }
    }
}
