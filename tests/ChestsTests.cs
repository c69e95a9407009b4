using System;
using System.Linq;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards;
using Host;
using UnityEngine;
using Xunit;
using Game = Assets.Scripts.Core.Game;

namespace Tests
{
    /// <summary>
    /// Chests: a chest won after a match waits in a slot and unlocks on its timer, is sped up or
    /// opened into its rewards; chests bought on the Rewards screen; the free and the star chest.
    /// Timers run on the wall clock, so a test takes time off them rather than waiting.
    /// </summary>
    public class ChestsTests : IDisposable
    {
        private readonly string _saveDir = Saves.NewDir();

        public ChestsTests()
        {
            StartOnRewards();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        #region Helpers

        /// <summary>A start of the program, then the Rewards screen as the navigation bar opens it.</summary>
        private void StartOnRewards()
        {
            HostSetup.Boot(_saveDir);
            Game.ScreenMgr.ChangeScreen(ScreenIDs.REWARDS_SCREEN);
            HostSetup.Wait(2f);
            Assert.Equal(ScreenIDs.REWARDS_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        /// <summary>
        /// A won match's chest as the after-level window stores it (AfterLevelController.UpdateObjectives):
        /// the season's random chest is picked, and it goes into the first free slot if there is one.
        /// </summary>
        private static void WinMatchWithChest(ChestID chestID)
        {
            var seasonChests = new RandomChestDefinition();
            seasonChests.Chests.Add(new ChestProbability { Weight = 1, ChestID = chestID, ChestSecondaryID = ChestSecondaryID.Base });

            ChestProbability randomChest = seasonChests.PickChest();
            Truhla truhla = GlobalData.TruhlyData.GetFreeSlot();
            if (truhla != null)
            {
                truhla.Set(randomChest.ChestID, randomChest.ChestSecondaryID);
                truhla.NewFlag = true;
                GlobalData.TruhlyDS.Save();
            }
            HostSetup.Wait(0.5f);
        }

        private static TimerController Timer(string path)
        {
            return HostSetup.Find(path).GetComponent<TimerController>();
        }

        private static long Balance(CurrencyID id)
        {
            return Currency.Instance.GetCurrency(id);
        }

        private static int CardsOwned()
        {
            return LeveledCardPresets.Instance.CardDefinitions.Sum(d => Card.GetCachedCard(d.CardID).Data.NumOfCardsOwned);
        }

        private static bool IsOpen(WindowID id)
        {
            return HostSetup.OpenWindows().Any(w => w.WindowId == id);
        }

        /// <summary>Taps the chest of the claim window until it is done and can be closed.</summary>
        private static void TapChestUntilDone()
        {
            for (int i = 0; i < 20 && HostSetup.Find("Close") == null; i++)
            {
                Assert.True(HostSetup.Tap("Rewards/Chest"));
            }
            Assert.NotNull(HostSetup.Find("Close"));
        }

        #endregion

        #region Jobs

        [Fact]
        public void AChestWonAfterAMatchDropsIntoAFreeSlotAndUnlocksOnItsTimer()
        {
            WinMatchWithChest(ChestID.Wooden);
            Assert.Equal(ChestID.Wooden, GlobalData.TruhlyData.GetTruhla(1).ChestID);
            Assert.NotNull(HostSetup.Find("Slot1/Chest"));
            Assert.Equal("3h 00m", HostSetup.Find("Slot1/Time").GetComponent<UnityEngine.UI.Text>().text);

            Assert.True(HostSetup.Tap("Slot1/Open"));
            Assert.NotNull(HostSetup.Find("Slot1/Skip"));
            Assert.Null(HostSetup.Find("Slot1/Claim"));

            Timer("Slots/SlotsTimer").RemoveTime(3 * 3600);
            HostSetup.Wait(1f);
            Assert.True(HostSetup.Tap("Slot1/Claim"));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
        }

        [Fact]
        public void DiamondsSpeedAChestUpForTheCeilOfItsRemainingTenMinutes()
        {
            WinMatchWithChest(ChestID.Wooden);
            HostSetup.Tap("Slot1/Open");
            Currency.Instance.AddCurrency(CurrencyID.Diamonds, 100);
            // 10800 - 601 = 10199 s left: ceil(10199 / 600) = 17 diamonds.
            Timer("Slots/SlotsTimer").RemoveTime(601);

            Assert.True(HostSetup.Tap("Slot1/Skip"));
            Assert.True(IsOpen(WindowID.BriefcaseSpeedup));
            Assert.Equal("17", HostSetup.Find("Buy/Price/Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(HostSetup.Tap("Buy"));
            HostSetup.Wait(0.5f);

            Assert.Equal(100 - 17, Balance(CurrencyID.Diamonds));
            Assert.False(IsOpen(WindowID.BriefcaseSpeedup));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
        }

        [Fact]
        public void AVideoTakesThreeHoursOffAChest()
        {
            WinMatchWithChest(ChestID.Wooden);
            HostSetup.Tap("Slot1/Open");
            Assert.True(HostSetup.Tap("Slot1/Skip"));

            Assert.True(HostSetup.Tap("Video"));
            HostSetup.Wait(1f);

            Assert.False(IsOpen(WindowID.BriefcaseSpeedup));
            Assert.True(HostSetup.Tap("Slot1/Claim"));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
        }

        [Fact]
        public void AnOpenedChestGivesItsCardsAndCurrencies()
        {
            WinMatchWithChest(ChestID.Wooden);
            HostSetup.Tap("Slot1/Open");
            Timer("Slots/SlotsTimer").RemoveTime(3 * 3600);
            HostSetup.Wait(1f);
            long coins = Balance(CurrencyID.Coins);
            int cards = CardsOwned();

            HostSetup.Tap("Slot1/Claim");
            Assert.Null(HostSetup.Find("Close"));
            TapChestUntilDone();

            // WoodenBase: 100-200 coins, 2-4 common cards and maybe one rare.
            Assert.InRange(Balance(CurrencyID.Coins) - coins, 100, 200);
            Assert.InRange(CardsOwned() - cards, 2, 5);
            Assert.Equal(ChestID.Undefined, GlobalData.TruhlyData.GetTruhla(1).ChestID);

            Assert.True(HostSetup.Tap("Close"));
            Assert.False(IsOpen(WindowID.ClaimBriefcaseWindow));
            Assert.NotNull(HostSetup.Find("Slot1/Empty"));
        }

        [Fact]
        public void AChestIsBoughtOnTheRewardsScreen()
        {
            Currency.Instance.AddCurrency(CurrencyID.Coins, 2000 - Balance(CurrencyID.Coins));
            int cards = CardsOwned();

            Assert.True(HostSetup.Tap("Shop/Silver/Buy"));
            Assert.Equal(0, Balance(CurrencyID.Coins));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
            TapChestUntilDone();

            // SilverShop: 300-500 coins, 5-8 common cards and 2 rare ones.
            Assert.InRange(Balance(CurrencyID.Coins), 300, 500);
            Assert.InRange(CardsOwned() - cards, 7, 10);
        }

        [Fact]
        public void BuyingAChestWithoutEnoughMoneyOpensTheShop()
        {
            Assert.True(Balance(CurrencyID.Diamonds) < 150);
            long diamonds = Balance(CurrencyID.Diamonds);

            Assert.True(HostSetup.Tap("Shop/Gold/Buy"));
            Assert.True(IsOpen(WindowID.ShopWindow));
            Assert.False(IsOpen(WindowID.ClaimBriefcaseWindow));
            Assert.Equal(diamonds, Balance(CurrencyID.Diamonds));
        }

        [Fact]
        public void TheFreeChestIsClaimedWhenItsTimerEnds()
        {
            Assert.Null(HostSetup.Find("FreeChest/Open"));
            Assert.Equal("1h 00m", HostSetup.Find("FreeChest/Time").GetComponent<UnityEngine.UI.Text>().text);

            // An hour passes: the first chest is ready, the second an hour away.
            Timer("FreeChest/Timer1").RemoveTime(3600);
            Timer("FreeChest/Timer2").RemoveTime(3600);
            HostSetup.Wait(1f);
            long coins = Balance(CurrencyID.Coins);
            Assert.True(HostSetup.Tap("FreeChest/Open"));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
            TapChestUntilDone();
            Assert.True(Balance(CurrencyID.Coins) > coins);

            // The second chest is now the next one.
            HostSetup.Tap("Close");
            Assert.Null(HostSetup.Find("FreeChest/Open"));
            Assert.InRange(Timer("FreeChest/Timer1").GetRemainingTimeInSeconds(), 3590, 3600);
        }

        [Fact]
        public void TheStarChestIsClaimedWhenItsStarsAreReached()
        {
            Assert.Null(HostSetup.Find("StarChest/Open"));
            GlobalData.StatsData.ChestStars = 100;
            GlobalData.StatsDS.Save();
            StartOnRewards();
            Assert.True(HostSetup.Tap("StarChest/Open"));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
            Assert.Equal(0, GlobalData.StatsData.ChestStars);

            long coins = Balance(CurrencyID.Coins);
            TapChestUntilDone();
            Assert.True(Balance(CurrencyID.Coins) > coins);
        }

        #endregion

        #region Rules

        [Fact]
        public void NoChestDropsWhenNoSlotIsFree()
        {
            WinMatchWithChest(ChestID.Wooden);
            WinMatchWithChest(ChestID.Silver);
            WinMatchWithChest(ChestID.Gold);
            WinMatchWithChest(ChestID.Silver);
            Assert.Null(GlobalData.TruhlyData.GetFreeSlot());

            WinMatchWithChest(ChestID.Diamond);
            Assert.Equal(new[] { ChestID.Wooden, ChestID.Silver, ChestID.Gold, ChestID.Silver },
                Enumerable.Range(1, 4).Select(i => GlobalData.TruhlyData.GetTruhla(i).ChestID));
        }

        [Fact]
        public void AChestCannotBeOpenedBeforeItsTimerEnds()
        {
            WinMatchWithChest(ChestID.Wooden);
            WinMatchWithChest(ChestID.Silver);
            HostSetup.Tap("Slot1/Open");
            Timer("Slots/SlotsTimer").RemoveTime(3600);
            HostSetup.Wait(1f);

            // Two hours left: no claim, and the other slot waits for the shared timer.
            Assert.Null(HostSetup.Find("Slot1/Claim"));
            Assert.Null(HostSetup.Find("Slot2/Open"));
            Assert.False(HostSetup.Tap("Slot1/Claim"));
            Assert.False(IsOpen(WindowID.ClaimBriefcaseWindow));

            // A restart keeps the timer running.
            StartOnRewards();
            Assert.Null(HostSetup.Find("Slot1/Claim"));
            Assert.NotNull(HostSetup.Find("Slot1/Skip"));
            Assert.Equal(ChestID.Wooden, GlobalData.TruhlyData.GetTruhla(1).ChestID);
        }

        [Fact]
        public void AChestsRewardIsPaidOnce()
        {
            WinMatchWithChest(ChestID.Wooden);
            HostSetup.Tap("Slot1/Open");
            Timer("Slots/SlotsTimer").RemoveTime(3 * 3600);
            HostSetup.Wait(1f);
            HostSetup.Tap("Slot1/Claim");
            TapChestUntilDone();
            long coins = Balance(CurrencyID.Coins);
            int cards = CardsOwned();

            HostSetup.Tap("Rewards/Chest");
            HostSetup.Tap("Close");
            Assert.Null(HostSetup.Find("Slot1/Claim"));
            Assert.Equal(coins, Balance(CurrencyID.Coins));
            Assert.Equal(cards, CardsOwned());

            // The emptied slot is saved: a restart has no chest to open again.
            StartOnRewards();
            Assert.Equal(ChestID.Undefined, GlobalData.TruhlyData.GetTruhla(1).ChestID);
            Assert.NotNull(HostSetup.Find("Slot1/Empty"));
        }

        #endregion
    }
}
