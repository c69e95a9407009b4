using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Mobile;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Timers;
using Assets.SimpleAndroidNotifications;
using Host;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The services around the game: settings (language, controls, sound), notifications on pause,
    /// analytics of the screens.
    /// </summary>
    public class ServicesTests : IDisposable
    {
        private const string Settings = "GlobalSettingsWindow(Clone)";
        private const string Language = "LanguageWindow(Clone)";

        private readonly string _saveDir = Saves.NewDir();

        public void Dispose()
        {
            Engine.Reset();
            NotificationManager.CancelAll();
            NotificationManager.LaunchCallback = null;
            GoogleAnalyticsV3.ClearRecords();
            SoundManager.ResetRecords();
            LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[0];
            if (Directory.Exists(_saveDir))
            {
                Directory.Delete(_saveDir, true);
            }
        }

        /// <summary>A start with a match on record, so the game opens on the Campaign screen.</summary>
        private void BootOnCampaign(int matchesPlayed = 1, int scoredGoals = 0)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", _saveDir);
            Engine.Reset();
            GlobalData.StatsData.MatchesPlayed = matchesPlayed;
            GlobalData.StatsData.ScoredGoals = scoredGoals;
            GlobalData.StatsDS.Save();
            Saves.TutorialsPlayed(_saveDir);
            HostSetup.Boot(_saveDir);
            Assert.Equal(ScreenIDs.CAMPAIGN_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        /// <summary>The settings window, opened by the Campaign screen's Settings button.</summary>
        private static void OpenSettings()
        {
            Tap("CampaignScreen/Settings");
            Assert.True(IsOpen(WindowID.GlobalSettingsWindow));
        }

        /// <summary>
        /// The first campaign match, from its tile on the Campaign screen, at its kick-off; with
        /// lobKickIntro the intro shown while the second match is the latest is closed first.
        /// </summary>
        private static MatchManager PlayFirstMatch(bool lobKickIntro = false)
        {
            Tap("Season1/Match1");
            Tap("PlayButton");
            if (lobKickIntro)
            {
                Assert.True(Engine.RunUntil(() => HostSetup.Tap("TutorialAnimWindow(Clone)/Ok"), 5f));
            }
            MatchManager manager = UnityEngine.Object.FindObjectOfType<MatchManager>();
            Assert.True(Engine.RunUntil(() => manager.CurrentState == MatchManager.MatchState.Playing, 5f));
            return manager;
        }

        /// <summary>Ends the match with that score (the clock run out) and waits for the after-level window.</summary>
        private static void EndMatch(MatchManager manager, int left, int right)
        {
            manager.ScoreLeft = left;
            manager.ScoreRight = right;
            manager.CurrentTime = manager.MatchLength;
            Assert.True(Engine.RunUntil(() => IsOpen(WindowID.AfterLevelWindow), 5f));
        }

        private static bool IsOpen(WindowID id)
        {
            return HostSetup.OpenWindows().Any(w => w.WindowId == id);
        }

        private static string TextOf(string path)
        {
            return HostSetup.Find(path).GetComponent<Text>().text;
        }

        private static void Tap(string path)
        {
            Assert.True(HostSetup.Tap(path), "nothing to tap at " + path);
            HostSetup.Wait(1f);
        }

        [Fact]
        public void ChangingTheLanguageChangesTheTextsAndIsKeptAfterARestart()
        {
            BootOnCampaign();
            OpenSettings();
            Assert.Equal("Settings", TextOf(Settings + "/Title"));

            Tap(Settings + "/Language");
            Assert.True(IsOpen(WindowID.LanguageWindow));
            Assert.Equal("Language", TextOf(Language + "/Title"));

            Tap(Language + "/Czech");
            Assert.Equal("Czech", LocalizationManager.CurrentLanguage);
            Assert.Equal("Jazyk", TextOf(Language + "/Title"));

            Tap(Language + "/Close");
            Assert.False(IsOpen(WindowID.LanguageWindow));
            Assert.Equal("Nastavení", TextOf(Settings + "/Title"));

            // Kept after a restart.
            HostSetup.Boot(_saveDir);
            OpenSettings();
            Assert.Equal("Nastavení", TextOf(Settings + "/Title"));
        }

        /// <summary>
        /// Two child windows of the settings: the later one opens on top. A second copy of a window
        /// opened while its kept instance is busy is destroyed on close; the kept instance is reused.
        /// </summary>
        [Fact]
        public void ChildWindowsStackInOpeningOrderAndAnExtraCopyIsDestroyedOnClose()
        {
            BootOnCampaign();
            OpenSettings();
            WindowDetail settings = HostSetup.OpenWindows().Single(w => w.WindowId == WindowID.GlobalSettingsWindow);

            WindowDetail language = Game.WindowMgr.OpenWindow(WindowID.LanguageWindow, settings);
            Game.WindowMgr.OpenWindow(WindowID.ControlsWindow, settings);
            HostSetup.Wait(1f);
            Assert.Equal(WindowID.ControlsWindow, Game.WindowMgr.GetTopWindow(new WindowID[0]).WindowId);

            WindowDetail copy = Game.WindowMgr.OpenWindow(WindowID.LanguageWindow);
            HostSetup.Wait(1f);
            Assert.NotSame(language, copy);
            Game.WindowMgr.CloseWindow(copy);
            Game.WindowMgr.CloseWindow(language);
            HostSetup.Wait(1f);
            Assert.True(copy.RootGameObject == null);
            Assert.Same(language, Game.WindowMgr.OpenWindow(WindowID.LanguageWindow));
        }

        /// <summary>A touch button of the match (found also while a window covers it).</summary>
        private static RectTransform TouchButton(string name)
        {
            return (RectTransform)UnityEngine.Object.FindObjectOfType<LevelTouchControls>().transform.Find(name);
        }

        /// <summary>
        /// ctrl_2 (Resources/Match/Controls) puts moving on the right and jumping and kicking on the
        /// left; ctrl_1 the other way round.
        /// </summary>
        [Fact]
        public void APickedControlSchemeLaysOutTheMatchControls()
        {
            BootOnCampaign();
            OpenSettings();
            Tap(Settings + "/Controls");
            Assert.True(IsOpen(WindowID.ControlsWindow));
            Tap("ControlsWindow(Clone)/ctrl_2");
            Tap("ControlsWindow(Clone)/Close");
            Tap(Settings + "/Close");

            PlayFirstMatch();
            Assert.Equal(new Vector2(1, 0), TouchButton("Left").anchorMin);
            Assert.Equal(new Vector2(-280, 100), TouchButton("Left").anchoredPosition);
            Assert.Equal(new Vector2(0, 0), TouchButton("Kick").anchorMin);

            // Changed during the match, through its settings: the buttons move at once.
            Tap("Canvas/Options");
            Tap("LevelSettingsWindow(Clone)/Controls");
            Tap("ControlsWindow(Clone)/ctrl_1");
            Assert.Equal(new Vector2(0, 0), TouchButton("Left").anchorMin);
            Assert.Equal(new Vector2(100, 100), TouchButton("Left").anchoredPosition);
            Assert.Equal(new Vector2(1, 0), TouchButton("Kick").anchorMin);

            HostSetup.Boot(_saveDir);
            Assert.Equal("ctrl_1", GlobalData.ApplicationData.ControlType);
        }

        /// <summary>Goals10 (Resources/Achievements) needs ten goals scored in all; FirstWin a win.</summary>
        [Fact]
        public void AnAchievementUnlocksAfterTheMatchThatMeetsIt()
        {
            BootOnCampaign(scoredGoals: 9);
            MatchManager manager = PlayFirstMatch();
            Assert.False(Game.AchievementsMgr.GetAchievement("Goals10").Unlocked);

            EndMatch(manager, 2, 1);
            Assert.Equal(10, GlobalData.StatsData.ScoredGoals);
            Assert.True(Game.AchievementsMgr.GetAchievement("Goals10").Unlocked);
            Assert.False(Game.AchievementsMgr.GetAchievement("FirstWin").Unlocked);

            HostSetup.Boot(_saveDir);
            Assert.True(Game.AchievementsMgr.GetAchievement("Goals10").Unlocked);
            Assert.Single(Game.AchievementsMgr.UnlockedAchievements);
        }

        /// <summary>
        /// Opens the reward chest of a won match and waits until all its rewards are shown and the
        /// window asks to rate the app or counts down to the next match.
        /// </summary>
        private static void RevealRewards()
        {
            Assert.True(Engine.RunUntil(() => HostSetup.Tap("Rewards/Chest"), 2f));
            Assert.True(Engine.RunUntil(() => IsOpen(WindowID.RateAppWindow) || HostSetup.Find("AfterLevelWindow(Clone)/CountDown") != null, 10f));
            Engine.Frame(); // the window's open animation
        }

        /// <summary>From the 12th match on (RateAppUtils); the reward is Resources/Windows/RateAppWindow.</summary>
        [Fact]
        public void AWinByTwoOffersTheRateWindowWhoseRewardComesWithTheStoreLink()
        {
            BootOnCampaign(matchesPlayed: 12);
            EndMatch(PlayFirstMatch(), 0, 2);
            RevealRewards();
            Assert.True(IsOpen(WindowID.RateAppWindow));
            Assert.Equal("10 Diamonds", TextOf("RateAppWindow(Clone)/Reward"));
            long diamonds = Currency.Instance.GetCurrency(CurrencyID.Diamonds);

            Tap("RateAppWindow(Clone)/Rate");
            Assert.False(IsOpen(WindowID.RateAppWindow));
            Assert.Equal(diamonds + 10, Currency.Instance.GetCurrency(CurrencyID.Diamonds));
            Assert.Equal(new[] { "market://details?id=com.example.puppetgame" }, Application.OpenedURLs);

            // Rated once: a win by two after a restart asks no more.
            HostSetup.Boot(_saveDir);
            EndMatch(PlayFirstMatch(true), 0, 2);
            RevealRewards();
            Assert.False(IsOpen(WindowID.RateAppWindow));
        }

        [Fact]
        public void AWinByOneOffersNoRateWindow()
        {
            BootOnCampaign(matchesPlayed: 12);
            EndMatch(PlayFirstMatch(), 1, 2);
            RevealRewards();
            Assert.False(IsOpen(WindowID.RateAppWindow));
        }

        /// <summary>The after-level video (from the 2nd match on) pays Resources/Match/AfterLevelVideo.</summary>
        [Fact]
        public void TheAfterLevelVideoPaysItsReward()
        {
            BootOnCampaign(matchesPlayed: 2);
            EndMatch(PlayFirstMatch(), 0, 1);
            RevealRewards();
            long coins = Currency.Instance.GetCurrency(CurrencyID.Coins);

            Tap("VideoReward/Video");
            Assert.True(Engine.RunUntil(() => HostSetup.Find("VideoReward/Reward") != null, 5f));
            Assert.Null(HostSetup.Find("VideoReward/Video"));
            Assert.Equal(coins + 50, Currency.Instance.GetCurrency(CurrencyID.Coins));
        }

        /// <summary>Past MobileManager.MatchesPlayedForInterstitial (0 in the scene), leaving the after-level window shows one.</summary>
        [Fact]
        public void AnInterstitialShowsWhenTheAfterLevelWindowIsLeft()
        {
            BootOnCampaign();
            EndMatch(PlayFirstMatch(), 0, 1);
            RevealRewards();
            int shown = ChartboostSDK.Chartboost.ShownAds.Count;

            Tap("AfterLevelWindow(Clone)/Home");
            Assert.Equal(new[] { "interstitial:AfterLevel" }, ChartboostSDK.Chartboost.ShownAds.Skip(shown));
        }

        [Fact]
        public void SoundAndMusicMuteAndStayMutedAfterARestartWithTheTogglesOff()
        {
            BootOnCampaign();
            OpenSettings();

            Tap(Settings + "/SoundToggle");
            Tap(Settings + "/MusicToggle");
            Assert.True(SoundManager.IsSFXMuted);
            Assert.True(SoundManager.IsMusicMuted);

            SoundManager.ResetRecords();
            HostSetup.Boot(_saveDir);
            Assert.False(GlobalData.ApplicationData.SoundEnabled);
            Assert.True(SoundManager.IsSFXMuted);
            Assert.True(SoundManager.IsMusicMuted);

            // The settings window shows them off.
            OpenSettings();
            Assert.False(HostSetup.Find(Settings + "/SoundToggle").GetComponent<Toggle>().isOn);
            Assert.False(HostSetup.Find(Settings + "/MusicToggle").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void PauseSchedulesTheDueNotificationsAndATogglePutsItsKindOff()
        {
            BootOnCampaign();
            NotificationsManager notifications = Singleton<MobileManager>.Instance.NotificationsManager;
            ITimerManager timers = TimerManager.Instance.tm;
            timers.CreateTimer(notifications.FreeChestFirstTimerID, 600);
            timers.CreateTimer(notifications.ChestOpeningTimerID, 1200);
            timers.CreateTimer(FreeOfferTimerController.FreeOfferTimerID, 1800);

            Engine.SendApplicationPause(true);
            int[] scheduled = NotificationManager.Scheduled.Select(n => n.Id).OrderBy(id => id).ToArray();
            // The daily reward timer runs from the first start; the second free chest, the stadium
            // and the base notifications have nothing due.
            Assert.Equal(new[]
            {
                notifications.DailyRewardNotification.UniqueID,
                notifications.FreeChestFirstNotification.UniqueID,
                notifications.ChestOpeningNotification.UniqueID,
                notifications.FreeShopCoinsNotification.UniqueID,
            }, scheduled);
            NotificationParams chest = NotificationManager.Scheduled.Single(n => n.Id == notifications.ChestOpeningNotification.UniqueID);
            Assert.Equal("Your chest is open.", chest.Message);
            Assert.InRange(chest.Delay.TotalSeconds, 1190, 1200);

            Engine.SendApplicationPause(false);
            Assert.Empty(NotificationManager.Scheduled);
            OpenSettings();
            Tap(Settings + "/DailyRewardNotifications");
            Assert.False(GlobalData.ApplicationData.DailyRewNotifEnabled);

            Engine.SendApplicationPause(true);
            Assert.DoesNotContain(NotificationManager.Scheduled, n => n.Id == notifications.DailyRewardNotification.UniqueID);
            Assert.Contains(NotificationManager.Scheduled, n => n.Id == notifications.FreeChestFirstNotification.UniqueID);
        }

        [Fact]
        public void TheDailyRewardNotificationComesWhenTheDailyRewardTimerEnds()
        {
            BootOnCampaign();
            int id = Singleton<MobileManager>.Instance.NotificationsManager.DailyRewardNotification.UniqueID;

            Engine.SendApplicationPause(true);
            double remaining = Game.DailyRewardsMgr.DailyTimer.GetRemainingTimeInSeconds();
            Assert.InRange(NotificationManager.Scheduled.Single(n => n.Id == id).Delay.TotalSeconds, remaining - 1, remaining + 1);
        }

        /// <summary>
        /// The first screen and each window opened are logged as screens, once each. (A later screen change is
        /// logged the same way, through ScreenManager's OnScreenChangedSignal, once a second change
        /// completes in the host.)
        /// </summary>
        [Fact]
        public void AnalyticsRecordTheScreenAndEachWindow()
        {
            GoogleAnalyticsV3.ClearRecords();
            BootOnCampaign();
            Assert.Equal(new[] { ScreenIDs.CAMPAIGN_SCREEN }, GoogleAnalyticsV3.LoggedScreens);

            OpenSettings();
            Tap(Settings + "/Language");
            Assert.Equal(new[] { ScreenIDs.CAMPAIGN_SCREEN, WindowID.GlobalSettingsWindow.ToString(), WindowID.LanguageWindow.ToString() },
                GoogleAnalyticsV3.LoggedScreens);
        }
    }
}
