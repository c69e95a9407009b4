using System;
using System.Collections.Generic;
using Assets.Scripts.Objects.LeveledCards.Presets;

namespace Assets.Scripts.Objects.LeveledCards
{
    /// <summary>
    /// A number of copies of one card, as rewards hand them out.
    /// </summary>
    [Serializable]
    public class CardAmount
    {
        public CardID CardID;
        public int Value;

        public CardAmount()
        {
        }

        public CardAmount(CardID cardID, int value)
        {
            CardID = cardID;
            Value = value;
        }

        /// <summary>
        /// Adds the amount to the entry of the same card, or appends it when the list has none. A
        /// null amount (no card could be picked) adds nothing.
        /// </summary>
        public static void AddCardAmount(ref List<CardAmount> cardAmounts, CardAmount cardAmount)
        {
            if (cardAmount == null)
            {
                return;
            }

            if (cardAmounts == null)
            {
                cardAmounts = new List<CardAmount>();
            }

            CardAmount existing = cardAmounts.Find(x => x.CardID == cardAmount.CardID);

            if (existing != null)
            {
                existing.Value += cardAmount.Value;
            }
            else
            {
                cardAmounts.Add(new CardAmount(cardAmount.CardID, cardAmount.Value));
            }
        }
    }
}
