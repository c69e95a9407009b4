using System;
using System.Collections.Generic;
using Assets.Scripts.Objects.LeveledCards.Presets;
using UnityEngine;

namespace Assets.Scripts.Objects.LeveledCards.Reward
{
    /// <summary>
    /// A card reward rolled when it is given: a random unlocked card of the rarity, Min to Max
    /// copies (both included).
    /// </summary>
    [Serializable]
    public class RandomCardAmount
    {
        public PlayerRarityTag Rarity;
        public int Min = 1;
        public int Max = 1;

        /// <summary>
        /// Null when no unlocked card of the rarity exists.
        /// </summary>
        public CardAmount GenerateCardAmount()
        {
            CardID cardID = CardUtils.GetCardWithRarity(Rarity);

            if (cardID == CardID.Undefined)
            {
                return null;
            }

            return new CardAmount(cardID, UnityEngine.Random.Range(Min, Max + 1));
        }

        public void GenerateCardAmount(ref List<CardAmount> cardAmounts)
        {
            CardAmount.AddCardAmount(ref cardAmounts, GenerateCardAmount());
        }
    }
}
