/*
 * Boots a game for each test from a fresh save folder named through the GAME_DATA_DIR variable,
 * then drives the stadium screen by tapping scene paths. It checks currencies, BuildingsData and
 * the timers held in TimerManager's PersistentTimerManager. Building and upgrading share one timer
 * under StadiumController.StadiumTimerID, whose Param names the building being worked on. Income
 * gathers on a separate daily timer reached through
 * QUAROVIOTimerManager.StadiumDailyRewardTimerRef. Tests take time off these timers instead of
 * waiting, and they call Boot again on the same folder to check what was saved.
 */
using System;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Screens.StadiumScreen;
using Assets.Scripts.Timers;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stadium: building and upgrading on the shared build timer, skipping it, taking the new
    /// level, the buildings' daily income and the info popup. Timers run on the wall clock, so a
    /// test takes time off a timer rather than waiting for it.
    /// </summary>
    public class StadiumTests : IDisposable
    {
        /// <summary>
        /// One day in seconds, the unit that RemoveTime is given here.
        /// </summary>
        private const int Day = 86400;

        /// <summary>
        /// A start with a match on record (the first start plays one), so the game opens on the
        /// Campaign screen; then the stadium through the navigation bar.
        /// </summary>
        public StadiumTests()
        {
            string saveDir = Saves.NewDir();
            // The folder variable is set before the reset, and the stats are saved before Boot, so
            // the boot loads one played match from that folder.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveDir);
            Engine.Reset();
            GlobalData.StatsData.MatchesPlayed = 1;
            GlobalData.StatsDS.Save();
            Saves.TutorialsPlayed(saveDir);
            HostSetup.Boot(saveDir);

            // The wait gives the screen change time to finish before the current screen is
            // checked.
            Assert.True(HostSetup.Tap("Navigation/Stadium"));
            HostSetup.Wait(1.5f);
            Assert.Equal(ScreenIDs.STADIUM_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        #region Helpers

        private static PersistentTimerManager Timers
        {
            get { return TimerManager.Instance.tm; }
        }

        private static TimerInfoSO BuildTimer
        {
            // Null when no build is in progress, which is how the tests check that a finished
            // build cleared its timer.
            get { return Timers.GetTimerInfo(StadiumController.StadiumTimerID); }
        }

        private static long Balance(CurrencyID id)
        {
            return Currency.Instance.GetCurrency(id);
        }

        private static void Give(CurrencyID id, long amount)
        {
            Currency.Instance.AddCurrency(id, amount, true);
        }

        private static string TextOf(string path)
        {
            // A missing object makes this throw rather than fail an assertion.
            return HostSetup.Find(path).GetComponent<Text>().text;
        }

        private static bool WindowOpen(WindowID id)
        {
            return HostSetup.OpenWindows().Any(w => w.WindowId == id);
        }

        /// <summary>Build mode on, then the building's window: build or upgrade it there.</summary>
        private static void OpenBuildingWindow(string building)
        {
            // Build mode must be on first: tapping the building is what opens its window.
            Assert.True(HostSetup.Tap("Stadium/BuildMode"));
            Assert.True(HostSetup.Tap("Stadium/" + building));
            HostSetup.Wait(0.5f);
            Assert.True(WindowOpen(WindowID.BuildingWindow));
        }

        private static void StartBuildingTheBrickyard()
        {
            // Gives exactly the coin price of the Brickyard's first level, so the tap can afford
            // it. The build is expected to run for 900 seconds.
            Give(CurrencyID.Coins, BuildingUpgradeConstant.GetUpgradePrice(BuildingID.Brickyard, 1));
            OpenBuildingWindow("Brickyard");
            Assert.True(HostSetup.Tap("BuildingWindow(Clone)/SingleButton/Upgrade"));
            HostSetup.Wait(0.5f);
        }

        /// <summary>A day off the shared income timer: every built building has a day's income gathered.</summary>
        private static void ADayPasses()
        {
            QUAROVIOTimerManager.StadiumDailyRewardTimerRef.RemoveTime(Day);
            HostSetup.Wait(2f);
        }

        #endregion Helpers

        [Fact]
        public void UpgradingABuildingForCoinsAndBricksStartsItsTimer()
        {
            Give(CurrencyID.Coins, 2000);
            Give(CurrencyID.Brick, 5);
            OpenBuildingWindow("Stadium");
            // Level 2 costs 500 + 1000 coins and 1 + 2 bricks, and takes 2 × 900 s × 2.
            Assert.Equal("1", TextOf("BuildingWindow(Clone)/Level"));
            Assert.Equal("Upgrade", TextOf("SingleButton/Upgrade/Text"));
            // 1500 is the 500 + 1000 coins of the upgrade. Tapping leaves 2000 − 1500 = 500 coins
            // and 5 − 3 = 2 bricks.
            Assert.Equal("1500", TextOf("SingleButton/Upgrade/Price/Value"));

            Assert.True(HostSetup.Tap("BuildingWindow(Clone)/SingleButton/Upgrade"));

            Assert.Equal(500, Balance(CurrencyID.Coins));
            Assert.Equal(2, Balance(CurrencyID.Brick));
            Assert.NotNull(BuildTimer);
            Assert.Equal("Stadium", BuildTimer.Param);
            Assert.True(Timers.IsTimerRunning(StadiumController.StadiumTimerID));
            // The range allows a few seconds of wall clock to pass after the timer starts at 3600.
            Assert.InRange(Timers.GetTimerExpirationDuration(BuildTimer), 3590, 3600);
            Assert.True(GlobalData.BuildingsData.BuildingInProgress);
            // The window turns to the skip buttons; the stadium shows its build timer.
            Assert.NotNull(HostSetup.Find("BuildingWindow(Clone)/DoubleButton/Skip"));
            Assert.True(HostSetup.Tap("BuildingWindow(Clone)/Back"));
            Assert.NotNull(HostSetup.Find("Stadium/Stadium/Timer/Time"));
            // The level stays at 1 until the timer ends and the new level is taken.
            Assert.Equal(1, GlobalData.BuildingsData.StadiumLevel);
        }

        [Fact]
        public void DiamondsSkipTheBuildTimer()
        {
            StartBuildingTheBrickyard();
            Give(CurrencyID.Diamonds, 10);

            // 15 minutes left cost 3 diamonds.
            Assert.Equal("3", TextOf("DoubleButton/Skip/Price/Value"));
            Assert.True(HostSetup.Tap("BuildingWindow(Clone)/DoubleButton/Skip"));
            HostSetup.Wait(0.5f);

            // Skipping costs 3 diamonds, so 10 leave 7. The timer ends at once and the Done marker
            // appears.
            Assert.Equal(7, Balance(CurrencyID.Diamonds));
            Assert.True(Timers.IsTimerExpired(StadiumController.StadiumTimerID));
            Assert.False(WindowOpen(WindowID.BuildingWindow));
            Assert.NotNull(HostSetup.Find("Stadium/Brickyard/Done"));
        }

        [Fact]
        public void AVideoSkipsTheBuildTimer()
        {
            StartBuildingTheBrickyard();

            // Under an hour left, the video takes all of it.
            Assert.True(HostSetup.Tap("BuildingWindow(Clone)/DoubleButton/SkipVideo"));
            HostSetup.Wait(2f);

            // The video skip costs no diamonds.
            Assert.Equal(0, Balance(CurrencyID.Diamonds));
            Assert.True(Timers.IsTimerExpired(StadiumController.StadiumTimerID));
            Assert.False(WindowOpen(WindowID.BuildingWindow));
            Assert.NotNull(HostSetup.Find("Stadium/Brickyard/Done"));
        }

        [Fact]
        public void WhenTheTimerEndsTheBuildingTakesItsNewLevel()
        {
            StartBuildingTheBrickyard();
            Assert.True(HostSetup.Tap("BuildingWindow(Clone)/Back"));
            Assert.Null(HostSetup.Find("Stadium/Brickyard/Done"));

            // Taking the whole 900 seconds off ends the build. The Done marker appears only after
            // the screen refreshes during the wait.
            UnityEngine.Object.FindObjectOfType<StadiumController>().StadiumTimer.RemoveTime(900);
            HostSetup.Wait(2f);
            Assert.True(HostSetup.Tap("Stadium/Brickyard/Done"));

            // Tapping Done raises the level, removes the build timer and clears the in-progress
            // flag.
            Assert.Equal(1, GlobalData.BuildingsData.BrickyardLevel);
            Assert.Null(BuildTimer);
            Assert.False(GlobalData.BuildingsData.BuildingInProgress);
            Assert.Equal("1", TextOf("Stadium/Brickyard/Level"));

            // The new level is saved: a restart still has it.
            HostSetup.Boot(Environment.GetEnvironmentVariable("GAME_DATA_DIR"));
            Assert.Equal(1, GlobalData.BuildingsData.BrickyardLevel);
        }

        [Fact]
        public void TheIncomeOfTheBuildingsSurvivesARestart()
        {
            StartBuildingTheBrickyard();
            Assert.True(HostSetup.Tap("BuildingWindow(Clone)/DoubleButton/SkipVideo"));
            HostSetup.Wait(2f);
            Assert.True(HostSetup.Tap("Stadium/Brickyard/Done"));

            // Half a day later, after a restart, each building has half a day's income.
            QUAROVIOTimerManager.StadiumDailyRewardTimerRef.RemoveTime(Day / 2);
            HostSetup.Boot(Environment.GetEnvironmentVariable("GAME_DATA_DIR"));
            Assert.True(HostSetup.Tap("Navigation/Stadium"));
            HostSetup.Wait(1.5f);
            // Half of the stadium's 500 a day is 250, and the brickyard has gathered 2.
            Assert.Equal("250", TextOf("Stadium/Stadium/Claim/Amount"));
            Assert.Equal("2", TextOf("Stadium/Brickyard/Claim/Amount"));
        }

        [Fact]
        public void AVideoDoublesTheIncomeOfAllBuildings()
        {
            ADayPasses();
            // The asserted 1000 coins is the stadium's day of 500 doubled. Afterwards nothing is
            // left to claim.
            Assert.True(HostSetup.Tap("Stadium/DoubleReward"));
            HostSetup.Wait(2f);

            Assert.Equal(1000, Balance(CurrencyID.Coins));
            Assert.Null(HostSetup.Find("Stadium/Stadium/Claim"));
        }

        [Fact]
        public void TheInfoPopupShowsEachBuildingsLevelAndIncome()
        {
            Assert.True(HostSetup.Tap("Stadium/Info"));
            HostSetup.Wait(0.5f);

            Assert.True(WindowOpen(WindowID.BuildingsInfoWindow));
            Assert.Equal("1", TextOf("BuildingsInfoWindow(Clone)/Stadium/Level/Value"));
            Assert.Equal("500", TextOf("BuildingsInfoWindow(Clone)/Stadium/Income/Value"));
            // A locked building shows its Locked marker in place of a level.
            Assert.NotNull(HostSetup.Find("BuildingsInfoWindow(Clone)/Hospital/Locked"));
            Assert.Null(HostSetup.Find("BuildingsInfoWindow(Clone)/Hospital/Level"));

            Assert.True(HostSetup.Tap("BuildingsInfoWindow(Clone)/Close"));
            Assert.False(WindowOpen(WindowID.BuildingsInfoWindow));
        }

        [Fact]
        public void AnUpgradeWithoutEnoughBricksIsRefused()
        {
            Give(CurrencyID.Coins, 2000);
            Give(CurrencyID.Brick, 2);
            OpenBuildingWindow("Stadium");

            // The result is not asserted. Three bricks are needed and only 2 are held, so nothing
            // is spent and no build timer starts.
            HostSetup.Tap("BuildingWindow(Clone)/SingleButton/Upgrade");

            Assert.Equal(2000, Balance(CurrencyID.Coins));
            Assert.Equal(2, Balance(CurrencyID.Brick));
            Assert.Null(BuildTimer);
            Assert.Equal(1, GlobalData.BuildingsData.StadiumLevel);
        }

        [Fact]
        public void IncomeIsClaimedOnceADay()
        {
            ADayPasses();
            Assert.True(HostSetup.Tap("Stadium/Stadium/Claim"));
            // One day's stadium income is 500 coins.
            Assert.Equal(500, Balance(CurrencyID.Coins));

            // Gathering starts again from nothing: no claim until time has passed.
            HostSetup.Wait(2f);
            Assert.Null(HostSetup.Find("Stadium/Stadium/Claim"));
            Assert.False(HostSetup.Tap("Stadium/Stadium/Claim"));
            Assert.Equal(500, Balance(CurrencyID.Coins));

            // Half a day later half a day's income is there, and it is paid once.
            QUAROVIOTimerManager.StadiumDailyRewardTimerRef.RemoveTime(Day / 2);
            HostSetup.Wait(2f);
            Assert.Equal("250", TextOf("Stadium/Stadium/Claim/Amount"));
            Assert.True(HostSetup.Tap("Stadium/Stadium/Claim"));
            HostSetup.Wait(2f);
            Assert.Null(HostSetup.Find("Stadium/Stadium/Claim"));
            // 500 from the first claim plus 250 for the half day gives 750.
            Assert.Equal(750, Balance(CurrencyID.Coins));
        }
    }
}
