/*
 * A singleton registry of every card definition, built once in Initialize. There, each
 * definition's inherited player data is refreshed, and its card ID is indexed by full ID and
 * grouped by star count. Lookups and random picks by stars read those indexes, so they find
 * nothing until Initialize has run. The counting and owned-card queries instead walk
 * CardDefinitions on each call and read each card's saved state through CardData's cache.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Objects.Player.data;
using Assets.Scripts.Objects.Player.presets;

namespace Assets.Scripts.Objects.Cards
{
    public class CardPresets : Singleton<CardPresets>
    {
        public PlayerPresets PlayerPresets;
        public CardDefinition[] CardDefinitions;

        /// <summary>
        /// Keyed by CardID.FullID. Dictionary.Add throws on a repeated key, so two definitions with
        /// the same player and stars make Initialize fail.
        /// </summary>
        [System.NonSerialized]
        private readonly Dictionary<string, CardDefinition> _playerDictionary = new Dictionary<string, CardDefinition>();

        /// <summary>
        /// Index 0 lists every card, and indexes 1 to 5 list the cards with that many stars. The
        /// field stays null until Initialize.
        /// </summary>
        [System.NonSerialized]
        private List<CardID>[] _availableCardIDs;

        /// <summary>
        /// The key is compared with full IDs (player string, "_*", stars), so a bare player string
        /// finds nothing.
        /// </summary>
        public CardDefinition GetCardDefinition(string playerID)
        {
            CardDefinition definition;
            return _playerDictionary.TryGetValue(playerID, out definition) ? definition : null;
        }

        public CardDefinition GetCardDefinition(CardID cardID)
        {
            CardDefinition definition;
            return _playerDictionary.TryGetValue(cardID.FullID, out definition) ? definition : null;
        }

        public List<CardID> GetAllAvailableCardIDs()
        {
            return _availableCardIDs != null ? _availableCardIDs[0] : null;
        }

        /// <summary>
        /// Counts outside 1..5 return null, so the all-cards list at index 0 is never returned
        /// here.
        /// </summary>
        public List<CardID> GetAvailableCardIDsWithStars(int starCount)
        {
            return _availableCardIDs != null && starCount > 0 && starCount <= 5 ? _availableCardIDs[starCount] : null;
        }

        /// <summary>
        /// Null when the star count is out of range or Initialize has not run.
        /// </summary>
        public CardID GetRandomCardIDWithStars(int starCount)
        {
            List<CardID> cardIDs = GetAvailableCardIDsWithStars(starCount);
            return cardIDs != null ? MathHelper.RandomItem(cardIDs) : null;
        }

        /// <summary>
        /// PlayerPresets is initialized first because UpdateInheriting fetches player definitions
        /// from this singleton's PlayerPresets.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            PlayerPresets.Initialize();

            _availableCardIDs = new List<CardID>[6]; //zero is all
            _availableCardIDs[0] = new List<CardID>(CardDefinitions.Length);
            for (int i = 1; i < 6; i++)
                _availableCardIDs[i] = new List<CardID>();

            for (int i = 0; i < CardDefinitions.Length; i++)
            {
                CardDefinition definition = CardDefinitions[i];
                definition.UpdateInheriting();
                CardID cardID = definition.CardID;
                _playerDictionary.Add(cardID.FullID, CardDefinitions[i]);
                
                _availableCardIDs[0].Add(cardID);
                // Stars must be 1..5 here or the index falls outside the array; the Range
                // attribute on the field only limits the inspector.
                _availableCardIDs[cardID.Stars].Add(cardID);
            }
        }

        public int GetNumOfUnlockedCards()
        {
            if (CardDefinitions != null)
            {
                int numOfUnlockedCards = 0;
                for (int i = 0; i < CardDefinitions.Length; i++)
                {
                    CardID cardID = CardDefinitions[i].CardID;
                    CardData data = CardData.GetCachedCardData(cardID);
                    if (data.Unlocked)
                        numOfUnlockedCards++;
                }

                return numOfUnlockedCards;
            }

            return 0;
        }

        /// <summary>
        /// Each owned card is rebuilt from its saved CardFullID, so the list holds new CardID
        /// instances. A saved ID that fails to parse adds a null entry.
        /// </summary>
        public List<CardID> GetOwnedCards()
        {
            if (CardDefinitions != null)
            {
                List<CardID> ids = new List<CardID>();

                for (int i = 0; i < CardDefinitions.Length; i++)
                {
                    CardID cardID = CardDefinitions[i].CardID;
                    CardData data = CardData.GetCachedCardData(cardID);
                    if (data.Owned)
                    {
                        ids.Add(CardID.GetNewFromFullIDIfValid(data.CardFullID));
                    }
                }

                return ids;
            }

            return null;
        }

        /// <summary>
        /// Searches in CardDefinitions order; null when nothing is owned or there are no
        /// definitions.
        /// </summary>
        public CardID GetFirstOwnedCard()
        {
            if (CardDefinitions != null)
            {
                for (int i = 0; i < CardDefinitions.Length; i++)
                {
                    CardID cardID = CardDefinitions[i].CardID;
                    CardData data = CardData.GetCachedCardData(cardID);
                    if (data.Owned)
                    {
                        return CardID.GetNewFromFullIDIfValid(data.CardFullID);
                    }
                }
            }

            return null;
        }

        public int GetNumOfOwnedCards()
        {
            if (CardDefinitions != null)
            {
                int numOfUnlockedCards = 0;
                for (int i = 0; i < CardDefinitions.Length; i++)
                {
                    CardID cardID = CardDefinitions[i].CardID;
                    CardData data = CardData.GetCachedCardData(cardID);
                    if (data.Owned)
                        numOfUnlockedCards++;
                }

                return numOfUnlockedCards;
            }

            return 0;
        }

        /// <summary>
        /// Cards with other star counts are skipped before their cached data is read.
        /// </summary>
        public int GetNumOfOwnedCards(int stars)
        {
            if (CardDefinitions != null)
            {
                int numOfUnlockedCards = 0;
                for (int i = 0; i < CardDefinitions.Length; i++)
                {
                    CardID cardID = CardDefinitions[i].CardID;
                    if(cardID.Stars != stars)
                        continue;

                    CardData data = CardData.GetCachedCardData(cardID);
                    if (data.Owned)
                        numOfUnlockedCards++;
                }

                return numOfUnlockedCards;
            }

            return 0;
        }

        /// <summary>
        /// Compares Card.GetQuality across owned cards. The strict comparison keeps the earliest
        /// definition on ties. A copy is returned so the caller cannot alter the definition's own
        /// ID.
        /// </summary>
        public CardID GetBestQualityOwnedCardID()
        {
            if (CardDefinitions != null)
            {
                // Starting below zero lets any owned card with quality 0 or more win the first
                // comparison.
                int bestQuality = -1;
                CardID bestQualityCardID = null;
                for (int i = 0; i < CardDefinitions.Length; i++)
                {
                    CardID cardID = CardDefinitions[i].CardID;
                    Card card = Card.GetCachedCard(cardID);
                    if (card.Data.Owned)
                    {
                        int cardQuality = card.GetQuality();
                        if (cardQuality > bestQuality)
                        {
                            bestQualityCardID = cardID;
                            bestQuality = cardQuality;
                        }
                    }
                }

                return bestQualityCardID == null ? null : bestQualityCardID.Copy();
            }

            return null;
        }
    }
}
