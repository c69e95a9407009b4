using System;
using Assets.Scripts.Objects.LeveledCards.Presets;
using UnityEngine;

namespace Assets.Scripts.Objects.LeveledCards.Stats
{
    /// <summary>
    /// The physics of one player in a match: the card's base values (CardDefinition.BaseStats) with
    /// its level folded in, and the Speed, Jump and Kick boosts (power-ups) and handicaps (AI) applied
    /// on top. Each Get... call returns a new instance, so boosts set on one player touch no other.
    /// </summary>
    [Serializable]
    public class PlayerStats
    {
        #region Base values (serialized)

        [SerializeField] private float _strideAcceleration = 0.6f;
        [SerializeField] private float _strideMaxVelocity = 5f;
        [SerializeField] private float _jumpHeight = 450f;

        [SerializeField] private Vector2 _kickOrigin = new Vector2(0.4f, 0.2f);
        [SerializeField] private float _kickXReach = 2.2f;
        [SerializeField] private float _kickYReach = 0.9f;
        [SerializeField] private float _kickStrengthAtFullDistance = 0.6f;

        [SerializeField] private float _reflectKickStrength = 200f;
        [SerializeField] private float _reflectForwardScale = 1.2f;
        [SerializeField] private float _reflectBackwardScale = 0.8f;

        [SerializeField] private float _liftKickStrength = 150f;
        [SerializeField] private float _liftForwardScale = 1.2f;
        [SerializeField] private float _liftBackwardScale = 0.8f;
        [SerializeField] private Vector2 _noDistanceVector = new Vector2(0.3f, 1f);
        [SerializeField] private Vector2 _liftVectorDelta = new Vector2(0.4f, -0.4f);

        /// <summary>
        /// How much better speed, jump and kick are at the rarity's maximum level than at level 1
        /// (0.2 = 20 %); levels in between get their share.
        /// </summary>
        [SerializeField] private float _maxLevelBonus = 0.2f;

        #endregion

        #region Boosts and handicaps (1 = none)

        [NonSerialized] public float SpeedBoost = 1f;
        [NonSerialized] public float JumpBoost = 1f;
        [NonSerialized] public float KickBoost = 1f;

        [NonSerialized] public float SpeedHandicap = 1f;
        [NonSerialized] public float JumpHandicap = 1f;
        [NonSerialized] public float KickHandicap = 1f;

        [NonSerialized] private float _levelMultiplier = 1f;

        #endregion

        #region Values with level, boosts and handicaps

        public float StrideAcceleration
        {
            get { return _strideAcceleration * _levelMultiplier * SpeedBoost * SpeedHandicap; }
        }

        public float StrideMaxVelocity
        {
            get { return _strideMaxVelocity * _levelMultiplier * SpeedBoost * SpeedHandicap; }
        }

        public float JumpHeight
        {
            get { return _jumpHeight * _levelMultiplier * JumpBoost * JumpHandicap; }
        }

        public float ReflectKickStrength
        {
            get { return _reflectKickStrength * _levelMultiplier * KickBoost * KickHandicap; }
        }

        public float LiftKickStrength
        {
            get { return _liftKickStrength * _levelMultiplier * KickBoost * KickHandicap; }
        }

        #endregion

        #region Reach and direction

        public Vector2 KickOrigin { get { return _kickOrigin; } }
        public float KickXReach { get { return _kickXReach; } }
        public float KickYReach { get { return _kickYReach; } }
        public float KickStrengthAtFullDistance { get { return _kickStrengthAtFullDistance; } }
        public float ReflectForwardScale { get { return _reflectForwardScale; } }
        public float ReflectBackwardScale { get { return _reflectBackwardScale; } }
        public float LiftForwardScale { get { return _liftForwardScale; } }
        public float LiftBackwardScale { get { return _liftBackwardScale; } }
        public Vector2 NoDistanceVector { get { return _noDistanceVector; } }
        public Vector2 LiftVectorDelta { get { return _liftVectorDelta; } }

        #endregion

        /// <summary>
        /// The card's stats at its current level.
        /// </summary>
        public static PlayerStats GetWithCurrentBaseStats(CardID cardID)
        {
            Card card = Card.GetCachedCard(cardID);

            return Create(card, card.Data.Level);
        }

        /// <summary>
        /// The card's stats at level 1, whatever its level (the AI starts from these and sets its
        /// handicaps).
        /// </summary>
        public static PlayerStats GetCopyWithoutUpgrades(CardID cardID)
        {
            return Create(Card.GetCachedCard(cardID), 1);
        }

        /// <summary>
        /// A card without a definition gets the default values.
        /// </summary>
        private static PlayerStats Create(Card card, int level)
        {
            CardDefinition definition = card.Definition;

            var stats = definition != null && definition.BaseStats != null
                ? (PlayerStats)definition.BaseStats.MemberwiseClone()
                : new PlayerStats();

            stats.SpeedBoost = stats.JumpBoost = stats.KickBoost = 1f;
            stats.SpeedHandicap = stats.JumpHandicap = stats.KickHandicap = 1f;
            stats._levelMultiplier = 1f;

            if (definition != null && level > 1)
            {
                int maxLevel = GetMaxLevel(definition.RarityTag);
                float levelShare = Mathf.Min(1f, (float)(level - 1) / (maxLevel - 1));

                stats._levelMultiplier = 1f + stats._maxLevelBonus * levelShare;
            }

            return stats;
        }

        private static int GetMaxLevel(PlayerRarityTag rarity)
        {
            switch (rarity)
            {
                case PlayerRarityTag.Common:
                    return CardUpgradeConstants.CommonMaxLevel;
                case PlayerRarityTag.Rare:
                    return CardUpgradeConstants.RareMaxLevel;
                case PlayerRarityTag.Epic:
                    return CardUpgradeConstants.EpicMaxLevel;
                default:
                    return CardUpgradeConstants.LegendaryMaxLevel;
            }
        }
    }
}
