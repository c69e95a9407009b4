/*
 * Singleton holding the card definitions configured in the inspector, together with the sprites,
 * colors and localization terms for each rarity, class and ability. Initialize builds a
 * CardID-to-definition dictionary and a list of IDs from the serialized array. Lookups by rarity
 * or class switch over the enum values and throw for any other value. The counting and owned-card
 * queries walk the definitions in array order and read each card's progress from the CardData or
 * Card cache.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.Ability;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Utils.I2Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Objects.LeveledCards
{
    public class LeveledCardPresets : Singleton<LeveledCardPresets>
    {
        [SerializeField]
        private CardDefinition[] _cardDefinitions;

        /// <summary>
        /// Runtime-only copies built in Initialize; they are not serialized, so they start empty
        /// until Initialize runs.
        /// </summary>
        [NonSerialized]
        private List<CardID> _availableCardIDs;
        [NonSerialized]
        private readonly Dictionary<CardID, CardDefinition> _cardDictionary = new Dictionary<CardID, CardDefinition>();

        [Space(5)]
        public Sprite BkgForCommonCard;
        public Sprite BkgForRareCard;
        public Sprite BkgForEpicCard;
        public Sprite BkgForLegendaryCard;
        [Space(5)]
        public Color ColorForCommonCard;
        public Color ColorForRareCard;
        public Color ColorForEpicCard;
        public Color ColorForLegendaryCard;

        [Space(5)]
        public Sprite AttackerIcon;
        public Sprite DefenderIcon;
        public Sprite MidfielderIcon;
        public Sprite GoalkeeperIcon;

        [Space(5)]
        public Sprite AbilityBootSprite;
        public Sprite AbilityBoxSprite;
        public Sprite AbilityFartSprite;
        public Sprite AbilityScorpionMagnetSprite;

        [Space(5)]
        public I2TermSelector AttackerTerm;
        public I2TermSelector DefenderTerm;
        public I2TermSelector MidfielderTerm;
        public I2TermSelector GoalKeeperTerm;

        [Space(5)]
        public I2TermSelector CommonTerm;
        public I2TermSelector RareTerm;
        public I2TermSelector EpicTerm;
        public I2TermSelector LegendaryTerm;

        /// <summary>
        /// Returns the serialized array itself (or null if unset); callers receive the live array,
        /// not a copy.
        /// </summary>
        public CardDefinition[] CardDefinitions
        {
            get
            {
                return _cardDefinitions != null ? _cardDefinitions : null;
            }
        }

        /// <summary>
        /// Returns null for an ID with no definition, including any lookup made before Initialize
        /// fills the dictionary.
        /// </summary>
        public CardDefinition GetCardDefinition(CardID cardID)
        {
            CardDefinition definition;
            if (_cardDictionary.TryGetValue(cardID, out definition))
            {
                return definition;
            }

            return null;
        }

        public Sprite GetBackgroundSprite(PlayerRarityTag rarity)
        {
            switch (rarity)
            {
                case PlayerRarityTag.Common:
                    return BkgForCommonCard;
                case PlayerRarityTag.Rare:
                    return BkgForRareCard;
                case PlayerRarityTag.Epic:
                    return BkgForEpicCard;
                case PlayerRarityTag.Legendary:
                    return BkgForLegendaryCard;
                default:
                    throw new ArgumentOutOfRangeException("rarity");
            }
        }

        /// <summary>
        /// AbilityType.None maps to no sprite; other values outside the four abilities throw.
        /// </summary>
        public Sprite GetAbilitySprite(AbilityType abilityType)
        {
            switch (abilityType)
            {
                case AbilityType.None:
                    return null;

                case AbilityType.Boot:

                    return AbilityBootSprite;

                case AbilityType.Farts:

                    return AbilityFartSprite;

                case AbilityType.Boxer:

                    return AbilityBoxSprite;

                case AbilityType.ScorpionMagnet:

                    return AbilityScorpionMagnetSprite;

                default:
                    throw new ArgumentOutOfRangeException("abilityType");
            }
        }

        public Color GetBackgroundColor(PlayerRarityTag rarity)
        {
            switch (rarity)
            {
                case PlayerRarityTag.Common:
                    return ColorForCommonCard;
                case PlayerRarityTag.Rare:
                    return ColorForRareCard;
                case PlayerRarityTag.Epic:
                    return ColorForEpicCard;
                case PlayerRarityTag.Legendary:
                    return ColorForLegendaryCard;
                default:
                    throw new ArgumentOutOfRangeException("rarity");
            }
        }

        public Sprite GetPlayerClassSprite(PlayerClassTag playerClass)
        {
            switch (playerClass)
            {
                case PlayerClassTag.Attack:
                    return AttackerIcon;
                case PlayerClassTag.Defense:
                    return DefenderIcon;
                case PlayerClassTag.Midfielder:
                    return MidfielderIcon;
                case PlayerClassTag.GoalKeeper:
                    return GoalkeeperIcon;
                default:
                    throw new ArgumentOutOfRangeException("playerClass");
            }
        }

        public I2TermSelector GetPlayerClassTerm(PlayerClassTag playerClass)
        {
            switch (playerClass)
            {
                case PlayerClassTag.Attack:
                    return AttackerTerm;
                case PlayerClassTag.Defense:
                    return DefenderTerm;
                case PlayerClassTag.Midfielder:
                    return MidfielderTerm;
                case PlayerClassTag.GoalKeeper:
                    return GoalKeeperTerm;
                default:
                    throw new ArgumentOutOfRangeException("playerClass");
            }
        }

        public I2TermSelector GetPlayerRarityTerm(PlayerRarityTag playerRarity)
        {
            switch (playerRarity)
            {
                case PlayerRarityTag.Common:
                    return CommonTerm;
                case PlayerRarityTag.Rare:
                    return RareTerm;
                case PlayerRarityTag.Epic:
                    return EpicTerm;
                case PlayerRarityTag.Legendary:
                    return LegendaryTerm;
                default:
                    throw new ArgumentOutOfRangeException("playerRarity");
            }
        }

        /// <summary>
        /// Returns the same list instance built in Initialize, so a caller that changes it affects
        /// every other caller.
        /// </summary>
        public List<CardID> GetAllAvailableCardIDs()
        {
            return _availableCardIDs;
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each CardID may appear only once in the
        /// serialized definitions.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            _availableCardIDs = new List<CardID>(_cardDefinitions.Length);

            for (var i = 0; i < _cardDefinitions.Length; i++)
            {
                CardDefinition presetDefinition = _cardDefinitions[i];
                CardID cardId = presetDefinition.CardID;

                _cardDictionary.Add(cardId, presetDefinition);
                _availableCardIDs.Add(cardId);
            }
        }

        /// <summary>
        /// Counts definitions whose cached data is unlocked, reading the cache for every
        /// definition.
        /// </summary>
        public int GetNumOfUnlockedCards()
        {
            if (_cardDefinitions != null)
            {
                var num = 0;

                for (var i = 0; i < _cardDefinitions.Length; i++)
                {
                    CardID cardID = _cardDefinitions[i].CardID;

                    CardData cachedCardData = CardData.GetCachedCardData(cardID);

                    if (cachedCardData.Unlocked)
                    {
                        num++;
                    }
                }

                return num;
            }

            return 0;
        }

        /// <summary>
        /// Each ID is rebuilt from CardData.CardFullID through CardIDUtils.ToEnum, so a full ID
        /// missing from that table comes back as CardID.Undefined. Returns null when no definitions
        /// are set.
        /// </summary>
        public List<CardID> GetOwnedCards()
        {
            if (_cardDefinitions != null)
            {
                var cardIDs = new List<CardID>();

                for (var i = 0; i < _cardDefinitions.Length; i++)
                {
                    CardID definitionCardID = _cardDefinitions[i].CardID;

                    CardData cardData = CardData.GetCachedCardData(definitionCardID);

                    if (cardData.Owned)
                    {
                        cardIDs.Add(CardIDUtils.ToEnum(cardData.CardFullID));
                    }
                }

                return cardIDs;
            }

            return null;
        }

        /// <summary>
        /// Returns the first owned card in definition order, or CardID.Undefined if none is owned.
        /// </summary>
        public CardID GetFirstOwnedCard()
        {
            if (_cardDefinitions != null)
            {
                for (var i = 0; i < _cardDefinitions.Length; i++)
                {
                    CardID definitionCardID = _cardDefinitions[i].CardID;

                    CardData cardData = CardData.GetCachedCardData(definitionCardID);

                    if (cardData.Owned)
                    {
                        return CardIDUtils.ToEnum(cardData.CardFullID);
                    }
                }
            }

            return CardID.Undefined;
        }

        public int GetNumOfOwnedCards()
        {
            if (_cardDefinitions != null)
            {
                var num = 0;

                for (var i = 0; i < _cardDefinitions.Length; i++)
                {
                    CardID cardID = _cardDefinitions[i].CardID;

                    CardData cachedCardData = CardData.GetCachedCardData(cardID);

                    if (cachedCardData.Owned)
                    {
                        num++;
                    }
                }

                return num;
            }

            return 0;
        }

        /// <summary>
        /// Starting from quality -1 lets any owned card with a quality of 0 or more win the first
        /// comparison. Because the test is strictly greater, ties keep the earlier definition.
        /// Example: owned qualities 120, 150, 150 select the second card. With no owned card the
        /// result stays CardID.Undefined.
        /// </summary>
        public CardID GetBestQualityOwnedCardID()
        {
            CardID cardID = CardID.Undefined;

            if (_cardDefinitions != null)
            {
                var quality = -1;

                for (var i = 0; i < _cardDefinitions.Length; i++)
                {
                    CardID definitionCardID = _cardDefinitions[i].CardID;

                    Card card = Card.GetCachedCard(definitionCardID);

                    if (card.Data.Owned && card.GetQuality() > quality)
                    {
                        cardID = definitionCardID;
                        quality = card.GetQuality();
                    }
                }
            }

            return cardID;
        }
    }
}
