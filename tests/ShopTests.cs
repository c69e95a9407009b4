/*
 * Drives the shop and offer windows through the booted host by tapping named scene objects, then
 * checks currency balances and saved game data for each flow. Each test instance gets its own save
 * folder, and the constructor boots the game from it. A test can call Start again partway through
 * to reboot from the same folder and check what was saved. Every Start clears IAPButton's records
 * after booting, so assertions on FailedPurchases only see taps made since the last boot. Dispose
 * resets the engine and deletes the folder, so no state carries over between tests.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Offers;
using Assets.Scripts.Objects;
using Assets.Scripts.Windows;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shop and the offers, through host's start: the shop on a tab, refused and paid
    /// purchases, the diamond exchange, free coins, the special and single offers, the piggy bank
    /// and the mystery box.
    /// </summary>
    public class ShopTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test has its own folder, and every
        /// reboot through Start reuses it.
        /// </summary>
        private readonly string _saveDir = Saves.NewDir();

        public ShopTests()
        {
            Start();
        }

        public void Dispose()
        {
            // The engine is reset before the folder goes. The delete is recursive because boots
            // write files into the folder.
            Engine.Reset();
            Directory.Delete(_saveDir, true);
        }

        /// <summary>
        /// A start of the game from the save folder, for a player who has played a match (the
        /// first start goes to the first-run match instead).
        /// </summary>
        private void Start()
        {
            // The stats file is written only when it is missing. The first Start therefore records
            // one played match and marks the tutorials played, which keeps the boot out of the
            // first-run match. Later Starts leave the file alone, so a reboot loads whatever the
            // game has written there since.
            string stats = Path.Combine(_saveDir, "_comdt.json");
            if (!File.Exists(stats))
            {
                File.WriteAllText(stats, "{\"MatchesPlayed\":1}");
                Saves.TutorialsPlayed(_saveDir);
            }
            HostSetup.Boot(_saveDir);
            // Records are cleared after the boot, so anything logged while booting is not counted
            // by a test's assertions.
            IAPButton.ClearRecords();
        }

        private static long Balance(CurrencyID id)
        {
            return Currency.Instance.GetCurrency(id);
        }

        private static bool IsOpen(WindowID id)
        {
            return HostSetup.OpenWindows().Any(w => w.WindowId == id);
        }

        private static NewShopWindowController Shop()
        {
            // Single throws unless exactly one shop window is open, and the cast expects its
            // controller to be a NewShopWindowController.
            return (NewShopWindowController)HostSetup.OpenWindows().Single(w => w.WindowId == WindowID.ShopWindow).WindowController;
        }

        /// <summary>The tab that is selected: the only one without its "Off" overlay.</summary>
        private static string SelectedTab()
        {
            // Joins the names of the tabs that exist and have no "Off" child. One selected tab
            // gives a bare name such as "Coins", while two would give "Chests,Coins", so an
            // equality check also fails when more than one tab looks selected.
            return string.Join(",", new[] { "Chests", "Offers", "Diamonds", "Coins", "Shields" }
                .Where(tab => HostSetup.Find("Tabs/" + tab) != null && HostSetup.Find("Tabs/" + tab + "/Off") == null));
        }

        private static void OpenShop(NewShopWindowController.Tab tab)
        {
            Game.WindowExt.ShowShop(tab);
            // The wait lets the window finish opening before the test taps inside it.
            HostSetup.Wait(1);
        }

        private static void SetDiamonds(long diamonds)
        {
            // Adds the gap between the target and the current balance, which is negative when
            // lowering: holding 40 with a target of 15 adds -25.
            Currency.Instance.AddCurrency(CurrencyID.Diamonds, diamonds - Balance(CurrencyID.Diamonds), true);
        }

        #region Jobs

        [Fact]
        public void TheNavigationBarOpensTheShopOnTheTabOfWhatIsWaiting()
        {
            // Free coins wait until the shop has first started their timer.
            Assert.True(HostSetup.Tap("Navigation/Shop"));
            // On the first visit the free-coin timer has not started, so the shop is expected to
            // open on Coins.
            HostSetup.Wait(1);
            Assert.True(IsOpen(WindowID.ShopWindow));
            Assert.Equal("Coins", SelectedTab());
            Assert.True(HostSetup.Tap("ShopWindow(Clone)/Content/Close"));
            Assert.False(IsOpen(WindowID.ShopWindow));

            // Once the shop has started that timer, the next visit opens on Chests instead.
            Assert.True(HostSetup.Tap("Navigation/Shop"));
            HostSetup.Wait(1);
            Assert.Equal("Chests", SelectedTab());
            Assert.True(HostSetup.Tap("Tabs/Shields"));
            HostSetup.Wait(1);
            Assert.Equal("Shields", SelectedTab());
        }

        [Fact]
        public void BuyingADiamondPackIsRefusedUnpaid()
        {
            OpenShop(NewShopWindowController.Tab.Diamonds);
            long diamonds = Balance(CurrencyID.Diamonds);

            // The host never pays the store, so the tap ends up in FailedPurchases under its
            // product id. The diamond balance stays unchanged and the shop stays open.
            Assert.True(HostSetup.Tap("DiamondsSection/diamonds_100"));
            HostSetup.Wait(1);

            Assert.Equal(new[] { "diamonds_100" }, IAPButton.FailedPurchases);
            Assert.Equal(diamonds, Balance(CurrencyID.Diamonds));
            Assert.True(IsOpen(WindowID.ShopWindow));
        }

        [Fact]
        public void DiamondsAreExchangedForCoins()
        {
            SetDiamonds(15);
            OpenShop(NewShopWindowController.Tab.Coins);
            long coins = Balance(CurrencyID.Coins);

            // Exchange1 is expected to trade 10 diamonds for 1000 coins, so 15 diamonds leave 5.
            Assert.True(HostSetup.Tap("CoinsSection/Exchange1"));

            Assert.Equal(coins + 1000, Balance(CurrencyID.Coins));
            Assert.Equal(5, Balance(CurrencyID.Diamonds));
            // Rebooting from the same folder and getting the same balances shows the exchange was
            // saved.
            Start();
            Assert.Equal(coins + 1000, Balance(CurrencyID.Coins));
            Assert.Equal(5, Balance(CurrencyID.Diamonds));
        }

        [Fact]
        public void FreeCoinsAreClaimedWhenTheirTimerEnds()
        {
            OpenShop(NewShopWindowController.Tab.Coins);
            Assert.Null(HostSetup.Find("FreeCoins/Claim"));
            long coins = Balance(CurrencyID.Coins);

            // Taking four hours off the free-offer timer is expected to bring up the Claim button.
            Shop().FreeOfferTimer.RemoveTime(4 * 3600);
            HostSetup.Wait(1);
            Assert.True(HostSetup.Tap("FreeCoins/Claim"));
            HostSetup.Wait(1);
            Assert.True(HostSetup.Tap("FreeOfferWindow(Clone)/Claim"));
            HostSetup.Wait(1);

            // The claim pays 500 coins, closes the claim window, and sets the section back to
            // waiting.
            Assert.Equal(coins + 500, Balance(CurrencyID.Coins));
            Assert.False(IsOpen(WindowID.FreeOfferWindow));
            Assert.Null(HostSetup.Find("FreeCoins/Claim"));
            Assert.NotNull(HostSetup.Find("FreeCoins/Waiting"));
        }

        [Fact]
        public void TheSpecialOfferShowsOncePerAppOpenAndClosesWhenItsTimerEnds()
        {
            // With three matches played, the next new offer is expected to be "starter_pack".
            // Opening its window starts the reward timer.
            GlobalData.StatsData.MatchesPlayed = 3;
            RewardPack pack = OfferManager.Instance.GetNewActualOffer();
            Assert.Equal("starter_pack", pack.ID);
            Game.WindowMgr.OpenWindow(WindowID.SpecialOfferWindow, null, pack);
            HostSetup.Wait(1);
            Assert.True(OfferManager.Instance.RewardTimerRunning);
            Assert.True(HostSetup.Tap("SpecialOfferWindow(Clone)/Close"));
            Assert.False(IsOpen(WindowID.SpecialOfferWindow));

            // The next app open shows the running offer on the campaign screen, once.
            Start();
            Assert.True(IsOpen(WindowID.SpecialOfferWindow));
            Assert.True(HostSetup.Tap("SpecialOfferWindow(Clone)/Close"));
            // After the offer has been shown once on this app open, returning to the campaign
            // screen does not show it again.
            Game.ScreenMgr.ChangeScreen(ScreenIDs.CAMPAIGN_SCREEN);
            HostSetup.Wait(3);
            Assert.False(IsOpen(WindowID.SpecialOfferWindow));

            Game.WindowMgr.OpenWindow(WindowID.SpecialOfferWindow, null, OfferManager.Instance.GetActualOffer());
            HostSetup.Wait(1);
            // Taking a day off the offer timer ends it: the window closes by itself and no current
            // offer remains.
            OfferManager.SpecialOfferTimerRef.RemoveTime(24 * 3600);
            HostSetup.Wait(1);

            Assert.False(IsOpen(WindowID.SpecialOfferWindow));
            Assert.Null(OfferManager.Instance.GetActualOffer());
        }

        [Fact]
        public void ASingleOfferForMissingItemsIsBoughtWithDiamonds()
        {
            SetDiamonds(50);
            long bricks = Balance(CurrencyID.Brick);
            Game.WindowMgr.OpenWindow(WindowID.SingleOffer, null, new SingleOfferData(new CurrencyAmount(CurrencyID.Brick, 4), false));
            HostSetup.Wait(1);
            Assert.Contains("Price", HostSetup.Show());

            Assert.True(HostSetup.Tap("SingleOfferWindow(Clone)/Buy"));
            HostSetup.Wait(1);

            Assert.Equal(bricks + 4, Balance(CurrencyID.Brick));
            // Four bricks at 5 diamonds each cost 20, so 50 diamonds leave 30.
            Assert.Equal(50 - 4 * 5, Balance(CurrencyID.Diamonds));
            Assert.False(IsOpen(WindowID.SingleOffer));
        }

        [Fact]
        public void ThePiggyBankFillsFromMatchesBreaksAndPaysOut()
        {
            PiggyBankManager piggy = PiggyBankManager.Instance;
            // The bank starts at 1000, and 150 match coins raise it by 300.
            Assert.Equal(1000, piggy.Balance);

            // The coins of a match: the bank takes in twice as much while it is nearly empty.
            Currency.Instance.AddCoins(150);
            Assert.Equal(1300, piggy.Balance);

            // Coins gained with a window on top show the pig in it.
            SetDiamonds(10);
            OpenShop(NewShopWindowController.Tab.Coins);
            // This exchange adds 1000 coins and is expected to fill the bank to its Capacity. The
            // pig button then shows on the foreground layer above the shop.
            Assert.True(HostSetup.Tap("CoinsSection/Exchange1"));
            Assert.Equal(piggy.Capacity, piggy.Balance);
            long coins = Balance(CurrencyID.Coins);

            Assert.True(HostSetup.Tap("Foreground/PiggyBankButton(Clone)"));
            HostSetup.Wait(1);
            Assert.Null(HostSetup.Find("PiggyBankWindow(Clone)/BreakPaid"));
            // Only the free break is offered the first time. Breaking and claiming pays 1500
            // coins, resets the bank to 1000, and uses up the free break.
            Assert.True(HostSetup.Tap("PiggyBankWindow(Clone)/BreakFree"));
            Assert.True(HostSetup.Tap("PiggyBankWindow(Clone)/Claim"));
            HostSetup.Wait(1);

            Assert.Equal(coins + 1500, Balance(CurrencyID.Coins));
            Assert.Equal(1000, piggy.Balance);
            Assert.Equal(0, piggy.FreeUsesRemaining);
            Assert.False(IsOpen(WindowID.PiggyBankWindow));

            // Opened again, the pig is whole and asks for a break (now paid) before any claim.
            SetDiamonds(10);
            // The shop is still open under the closed piggy window, so the exchange can be tapped
            // again here.
            Assert.True(HostSetup.Tap("CoinsSection/Exchange1"));
            Assert.True(HostSetup.Tap("Foreground/PiggyBankButton(Clone)"));
            HostSetup.Wait(1);
            Assert.NotNull(HostSetup.Find("PiggyBankWindow(Clone)/BreakPaid"));
            Assert.Null(HostSetup.Find("PiggyBankWindow(Clone)/Claim"));

            // The free use stays spent after a restart.
            Start();
            Assert.Equal(0, PiggyBankManager.Instance.FreeUsesRemaining);
        }

        [Fact]
        public void TheMysteryBoxGivesItsRewardAfterAnAd()
        {
            int watched = 0;
            MysteryBoxWindowController.OnMysteryAdWatched.AddListener(() => watched++);
            // Totals every currency, so the check holds whichever currency the box pays out in.
            long total = Enum.GetValues(typeof(CurrencyID)).Cast<CurrencyID>().Sum(id => Balance(id));
            OpenShop(NewShopWindowController.Tab.Chests);
            Assert.NotNull(HostSetup.Find("MysteryBox/Alert"));
            Assert.True(HostSetup.Tap("ChestsSection/MysteryBox"));
            HostSetup.Wait(1);

            Assert.True(HostSetup.Tap("MysteryBoxWindow(Clone)/Watch"));
            HostSetup.Wait(1);

            Assert.Equal(1, watched);
            Assert.Equal(1, GlobalData.ApplicationData.MysteryCratesOpened);
            // The last watch is stored as the app-open count, which ties the box's alert to the
            // current app open. After the ad the alert is gone.
            Assert.Equal(GlobalData.ApplicationData.AppOpenCount, GlobalData.ApplicationData.MysteryVideoLastWatch);
            Assert.NotNull(HostSetup.Find("MysteryBoxWindow(Clone)/Reward"));
            Assert.True(Enum.GetValues(typeof(CurrencyID)).Cast<CurrencyID>().Sum(id => Balance(id)) > total);
            Assert.True(HostSetup.Tap("MysteryBoxWindow(Clone)/Close"));
            Assert.Null(HostSetup.Find("MysteryBox/Alert"));
        }

        #endregion

        #region Rules

        [Fact]
        public void AnExchangeWithoutEnoughDiamondsChangesNothing()
        {
            // Nine diamonds is one short of the 10 the exchange needs, so the balances stay put
            // and the shop switches to the Diamonds tab.
            SetDiamonds(9);
            OpenShop(NewShopWindowController.Tab.Coins);
            long coins = Balance(CurrencyID.Coins);

            Assert.True(HostSetup.Tap("CoinsSection/Exchange1"));
            HostSetup.Wait(1);

            Assert.Equal(coins, Balance(CurrencyID.Coins));
            Assert.Equal(9, Balance(CurrencyID.Diamonds));
            Assert.Equal("Diamonds", SelectedTab());
        }

        [Fact]
        public void ARefusedOfferPurchaseGrantsNothing()
        {
            GlobalData.StatsData.MatchesPlayed = 3;
            Game.WindowMgr.OpenWindow(WindowID.SpecialOfferWindow, null, OfferManager.Instance.GetNewActualOffer());
            HostSetup.Wait(1);
            long diamonds = Balance(CurrencyID.Diamonds), coins = Balance(CurrencyID.Coins);

            Assert.True(HostSetup.Tap("SpecialOfferWindow(Clone)/Buy"));
            HostSetup.Wait(1);

            // The refusal grants nothing and records no bought offer, while the offer's timer
            // keeps running.
            Assert.Equal(new[] { "starter_pack" }, IAPButton.FailedPurchases);
            Assert.Equal(diamonds, Balance(CurrencyID.Diamonds));
            Assert.Equal(coins, Balance(CurrencyID.Coins));
            Assert.Empty(GlobalData.ApplicationData.BoughtOffersList);
            Assert.True(OfferManager.Instance.RewardTimerRunning);
        }

        [Fact]
        public void APaidOfferGrantsItsItemsOnce()
        {
            GlobalData.StatsData.MatchesPlayed = 3;
            Game.WindowMgr.OpenWindow(WindowID.SpecialOfferWindow, null, OfferManager.Instance.GetNewActualOffer());
            HostSetup.Wait(1);
            long diamonds = Balance(CurrencyID.Diamonds), coins = Balance(CurrencyID.Coins);
            // The button is found before the click because the window closes once the purchase
            // completes.
            GameObject buy = HostSetup.Find("SpecialOfferWindow(Clone)/Buy");

            // The store is paid before it answers: the window closes, and no refusal follows.
            Assert.True(UnityEngine.EventSystems.Pointer.Click(buy));
            // Completes the purchase for this button's product, which pays 150 diamonds and 5000
            // coins and closes the window.
            IAPButton.CompletePurchaseForTest(buy.GetComponent<IAPButton>());
            HostSetup.Wait(1);

            Assert.Equal(diamonds + 150, Balance(CurrencyID.Diamonds));
            Assert.Equal(coins + 5000, Balance(CurrencyID.Coins));
            Assert.False(IsOpen(WindowID.SpecialOfferWindow));
            Assert.Empty(IAPButton.FailedPurchases);
            // An offer that has been bought is not offered again.
            Assert.Null(OfferManager.Instance.GetNewActualOffer());
            // After a reboot, the bought list still holds the offer and the offer window is not
            // shown again.
            Start();
            Assert.Equal(new[] { "starter_pack" }, GlobalData.ApplicationData.BoughtOffersList);
            Assert.Equal(diamonds + 150, Balance(CurrencyID.Diamonds));
            Assert.False(IsOpen(WindowID.SpecialOfferWindow));
        }

        #endregion
    }
}
