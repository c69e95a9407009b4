/*
 * Checks the card collection right after a first start. The constructor boots the game from a
 * fresh save folder, so each test begins with the starter cards granted, and Start boots again
 * from the same folder to play a restart. Tests read card state through Data, change it through
 * CardUtils and check the upgrade rules of CardUpgradeConstants.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The card collection: the first start's starter cards, adding cards, and the upgrade rules.
    /// </summary>
    public class CardsTests : IDisposable
    {
        private readonly string _saveDir;

        public CardsTests()
        {
            // xUnit builds a new instance for every test, so booting here gives every test a first
            // start in its own folder.
            _saveDir = Saves.NewDir();
            Start();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        /// <summary>A start of the program from the save folder.</summary>
        private void Start()
        {
            HostSetup.Boot(_saveDir);
        }

        private static CardData Data(CardID cardID)
        {
            // Reads the data of the cached card for that id.
            return Card.GetCachedCard(cardID).Data;
        }

        [Fact]
        public void FirstStartGrantsTheStarterCardsAndARestartGrantsNothingTwice()
        {
            Assert.True(Data(CardID.Cat).Owned);
            Assert.True(Data(CardID.Rabbit).Owned);
            Assert.Equal(1, Data(CardID.Cat).NumOfCardsOwned);
            Assert.Equal(1, Data(CardID.Cat).Level);
            // The starter cards come without the new-card flag.
            Assert.False(Data(CardID.Cat).NewCard);
            Assert.Equal(CardID.Cat, GlobalData.CampaignGlobalData.CurrentLeveledCardID);
            Assert.Equal(CardID.Cat, GlobalData.CampaignGlobalData.AttackerEnumID);

            // The first campaign's cards are unlocked, not owned; later campaigns' and legendary ones stay locked.
            Assert.True(Data(CardID.Dog).Unlocked);
            Assert.False(Data(CardID.Dog).Owned);
            Assert.False(Data(CardID.Lion).Unlocked);
            Assert.False(Data(CardID.Dragon).Unlocked);

            // A second start from the same folder; the counts below show the starter grant is not
            // repeated: still two cards owned, one copy each.
            Start();

            Assert.Equal(2, LeveledCardPresets.Instance.GetNumOfOwnedCards());
            Assert.Equal(1, Data(CardID.Cat).NumOfCardsOwned);
            Assert.Equal(1, Data(CardID.Rabbit).NumOfCardsOwned);
            Assert.True(Data(CardID.Dog).Unlocked);
            Assert.Equal(CardID.Cat, GlobalData.CampaignGlobalData.CurrentLeveledCardID);
            Assert.Equal(CardID.Cat, GlobalData.CampaignGlobalData.AttackerEnumID);
        }

        [Fact]
        public void AddingCardsNeedsAnUnlockedCardAndMakesItOwnedAndNew()
        {
            // Tiger is still locked after the first start, so adding copies fails and owns
            // nothing, and the card cannot be selected.
            Assert.False(CardUtils.AddCards(CardID.Tiger, 3));
            Assert.False(Data(CardID.Tiger).Owned);
            Assert.False(CardUtils.SelectCard(CardID.Tiger));

            // Cleared first so that the check below shows UnlockAndAddCards sets it.
            GlobalData.HintsData.NewPlayerInCollection = false;
            CardUtils.UnlockAndAddCards(new System.Collections.Generic.List<CardAmount> { new CardAmount(CardID.Tiger, 3) });

            Assert.True(Data(CardID.Tiger).Owned);
            Assert.True(Data(CardID.Tiger).NewCard);
            Assert.True(GlobalData.HintsData.NewPlayerInCollection);
            Assert.Equal(1, Data(CardID.Tiger).Level);
            Assert.Equal(3, Data(CardID.Tiger).NumOfCardsOwned);

            // Once the card is unlocked, AddCards adds to the count: 3 + 2 = 5.
            Assert.True(CardUtils.AddCards(CardID.Tiger, 2));
            Assert.Equal(5, Data(CardID.Tiger).NumOfCardsOwned);
            Assert.True(CardUtils.SelectCard(CardID.Tiger));
        }

        [Fact]
        public void AnUpgradeNeedsTheCopiesOfTheNextLevelAndStopsAtTheRarityCap()
        {
            // Copies needed per target level: level 2 needs 2, level 3 needs 4, up to level 7,
            // which needs 20.
            Assert.Equal(new[] { 2, 4, 6, 10, 15, 20 }, new[] { 2, 3, 4, 5, 6, 7 }.Select(CardUpgradeConstants.GetNeededCardsForLevelUpgrade).ToArray());

            // Cat (Common) at level 1 with its one starter copy: level 2 needs 2.
            Assert.False(CardUpgradeConstants.IsReadyToUprgrade(CardID.Cat));
            // One starter copy plus one added makes 2, exactly what level 2 needs.
            CardUtils.AddCards(CardID.Cat, 1);
            Assert.True(CardUpgradeConstants.IsReadyToUprgrade(CardID.Cat));

            // A card that is not owned is never upgradable.
            Assert.False(CardUpgradeConstants.IsUpgradable(CardID.Dog));

            // A hundred copies of each card keeps the copy count from being the limit below, so
            // only the level cap decides.
            CardUtils.UnlockAndAddCards(new System.Collections.Generic.List<CardAmount>
            {
                new CardAmount(CardID.Lion, 100), new CardAmount(CardID.Tiger, 100), new CardAmount(CardID.Dragon, 100)
            });
            // Level caps per card are Cat 40, Lion 30, Tiger 12 and Dragon 6. One level below its
            // cap a card is upgradable; at the cap it is neither upgradable nor ready.
            foreach (var cap in new[] { (CardID.Cat, 40), (CardID.Lion, 30), (CardID.Tiger, 12), (CardID.Dragon, 6) })
            {
                Data(cap.Item1).Level = cap.Item2 - 1;
                Assert.True(CardUpgradeConstants.IsUpgradable(cap.Item1));
                Data(cap.Item1).Level = cap.Item2;
                Assert.False(CardUpgradeConstants.IsUpgradable(cap.Item1));
                Assert.False(CardUpgradeConstants.IsReadyToUprgrade(cap.Item1));
            }
        }
    }
}
