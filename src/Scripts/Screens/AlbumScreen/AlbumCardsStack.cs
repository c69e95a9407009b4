/*
 * Groups the card controllers of one album section under an origin label and shows how many of
 * them the player owns. Start sets the localized origin title and runs UpdateCardsState, which
 * re-links every card and writes an owned/total count. AlbumScreenController calls
 * UpdateCardsState again on card data changes, and UpdateLegendaryCardStatus after an upgrade.
 */
using System.Collections.Generic;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Utils.I2Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.AlbumScreen
{
    public class AlbumCardsStack : MonoBehaviour
    {
        public PlayerOriginTag OriginTag;

        [Space(5f)]
        public I2TermSelector OriginName;
        public Localize OriginText;

        public Text CardStats;

        public List<CardController> AttachedCards = new List<CardController>();

        // ------------------------------------------------------------------------------------
        // BEHAVIOUR
        // ------------------------------------------------------------------------------------
        private void Start()
        {
            if (OriginText != null)
            {
                OriginText.SetTerm(OriginName.Term);
            }
            UpdateCardsState();
        }

        private void Update()
        {
        }

        // ------------------------------------------------------------------------------------
        public void UpdateCardsState()
        {
            // Cards without cached data count as not owned; e.g. 3 owned out of 5 attached shows
            // "3/5".
            int numOwnedCards = 0;

            for (int i = 0; i < AttachedCards.Count; i++)
            {
                AttachedCards[i].LinkSelf();

                var cachedCardData = CardData.GetCachedCardData(AttachedCards[i].LinkedCardID);
                if (cachedCardData != null && cachedCardData.Owned)
                {
                    numOwnedCards++;
                }
            }

            if (CardStats != null)
            {
                CardStats.text = numOwnedCards + "/" + AttachedCards.Count;
            }
        }


        // ------------------------------------------------------------------------------------      
        public int GetNumOfUpgrades()
        {
            // Each owned card adds its level minus one, so a level 1 card adds nothing; owned
            // cards at levels 1 and 3 give 0 + 2 = 2.
            var numOfUpgrades = 0;
            for (var i = 0; i < AttachedCards.Count; i++)
            {
                var cachedCardData = CardData.GetCachedCardData(AttachedCards[i].LinkedCardID);
                if (cachedCardData != null && cachedCardData.Owned)
                {
                    // add the upgrades of all owned players
                    numOfUpgrades += cachedCardData.Level - 1;
                }
            }
            return numOfUpgrades;
        }

        // updates the status of not owned Legendary cards
        public void UpdateLegendaryCardStatus()
        {
            // Only cached legendary cards that are not yet owned are re-linked; all other cards
            // keep their current view.
            for (int i = 0; i < AttachedCards.Count; i++)
            {
                Card card = Card.GetCachedCard(AttachedCards[i].LinkedCardID);
                if (card != null
                    && card.Definition.RarityTag == PlayerRarityTag.Legendary
                    && card.Data.Owned == false)
                {
                    AttachedCards[i].LinkSelf();
                }
            }
        }
    }
}
