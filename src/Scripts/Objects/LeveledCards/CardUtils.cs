/*
 * Static helpers that read and change each card's progress in the CardData cache and then write it
 * to storage. Most operations look up the cached CardData for a CardID, change its Unlocked,
 * Owned, Level, NumOfCardsOwned or NewCard fields, and call LeveledCardsDS.Save; HintsDS.Save is
 * added when a new-card hint is raised. Batch operations defer their saves, then finish with a
 * single save and CardData.SignalNotifyChange.Dispatch. Random picks and availability checks walk
 * LeveledCardPresets.Instance.CardDefinitions, while the selected card and team slots live in
 * CampaignGlobalData and are saved through CampaignGlobalDS.
 */
using Assets.Scripts.Data.Cards;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Objects.LeveledCards.Presets;
using UnityEngine;

namespace Assets.Scripts.Objects.LeveledCards
{
    public class CardUtils
    {
        /// <summary>
        /// Unlocks every non-legendary card whose AvailableFromCampaign equals the given campaign,
        /// and any earlier card that is still locked. Example with unlockedCampaign 3: a card from
        /// campaign 3 is unlocked, a locked card from campaign 1 is unlocked too, and a card from
        /// campaign 4 stays as it is. Returns false only when there are no definitions.
        /// </summary>
        public static bool UnlockCardsForNewCampaign(int unlockedCampaign)
        {
            CardDefinition[] cardDefinitions = LeveledCardPresets.Instance.CardDefinitions;

            if (cardDefinitions != null)
            {
                for (var i = 0; i < cardDefinitions.Length; i++)
                {
                    CardDefinition definition = cardDefinitions[i];
                    CardData cardData = CardData.GetCachedCardData(definition.CardID);

                    // Cards with no cached data are skipped, and legendary cards are never
                    // unlocked by campaign progress.
                    if (cardData != null && definition.RarityTag != PlayerRarityTag.Legendary)
                    {
                        // && binds tighter than ||, so the check reads: same campaign, or (an
                        // earlier campaign and still locked).
                        if (definition.AvailableFromCampaign == unlockedCampaign ||
                            definition.AvailableFromCampaign < unlockedCampaign && !cardData.Unlocked)
                        {
                            cardData.Unlocked = true;
                        }
                    }
                }

                // The save and the change signal run even if no card changed, so listeners refresh
                // after every call.
                LeveledCardsDS.Save();
                CardData.SignalNotifyChange.Dispatch();

                return true;
            }

            return false;
        }



        //*************************//
        // Global Card Modificator
        //*************************//
        public static bool IsCardUnlocked(CardID cardID)
        {
            CardData cachedCardData = CardData.GetCachedCardData(cardID);

            return cachedCardData != null && cachedCardData.Unlocked;
        }

        public static bool IsCardLocked(CardID cardID)
        {
            return !IsCardUnlocked(cardID);
        }

        /// <summary>
        /// Saves at once but does not dispatch the change signal; callers that need a UI refresh
        /// must dispatch it, as UnlockAndAddCards does.
        /// </summary>
        public static bool UnlockCard(CardID cardID)
        {
            CardData cachedCardData = CardData.GetCachedCardData(cardID);

            if (cachedCardData != null)
            {
                cachedCardData.Unlocked = true;

                LeveledCardsDS.Save();

                return true;
            }

            return false;
        }

        public static bool LockCard(CardID cardID)
        {
            CardData cachedCardData = CardData.GetCachedCardData(cardID);

            if (cachedCardData != null)
            {
                cachedCardData.Unlocked = false;

                LeveledCardsDS.Save();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Resets ownership, level and count but leaves Unlocked untouched, so the card can be
        /// added again later.
        /// </summary>
        public static bool RemoveCards(CardID cardID)
        {
            CardData cachedCardData = CardData.GetCachedCardData(cardID);

            if (cachedCardData != null)
            {
                cachedCardData.Level = 0;
                cachedCardData.Owned = false;
                cachedCardData.NumOfCardsOwned = 0;

                LeveledCardsDS.Save();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds copies only to unlocked cards; a locked card returns false even though its data
        /// exists. Example: an unlocked card that is not yet owned, at level 0, given 3 copies
        /// becomes owned at level 1 with NumOfCardsOwned 3. With save false, the caller must
        /// persist the change later, for example through SaveData.
        /// </summary>
        public static bool AddCards(CardID cardID, int numOfCards, bool save = true)
        {
            CardData cachedCardData = CardData.GetCachedCardData(cardID);

            if (cachedCardData != null)
            {
                if (!cachedCardData.Unlocked)
                {
                    return false;
                }

                if (!cachedCardData.Owned)
                {
                    cachedCardData.Owned = true;

                    // The two default cards (Default "cat" and DefaultSecond "rabbit") become
                    // owned without being flagged as new and without raising the collection hint.
                    if (cardID != CardIDUtils.ToEnum(CardIDUtils.Default) &&
                        cardID != CardIDUtils.ToEnum(CardIDUtils.DefaultSecond))
                    {
                        cachedCardData.NewCard = true;
                        HintsData.NewPlayerInCollection = true;

                        if (save)
                        {
                            HintsDS.Save();
                        }
                    }
                }

                // Owning a card implies at least level 1; higher levels are kept.
                if (cachedCardData.Level < 1)
                {
                    cachedCardData.Level = 1;
                }

                // The count is added with no range check, so a negative numOfCards lowers it.
                cachedCardData.NumOfCardsOwned += numOfCards;

                if (save)
                {
                    LeveledCardsDS.Save();
                }

                return true;
            }

            return false;
        }

        public static void SaveData()
        {
            HintsDS.Save();
            LeveledCardsDS.Save();
        }

        /// <summary>
        /// UnlockCard runs before AddCards, so AddCards' unlocked check passes for every card with
        /// cached data. UnlockCard still saves once per card, while AddCards defers its saves to
        /// the single SaveData call at the end.
        /// </summary>
        public static void UnlockAndAddCards(System.Collections.Generic.List<CardAmount> cards)
        {
            for (var i = 0; i < cards.Count; i++)
            {
                CardAmount card = cards[i];

                UnlockCard(card.CardID);
                AddCards(card.CardID, card.Value, false);
            }

            SaveData();
            CardData.SignalNotifyChange.Dispatch();
        }

        /// <summary>
        /// Works like AddCards but replaces the count instead of adding to it. It flags even
        /// default cards as new, does not touch the hint data, and always saves.
        /// </summary>
        public static bool SetCards(CardID cardID, int numOfCards)
        {
            CardData cachedCardData = CardData.GetCachedCardData(cardID);

            if (cachedCardData != null)
            {
                if (!cachedCardData.Unlocked)
                {
                    return false;
                }

                if (!cachedCardData.Owned)
                {
                    cachedCardData.Owned = true;
                    cachedCardData.NewCard = true;
                }

                if (cachedCardData.Level < 1)
                {
                    cachedCardData.Level = 1;
                }

                cachedCardData.NumOfCardsOwned = numOfCards;

                LeveledCardsDS.Save();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only an owned card becomes the current campaign card; the choice is persisted through
        /// CampaignGlobalDS.
        /// </summary>
        public static bool SelectCard(CardID cardID)
        {
            CardData cachedCardData = CardData.GetCachedCardData(cardID);

            if (cachedCardData.Owned)
            {
                CampaignGlobalData.CurrentLeveledCardID = cardID;
                CampaignGlobalDS.Save();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a random unlocked card of the given rarity, chosen uniformly. If none exists and
        /// the rarity is Epic with includeLockedCards set, it picks a random Epic definition
        /// instead and unlocks it, which saves. In every other case it returns CardID.Undefined.
        /// </summary>
        public static CardID GetCardWithRarity(PlayerRarityTag rarity, bool includeLockedCards = false)
        {
            var lockedPlayerIDs = new System.Collections.Generic.List<CardID>();
            var unlockedPlayerIDs = new System.Collections.Generic.List<CardID>();

            CardDefinition[] cardDefinitions = LeveledCardPresets.Instance.CardDefinitions;

            if (cardDefinitions != null)
            {
                for (var i = 0; i < cardDefinitions.Length; i++)
                {
                    CardDefinition definition = cardDefinitions[i];

                    Card card = Card.GetCachedCard(definition.CardID);

                    // Uses the Card cache, so a definition without a cached Card is never counted
                    // as unlocked.
                    if (card != null && card.Data.Unlocked && definition.RarityTag == rarity)
                    {
                        unlockedPlayerIDs.Add(definition.CardID);
                    }

                    // Every Epic definition is collected here whether locked or not; the list is
                    // only read once no unlocked Epic card was found.
                    if (includeLockedCards && rarity == PlayerRarityTag.Epic && definition.RarityTag == rarity)
                    {
                        lockedPlayerIDs.Add(definition.CardID);
                    }
                }
            }
            else
            {
                return CardID.Undefined;
            }

            if (unlockedPlayerIDs.Count > 0)
            {
                // Unity's integer Random.Range excludes the maximum, so every index from 0 to
                // Count-1 is possible.
                return unlockedPlayerIDs[Random.Range(0, unlockedPlayerIDs.Count)];
            }

            if (rarity == PlayerRarityTag.Epic && includeLockedCards)
            {
                CardID playerID = lockedPlayerIDs[Random.Range(0, lockedPlayerIDs.Count)];

                UnlockCard(playerID);

                return playerID;
            }

            return CardID.Undefined;
        }

        /// <summary>
        /// Picks uniformly among all definitions, regardless of whether the card is unlocked or
        /// owned.
        /// </summary>
        public static CardID GetRandomCard()
        {
            CardDefinition[] cardDefinitions = LeveledCardPresets.Instance.CardDefinitions;

            if (cardDefinitions != null)
            {
                return cardDefinitions[Random.Range(0, cardDefinitions.Length)].CardID;
            }

            return CardID.Undefined;
        }

        /// <summary>
        /// Fills the whole array in place with distinct card IDs by drawing at random and rejecting
        /// repeats. The loop only advances on a new ID, so the array length must not exceed the
        /// number of distinct IDs among the definitions.
        /// </summary>
        public static void GetRandomCards(ref CardID[] cardIDs)
        {
            CardDefinition[] cardDefinitions = LeveledCardPresets.Instance.CardDefinitions;

            if (cardIDs == null || cardDefinitions == null)
            {
                return;
            }

            int count = 0;
            while (count < cardIDs.Length)
            {
                CardID cardID = cardDefinitions[Random.Range(0, cardDefinitions.Length)].CardID;

                var found = false;

                for (var i = 0; i < count; i++)
                {
                    if (cardID == cardIDs[i])
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    cardIDs[count] = cardID;
                    count++;
                }
            }
        }

        /// <summary>
        /// Counts how many of the four team positions hold a card (0 to 4), with CardID.Undefined
        /// meaning empty.
        /// </summary>
        public static int GetNumOfOccupiedTeamSlots()
        {
            var num = 0;

            if (CampaignGlobalData.AttackerEnumID != CardID.Undefined)
            {
                num++;
            }

            if (CampaignGlobalData.DefenderEnumID != CardID.Undefined)
            {
                num++;
            }

            if (CampaignGlobalData.MidfielderEnumID != CardID.Undefined)
            {
                num++;
            }

            if (CampaignGlobalData.GoalKeeperEnumID != CardID.Undefined)
            {
                num++;
            }

            return num;
        }

        /// <summary>
        /// Reports, for each of the four class tags, whether at least one owned card has it; class
        /// tags outside the four cases are ignored.
        /// </summary>
        public static void HaveCardAvailablePerClassTag(out bool haveAttacker, out bool haveMidfielder,
            out bool haveDefender, out bool haveGoalkeeper)
        {
            haveAttacker = false;
            haveMidfielder = false;
            haveDefender = false;
            haveGoalkeeper = false;

            CardDefinition[] definitions = LeveledCardPresets.Instance.CardDefinitions;

            for (var i = 0; i < definitions.Length; i++)
            {
                CardDefinition definition = definitions[i];
                CardID cardID = definition.CardID;

                CardData cardData = CardData.GetCachedCardData(cardID);

                if (cardData.Owned)
                {
                    switch (definition.ClassTag)
                    {
                        case PlayerClassTag.Attack:

                            haveAttacker = true;

                            break;

                        case PlayerClassTag.Midfielder:

                            haveMidfielder = true;

                            break;

                        case PlayerClassTag.Defense:

                            haveDefender = true;

                            break;

                        case PlayerClassTag.GoalKeeper:

                            haveGoalkeeper = true;

                            break;
                    }
                }
            }
        }
    }
}
