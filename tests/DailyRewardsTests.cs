/*
 * Tests the lucky wheel and the daily reward calendar through the user interface, using taps,
 * waits and a fresh save folder for each test. BootOnCampaign writes the match and tutorial
 * records before it boots, so the start lands on the Campaign screen. PassTime shortens a real
 * timer and saves the timer store, so rules that depend on time are checked without waiting for
 * them. ShownReward reads the reward panel, so each claim can be checked against the actual
 * balance. BootWithAClaimableReward combines these and boots a second time, so the daily reward
 * manager starts with its countdown already over.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Timers;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The lucky wheel (free, video and diamond spins; the tile's reward, doubled by a video) and the
    /// daily reward calendar (opened on the Campaign screen, claimed or doubled, then a countdown).
    /// </summary>
    public class DailyRewardsTests : IDisposable
    {
        private readonly string _saveDir = Saves.NewDir();

        public void Dispose()
        {
            Engine.Reset();
            // Directory.Delete throws on a missing folder, so the folder is deleted only if it
            // exists.
            if (Directory.Exists(_saveDir))
            {
                Directory.Delete(_saveDir, true);
            }
        }

        /// <summary>A played match on record, so the start opens the Campaign screen.</summary>
        private void BootOnCampaign()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", _saveDir);
            Engine.Reset();
            // The stats are saved before the boot, so the boot reads one played match and opens
            // Campaign rather than a first match.
            GlobalData.StatsData.MatchesPlayed = 1;
            GlobalData.StatsDS.Save();
            Saves.TutorialsPlayed(_saveDir);
            // A new program: the daily reward has not been shown in this session yet.
            GlobalData.DailyRewardsAutoOpened = false;
            HostSetup.Boot(_saveDir);
            Assert.Equal(ScreenIDs.CAMPAIGN_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        private static bool IsOpen(WindowID id)
        {
            return HostSetup.OpenWindows().Any(w => w.WindowId == id);
        }

        private static string TextOf(string path)
        {
            return HostSetup.Find(path).GetComponent<Text>().text;
        }

        /// <summary>Lets the timer run out, as if its time had passed, and keeps it in the save.</summary>
        private static void PassTime(TimerController timer)
        {
            // One second more than the remaining time is removed, so the timer ends up past zero
            // even with a fraction left. For example, 3599.6 s remaining means 3600.6 s removed.
            // The save keeps the expiry for a later Boot, and the wait lets frames run so the
            // expiry is noticed.
            timer.RemoveTime((float)timer.GetRemainingTimeInSeconds() + 1f);
            TimerManager.Instance.tm.Save();
            HostSetup.Wait(1.5f);
        }

        // ------------------------------------------------------------------ lucky wheel

        private static void OpenWheel()
        {
            Assert.True(HostSetup.Tap("LuckyWheelButton"));
            HostSetup.Wait(1f);
            Assert.True(IsOpen(WindowID.LuckyWheelWindow));
        }

        /// <summary>Runs until the wheel stops and the reward panel shows the tile's reward.</summary>
        private static void WaitForReward()
        {
            // The 60 s limit leaves room for the spin animation before the panel appears.
            Assert.True(Engine.RunUntil(() => HostSetup.Find("LuckyWheelWindow(Clone)/Reward") != null, 60f));
        }

        /// <summary>The reward panel's currency and amount (the one prize shown), or null for a card or spins.</summary>
        private static CurrencyAmount ShownReward()
        {
            // The panels are checked in this order and the first one found is returned. Its amount
            // is read with long.Parse, so the text must be plain digits.
            foreach (var (name, id) in new[] { ("Coins", CurrencyID.Coins), ("Diamonds", CurrencyID.Diamonds), ("Shields", CurrencyID.Shields), ("Bricks", CurrencyID.Brick) })
            {
                if (HostSetup.Find("Reward/" + name) != null)
                {
                    return new CurrencyAmount(id, long.Parse(TextOf("Reward/" + name + "/Amount")));
                }
            }
            return null;
        }

        [Fact]
        public void FreeSpinStopsOnATileThatPaysItsReward()
        {
            BootOnCampaign();
            Assert.NotNull(HostSetup.Find("LuckyWheelButton/Alert"));
            OpenWheel();
            Assert.Equal(12, HostSetup.Find("Wheel/Tiles").transform.childCount);

            Assert.True(HostSetup.Tap("SpinFree"));
            Assert.Null(HostSetup.Find("SpinFree"));
            WaitForReward();

            CurrencyAmount reward = ShownReward();
            // When no currency is shown, before is 0 and is never used, because the currency check
            // below runs only for a non-null reward.
            long before = reward != null ? Currency.Instance.GetCurrency(reward.ID) : 0;
            int spinsBefore = GlobalData.CampaignGlobalData.LuckyWheelFreeSpins;
            Assert.True(HostSetup.Tap("Reward/Claim"));

            Assert.Null(HostSetup.Find("LuckyWheelWindow(Clone)/Reward"));
            if (reward != null)
            {
                Assert.Equal(before + reward.Value, Currency.Instance.GetCurrency(reward.ID));
            }
            else
            {
                // A card or spins tile pays no currency, so the only check is that the free spin
                // count has not fallen below its value when the panel appeared.
                Assert.True(GlobalData.CampaignGlobalData.LuckyWheelFreeSpins >= spinsBefore);
            }
        }

        [Fact]
        public void AfterTheFreeSpinOneVideoSpinThenDiamondSpinsAtARisingPrice()
        {
            BootOnCampaign();
            // With no free spins and the video spin not yet used, the video button is the one
            // offered, and 100 diamonds cover the diamond spins after it.
            GlobalData.CampaignGlobalData.LuckyWheelFreeSpins = 0;
            GlobalData.CampaignGlobalData.LuckyWheelVideoSpin = false;
            Currency.Instance.Diamonds = 100;
            OpenWheel();

            Assert.True(HostSetup.Tap("SpinVideo"));
            WaitForReward();
            HostSetup.Tap("Reward/Claim");
            Assert.Null(HostSetup.Find("SpinVideo"));

            long diamonds = Currency.Instance.Diamonds;
            Assert.Equal("10", TextOf("SpinDiamond/Price"));
            Assert.True(HostSetup.Tap("SpinDiamond"));
            // The diamonds are taken when the button is tapped, before the wheel stops.
            Assert.Equal(diamonds - 10, Currency.Instance.Diamonds);
            WaitForReward();
            HostSetup.Tap("Reward/Claim");
            // Each diamond spin raises the price: 10 for the first, 20 for the next.
            Assert.Equal("20", TextOf("SpinDiamond/Price"));
        }

        [Fact]
        public void AVideoDoublesTheReward()
        {
            BootOnCampaign();
            OpenWheel();
            HostSetup.Tap("SpinFree");
            WaitForReward();
            CurrencyAmount reward = ShownReward();
            Assert.NotNull(reward);
            long before = Currency.Instance.GetCurrency(reward.ID);

            Assert.True(HostSetup.Tap("Reward/Video"));
            // A video can take a while to finish, so the test waits up to 30 s for the panel to
            // close.
            Assert.True(Engine.RunUntil(() => HostSetup.Find("LuckyWheelWindow(Clone)/Reward") == null, 30f));
            // The video pays the shown amount twice; for example, a panel showing 50 coins adds
            // 100.
            Assert.Equal(before + 2 * reward.Value, Currency.Instance.GetCurrency(reward.ID));
        }

        [Fact]
        public void NoFreeSpinBeforeTheTimerEnds()
        {
            BootOnCampaign();
            // The countdown that runs from the first start is over: the free spin starts a new one.
            PassTime(QUAROVIOTimerManager.LuckyWheelTimerRef);
            OpenWheel();
            HostSetup.Tap("SpinFree");
            WaitForReward();
            HostSetup.Tap("Reward/Claim");

            // The free spin is used up, and the wheel shows its countdown instead of the free
            // button.
            Assert.Equal(0, GlobalData.CampaignGlobalData.LuckyWheelFreeSpins);
            Assert.False(HostSetup.Tap("SpinFree"));
            Assert.NotNull(HostSetup.Find("LuckyWheelWindow(Clone)/Timer"));

            PassTime(QUAROVIOTimerManager.LuckyWheelTimerRef);
            // Ending the countdown gives back exactly one free spin.
            Assert.Equal(1, GlobalData.CampaignGlobalData.LuckyWheelFreeSpins);
            Assert.True(HostSetup.Tap("SpinFree"));
        }

        [Fact]
        public void AFreeSpinDuringTheFirstCountdownComesBackWhenItEnds()
        {
            BootOnCampaign();
            OpenWheel();
            HostSetup.Tap("SpinFree");
            WaitForReward();
            HostSetup.Tap("Reward/Claim");
            Assert.False(HostSetup.Tap("SpinFree"));

            PassTime(QUAROVIOTimerManager.LuckyWheelTimerRef);
            Assert.Equal(1, GlobalData.CampaignGlobalData.LuckyWheelFreeSpins);
            Assert.True(HostSetup.Tap("SpinFree"));
        }

        [Fact]
        public void ADiamondSpinWithoutDiamondsIsRefused()
        {
            BootOnCampaign();
            GlobalData.CampaignGlobalData.LuckyWheelFreeSpins = 0;
            // The video spin is already used, so only the diamond button is left, and 5 diamonds
            // are below the first price of 10.
            GlobalData.CampaignGlobalData.LuckyWheelVideoSpin = true;
            Currency.Instance.Diamonds = 5;
            OpenWheel();

            Assert.True(HostSetup.Tap("SpinDiamond"));
            HostSetup.Wait(5f);
            Assert.Equal(5, Currency.Instance.Diamonds);
            Assert.Null(HostSetup.Find("LuckyWheelWindow(Clone)/Reward"));
            // A refused spin takes nothing, shows no reward and opens the shop.
            Assert.True(IsOpen(WindowID.ShopWindow));
        }

        // ------------------------------------------------------------------ daily reward

        /// <summary>Boots, lets the first countdown run out, and starts again: the reward is claimable.</summary>
        private void BootWithAClaimableReward()
        {
            BootOnCampaign();
            // The daily timer's first countdown is ended and saved, and the program starts again,
            // so the manager loads a finished timer and marks the reward claimable.
            PassTime(Game.DailyRewardsMgr.DailyTimer);
            HostSetup.Boot(_saveDir);
            Assert.True(Game.DailyRewardsMgr.Claimable);
        }

        [Fact]
        public void TheDailyRewardOpensOnCampaignIsClaimedAndCountsDownToTheNextDay()
        {
            BootWithAClaimableReward();
            Assert.True(IsOpen(WindowID.DailyRewardWindow));
            Assert.NotNull(HostSetup.Find("Day1/Claimable"));
            HostSetup.Wait(3.5f);
            long coins = Currency.Instance.Coins;

            Assert.True(HostSetup.Tap("DailyRewardWindow(Clone)/Claim"));
            // Day 1 pays 100 coins and moves the calendar index from 0 to 1.
            Assert.Equal(coins + 100, Currency.Instance.Coins);
            Assert.Equal(1, GlobalData.ApplicationData.DailyRewardIndex);
            Assert.NotNull(HostSetup.Find("Day1/Claimed"));
            Assert.Null(HostSetup.Find("DailyRewardWindow(Clone)/Claim"));
            HostSetup.Wait(1.5f);
            Assert.NotEqual("", TextOf("DailyRewardWindow(Clone)/Timer/Time"));
        }

        [Fact]
        public void AVideoClaimsTheDailyRewardDoubled()
        {
            BootWithAClaimableReward();
            HostSetup.Wait(3.5f);
            long coins = Currency.Instance.Coins;

            Assert.True(HostSetup.Tap("DailyRewardWindow(Clone)/Video"));
            Assert.True(Engine.RunUntil(() => !Game.DailyRewardsMgr.Claimable, 30f));
            // A video claim pays the day's 100 coins twice, 200 in all.
            Assert.Equal(coins + 200, Currency.Instance.Coins);
        }

        [Fact]
        public void ADailyRewardIsClaimedOnceADayAndTheCalendarAdvances()
        {
            BootWithAClaimableReward();
            Assert.True(Game.DailyRewardsMgr.ClaimReward());
            long coins = Currency.Instance.Coins;
            // A second claim on the same day returns false and pays nothing, and the calendar
            // stays on index 1.
            Assert.False(Game.DailyRewardsMgr.ClaimReward());
            Assert.Equal(coins, Currency.Instance.Coins);
            Assert.Equal(1, GlobalData.ApplicationData.DailyRewardIndex);

            PassTime(Game.DailyRewardsMgr.DailyTimer);
            Assert.True(Game.DailyRewardsMgr.Claimable);
            Assert.True(Game.DailyRewardsMgr.ClaimReward());
            // The new day's claim adds another 100 coins to the balance noted after the first
            // claim and moves the index to 2.
            Assert.Equal(coins + 100, Currency.Instance.Coins);
            Assert.Equal(2, GlobalData.ApplicationData.DailyRewardIndex);
        }
    }
}
