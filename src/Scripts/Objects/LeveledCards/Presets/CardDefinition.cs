using System;
using Assets.Scripts.Objects.Ability;
using Assets.Scripts.Objects.LeveledCards.Stats;
using Assets.Scripts.Utils.I2Utils;

namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    /// <summary>
    /// One card of the collection as LeveledCardPresets holds it: the animal, its rarity and class,
    /// the campaign that unlocks it, its look, its name term, its ability and its base physics.
    /// </summary>
    [Serializable]
    public class CardDefinition
    {
        public CardID CardID;

        public PlayerRarityTag RarityTag;
        public PlayerClassTag ClassTag;

        /// <summary>
        /// The campaign whose start unlocks this card (see CardUtils.UnlockCardsForNewCampaign).
        /// </summary>
        public int AvailableFromCampaign;

        public PlayerAvatarDefinition AvatarDefinition = new PlayerAvatarDefinition();

        public I2TermSelector NameTerm = new I2TermSelector();

        public AbilityType DefaultAbility;

        /// <summary>
        /// Physics of the card at level 1; PlayerStats copies it and folds the level in.
        /// </summary>
        public PlayerStats BaseStats = new PlayerStats();

        public string GetLocalizedName()
        {
            return NameTerm.GetTranslation();
        }
    }
}
