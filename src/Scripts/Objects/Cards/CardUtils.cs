/*
 * Card helpers that change game state: turning a player-box currency into a random card with the
 * box's star count, granting a card in the saved card data, and selecting an owned card as the
 * campaign's current card. Each change is written at once through the relevant global data store's
 * Save.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.Cards;
using Assets.Scripts.Objects.Player.data;
using UnityEngine;

namespace Assets.Scripts.Objects.Cards
{
    public class CardUtils
    {
        /// <summary>
        /// Other currency IDs give null, and so does a box whose star list is unavailable.
        /// </summary>
        public static CardID ExtractCard(CurrencyAmount currencyAmount)
        {
            if (currencyAmount.ID == CurrencyID.PlayerBox1)
                return Singleton<CardPresets>.Instance.GetRandomCardIDWithStars(1);

            if (currencyAmount.ID == CurrencyID.PlayerBox2)
                return Singleton<CardPresets>.Instance.GetRandomCardIDWithStars(2);

            if (currencyAmount.ID == CurrencyID.PlayerBox3)
                return Singleton<CardPresets>.Instance.GetRandomCardIDWithStars(3);

            if (currencyAmount.ID == CurrencyID.PlayerBox4)
                return Singleton<CardPresets>.Instance.GetRandomCardIDWithStars(4);

            if (currencyAmount.ID == CurrencyID.PlayerBox5)
                return Singleton<CardPresets>.Instance.GetRandomCardIDWithStars(5);

            return null;
        }

        public static bool UnlockAndGiveCard(CardID cardID)
        {
            CardData data = CardData.GetCachedCardData(cardID);
            if (data != null)
            {
                // Only a card already both unlocked and owned is refused with nothing saved; an
                // unlocked but unowned card is still granted.
                if (data.Unlocked && data.Owned)
                    return false;

                // The owned count is taken before this card is marked owned, so the very first
                // card granted is not flagged as new.
                if (Singleton<CardPresets>.Instance.GetNumOfOwnedCards() != 0)
                    data.NewCard = true;

                data.Unlocked = true;
                data.Owned = true;
                GlobalData.CardsDS.Save();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only an owned card becomes current; otherwise nothing is saved and false is returned.
        /// </summary>
        public static bool SelectCard(CardID cardID)
        {
            if (CardData.GetCachedCardData(cardID).Owned)
            {
                GlobalData.CampaignGlobalData.CurrentCardID = cardID;
                GlobalData.CampaignGlobalDS.Save();
                return true;
            }

            return false;
        }
    }
}
