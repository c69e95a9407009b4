using System.Collections.Generic;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.LeveledCards.Presets;

namespace Assets.Scripts.Objects.LeveledCards
{
    /// <summary>
    /// A card of the collection: its saved data (CardData) together with its definition
    /// (LeveledCardPresets). One wrapper per CardID, shared by every caller.
    /// </summary>
    public class Card
    {
        private static Dictionary<CardID, Card> _cachedCards;

        private Card(CardID cardID)
        {
            CardID = cardID;
        }

        public CardID CardID { get; private set; }

        public CardData Data
        {
            get { return CardData.GetCachedCardData(CardID); }
        }

        /// <summary>
        /// Null when LeveledCardPresets has no definition for the card.
        /// </summary>
        public CardDefinition Definition
        {
            get { return LeveledCardPresets.Instance.GetCardDefinition(CardID); }
        }

        public static Card GetCachedCard(CardID cardID)
        {
            if (_cachedCards == null)
            {
                _cachedCards = new Dictionary<CardID, Card>();
            }

            Card card;
            if (!_cachedCards.TryGetValue(cardID, out card))
            {
                card = new Card(cardID);
                _cachedCards[cardID] = card;
            }

            return card;
        }

        /// <summary>
        /// The quality of the card at its current level; 0 for a card without a definition.
        /// </summary>
        public int GetQuality()
        {
            CardUpgradeConstants.LevelStats levelStats = CardUpgradeConstants.GetLevelStats(this);

            return levelStats != null ? levelStats.Quality : 0;
        }
    }
}
