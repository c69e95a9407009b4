using System;
using System.Linq;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.SoccerMatchManager;
using Host;
using UnityEngine;
using UnityEngine.UI;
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

        public void Dispose()
        {
            Engine.Reset();
        }

        #region Helpers

        /// <summary>
        /// A start of the program that opens on the Campaign screen (the first start plays a match: a
        /// match goes on record, the tutorials count as played and the program starts again), then the
        /// Rewards screen through the navigation bar.
        /// </summary>
        private void StartOnRewards()
        {
            Saves.TutorialsPlayed(_saveDir);
            HostSetup.Boot(_saveDir);
            if (Game.ScreenMgr.CurrentScreenID == ScreenIDs.LEVEL_SCREEN)
            {
                GlobalData.StatsData.MatchesPlayed = 1;
                GlobalData.StatsDS.Save();
                HostSetup.Boot(_saveDir);
            }
            Assert.Equal(ScreenIDs.CAMPAIGN_SCREEN, Game.ScreenMgr.CurrentScreenID);
            OpenRewards();
        }

        private static void OpenRewards()
        {
            Assert.True(HostSetup.Tap("Navigation/Rewards"));
            HostSetup.Wait(1.5f);
            Assert.Equal(ScreenIDs.REWARDS_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        /// <summary>
        /// The first start plays the current campaign match (season1, match1): the player wins it 1:0
        /// when the clock runs out, and the after-level window picks the season's chest.
        /// </summary>
        private void StartFirstMatch()
        {
            HostSetup.Boot(_saveDir);
            Assert.Equal(ScreenIDs.LEVEL_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        private static void WinMatch()
        {
            MatchManager manager = UnityEngine.Object.FindObjectOfType<MatchManager>();
            Assert.True(Engine.RunUntil(() => manager.CurrentState == MatchManager.MatchState.Playing, 5f));
            manager.ScoreRight = 1;
            manager.CurrentTime = manager.MatchLength;
            Assert.True(Engine.RunUntil(() => IsOpen(WindowID.AfterLevelWindow), 5f));
        }

        /// <summary>A chest already won and waiting in the next free slot.</summary>
        private static void PutChestInSlot(ChestID chestID)
        {
            Truhla truhla = GlobalData.TruhlyData.GetFreeSlot();
            truhla.Set(chestID, ChestSecondaryID.Base);
            truhla.NewFlag = true;
            GlobalData.TruhlyDS.Save();
            HostSetup.Wait(0.5f);
        }

        private static TimerController Timer(string path)
        {
            return HostSetup.Find(path).GetComponent<TimerController>();
        }

        private static string TextOf(string path)
        {
            return HostSetup.Find(path).GetComponent<Text>().text;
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
                Assert.True(Engine.RunUntil(() => HostSetup.Tap("Rewards/Chest"), 2f));
            }
            Assert.NotNull(HostSetup.Find("Close"));
        }

        #endregion

        #region Jobs

        [Fact]
        public void AChestWonAfterAMatchDropsIntoAFreeSlotAndUnlocksOnItsTimer()
        {
            StartFirstMatch();
            WinMatch();
            Truhla truhla = GlobalData.TruhlyData.GetTruhla(1);
            Assert.Contains(truhla.ChestID, new[] { ChestID.Wooden, ChestID.Silver });
            Chest chest = SoccerCurrency.SoccerInstance.GetChest(truhla.ChestID, truhla.ChestSecondaryID);

            // The after-level window shows the chest among the match's rewards; the next start
            // finds it in its slot on the Rewards screen.
            Assert.True(Engine.RunUntil(() => HostSetup.Tap("Rewards/Chest"), 2f));
            Assert.True(Engine.RunUntil(() => HostSetup.Find("AfterLevelWindow(Clone)/Rewards/List/ChestReward") != null, 5f));
            StartOnRewards();
            Assert.NotNull(HostSetup.Find("Slot1/Chest"));
            Assert.Null(HostSetup.Find("Slot2/Chest"));
            Assert.Equal(chest.UnlockSeconds == 10800 ? "3h 00m" : "6h 00m", TextOf("Slot1/Time"));

            Assert.True(HostSetup.Tap("Slot1/Open"));
            Assert.NotNull(HostSetup.Find("Slot1/Skip"));
            Assert.Null(HostSetup.Find("Slot1/Claim"));

            Timer("Slots/SlotsTimer").RemoveTime(chest.UnlockSeconds);
            HostSetup.Wait(1f);
            Assert.True(HostSetup.Tap("Slot1/Claim"));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
        }

        [Fact]
        public void DiamondsSpeedAChestUpForTheCeilOfItsRemainingTenMinutes()
        {
            StartOnRewards();
            PutChestInSlot(ChestID.Wooden);
            HostSetup.Tap("Slot1/Open");
            Currency.Instance.AddCurrency(CurrencyID.Diamonds, 100 - Balance(CurrencyID.Diamonds));
            // 10800 - 601 = 10199 s left: ceil(10199 / 600) = 17 diamonds.
            Timer("Slots/SlotsTimer").RemoveTime(601);

            Assert.True(HostSetup.Tap("Slot1/Skip"));
            Assert.True(IsOpen(WindowID.BriefcaseSpeedup));
            Assert.Equal("17", TextOf("Buy/Price/Text"));
            Assert.True(HostSetup.Tap("Buy"));
            HostSetup.Wait(0.5f);

            Assert.Equal(100 - 17, Balance(CurrencyID.Diamonds));
            Assert.False(IsOpen(WindowID.BriefcaseSpeedup));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
        }

        [Fact]
        public void AVideoTakesThreeHoursOffAChest()
        {
            StartOnRewards();
            PutChestInSlot(ChestID.Wooden);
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
            StartOnRewards();
            PutChestInSlot(ChestID.Wooden);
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
            StartOnRewards();
            Currency.Instance.AddCurrency(CurrencyID.Coins, 2000 - Balance(CurrencyID.Coins));
            int cards = CardsOwned();

            Assert.True(HostSetup.Tap("Shop/Silver/Buy"));
            Assert.Equal(0, Balance(CurrencyID.Coins));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
            TapChestUntilDone();

            // SilverShop: 300-500 coins, 5-8 common cards and 2 rare ones.
            Assert.InRange(Balance(CurrencyID.Coins), 300, 500);
            Assert.InRange(CardsOwned() - cards, 7, 10);

            // Its video pays the Silver chest's video reward: 40-80 coins.
            long coins = Balance(CurrencyID.Coins);
            Assert.True(HostSetup.Tap("VideoReward/Watch"));
            Assert.InRange(Balance(CurrencyID.Coins) - coins, 40, 80);

            // The wallet the screen showed is there after a quit and a new start.
            coins = Balance(CurrencyID.Coins);
            HostSetup.Boot(_saveDir);
            Assert.Equal(coins, Balance(CurrencyID.Coins));
        }

        [Fact]
        public void BuyingAChestWithoutEnoughMoneyOpensTheShop()
        {
            StartOnRewards();
            long diamonds = Balance(CurrencyID.Diamonds);
            Assert.True(diamonds < 150);

            Assert.True(HostSetup.Tap("Shop/Gold/Buy"));
            Assert.True(IsOpen(WindowID.ShopWindow));
            Assert.False(IsOpen(WindowID.ClaimBriefcaseWindow));
            Assert.Equal(diamonds, Balance(CurrencyID.Diamonds));
        }

        [Fact]
        public void TheFreeChestIsClaimedWhenItsTimerEnds()
        {
            StartOnRewards();
            Assert.Null(HostSetup.Find("FreeChest/Open"));
            Assert.Equal("1h 00m", TextOf("FreeChest/Time"));

            // An hour passes: the first chest is ready, the second an hour away.
            Timer("FreeChest/Timer1").RemoveTime(3600);
            Timer("FreeChest/Timer2").RemoveTime(3600);
            HostSetup.Wait(1f);
            long coins = Balance(CurrencyID.Coins);
            Assert.True(HostSetup.Tap("FreeChest/Open"));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
            TapChestUntilDone();
            // WoodenFree: 50-100 coins.
            Assert.InRange(Balance(CurrencyID.Coins) - coins, 50, 100);

            // The second chest is now the next one.
            HostSetup.Tap("Close");
            Assert.Null(HostSetup.Find("FreeChest/Open"));
            Assert.InRange(Timer("FreeChest/Timer1").GetRemainingTimeInSeconds(), 3590, 3600);
        }

        [Fact]
        public void TheStarChestIsClaimedWhenItsStarsAreReached()
        {
            StartOnRewards();
            Assert.Null(HostSetup.Find("StarChest/Open"));
            Assert.Equal("0/100", TextOf("StarChest/Stars"));
            GlobalData.StatsData.ChestStars = 100;
            GlobalData.StatsDS.Save();

            StartOnRewards();
            Assert.True(HostSetup.Tap("StarChest/Open"));
            Assert.True(IsOpen(WindowID.ClaimBriefcaseWindow));
            Assert.Equal(0, GlobalData.StatsData.ChestStars);
            long coins = Balance(CurrencyID.Coins);
            TapChestUntilDone();
            // GoldFree: 400-600 coins.
            Assert.InRange(Balance(CurrencyID.Coins) - coins, 400, 600);

            // The next one needs a full hundred stars again, after a day's cooldown.
            HostSetup.Tap("Close");
            Assert.Null(HostSetup.Find("StarChest/Open"));
            Assert.Equal("0/100", TextOf("StarChest/Stars"));
        }

        #endregion

        #region Rules

        [Fact]
        public void NoChestDropsWhenNoSlotIsFree()
        {
            StartFirstMatch();
            ChestID[] full = { ChestID.Gold, ChestID.Gold, ChestID.Diamond, ChestID.Gold };
            for (int i = 1; i <= 4; i++)
            {
                GlobalData.TruhlyData.GetTruhla(i).Set(full[i - 1], ChestSecondaryID.Base);
            }
            GlobalData.TruhlyDS.Save();

            WinMatch();
            Assert.Equal(full, Enumerable.Range(1, 4).Select(i => GlobalData.TruhlyData.GetTruhla(i).ChestID));
            Assert.All(Enumerable.Range(1, 4), i => Assert.False(GlobalData.TruhlyData.GetTruhla(i).NewFlag));
        }

        [Fact]
        public void AChestCannotBeOpenedBeforeItsTimerEnds()
        {
            StartOnRewards();
            PutChestInSlot(ChestID.Wooden);
            PutChestInSlot(ChestID.Silver);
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
            StartOnRewards();
            PutChestInSlot(ChestID.Wooden);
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
