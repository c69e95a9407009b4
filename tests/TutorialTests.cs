using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Timers;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tutorials: on a new save each one runs as the player reaches its screen, a tap on the
    /// highlighted hole moves it on, and a finished one is saved and does not run again.
    /// </summary>
    public class TutorialTests : IDisposable
    {
        private readonly string _saveDir = Saves.NewDir();

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(_saveDir))
            {
                Directory.Delete(_saveDir, true);
            }
        }

        /// <summary>
        /// A new save with the first match played (so a start opens the Campaign screen); prepare may
        /// then change the campaign, which is saved, and the game is started again.
        /// </summary>
        private void BootOnCampaign(Action prepare = null)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", _saveDir);
            Engine.Reset();
            GlobalData.StatsData.MatchesPlayed = 1;
            GlobalData.StatsDS.Save();

            HostSetup.Boot(_saveDir);
            if (prepare != null)
            {
                prepare();
                SoccerCampaignsManager.Instance.SaveIfNeeded();
                HostSetup.Boot(_saveDir);
            }
            Assert.Equal(ScreenIDs.CAMPAIGN_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        private static WindowDetail TopWindow()
        {
            return HostSetup.OpenWindows().LastOrDefault();
        }

        /// <summary>The guide text of the tutorial on top, or null when none is on top.</summary>
        private static string Guide()
        {
            WindowDetail top = TopWindow();
            if (top == null || top.WindowId != WindowID.TutorialMainWindow)
            {
                return null;
            }
            return top.RootGameObject.transform.Find("TutorialGuide/Text").GetComponent<Text>().text;
        }

        /// <summary>Taps the hole of the tutorial on top, whose guide reads guide.</summary>
        private static void TapHole(string guide)
        {
            Assert.Equal(guide, Guide());
            Assert.True(HostSetup.Tap("TutorialHole"));
            HostSetup.Wait(1f);
        }

        /// <summary>Wins the matches of season 1 up to match (one star each) and starts again.</summary>
        private void WinUpTo(int match)
        {
            for (int m = 1; m <= match; m++)
            {
                SoccerCampaignsManager.Instance.GetSeasonMatch("season1", "match" + m).SetNumberOfUnlockedStars(1);
            }
            SoccerCampaignsManager.Instance.SaveIfNeeded();
            HostSetup.Boot(_saveDir);
        }

        /// <summary>A save past tutorial 5 whose first free chest has come (its timer expired).</summary>
        private void BootWithFreeChestReady()
        {
            BootOnCampaign(() =>
            {
                var hints = GlobalData.HintsData;
                hints.Tutorial1Played = hints.Tutorial2Played = hints.Tutorial3Played = hints.Tutorial3_1Played = hints.Tutorial4Played = hints.Tutorial5Played = true;
                GlobalData.HintsDS.Save();
                TimerManager.Instance.tm.CreateTimer(FreeChestTimer.Timer1ID, 0);
                TimerManager.Instance.tm.Save();
            });
        }

        [Fact]
        public void AnExpiredFreeChestTimerStartsTutorial11()
        {
            BootWithFreeChestReady();
            Assert.Equal("A free chest is waiting in the shop.", Guide());
        }

        /// <summary>After tutorials 11 and 12, closing the claim window gives focus back to the shop, whose tutorial 13 shows once.</summary>
        [Fact]
        public void ClosingTheFreeChestShowsTutorial13Once()
        {
            BootWithFreeChestReady();
            TapHole("A free chest is waiting in the shop.");
            TapHole("Open your free chest.");
            Assert.True(Engine.RunUntil(() => { HostSetup.Tap("Rewards/Chest"); return HostSetup.Tap("ClaimBriefcaseWindow(Clone)/Close"); }, 10f));
            HostSetup.Wait(1f);
            Assert.Single(HostSetup.OpenWindows(), w => w.WindowId == WindowID.TutorialMainWindow);
            TapHole("Close the shop and play on.");
            Assert.Empty(HostSetup.OpenWindows());
            Assert.True(GlobalData.HintsData.Tutorial13Played);
        }

        /// <summary>With 12 played and 13 not (e.g. a restart during the claim window), opening the shop shows 13 once.</summary>
        [Fact]
        public void TheShopOpenedBetweenTutorials12And13ShowsTutorial13Once()
        {
            BootOnCampaign(() =>
            {
                var hints = GlobalData.HintsData;
                hints.Tutorial1Played = hints.Tutorial2Played = hints.Tutorial3Played = hints.Tutorial3_1Played = hints.Tutorial4Played = hints.Tutorial5Played = true;
                hints.Tutorial11Played = hints.Tutorial12Played = true;
                GlobalData.HintsDS.Save();
            });
            Assert.True(HostSetup.Tap("Navigation/Shop"));
            HostSetup.Wait(1f);
            Assert.Single(HostSetup.OpenWindows(), w => w.WindowId == WindowID.TutorialMainWindow);
            TapHole("Close the shop and play on.");
            Assert.True(GlobalData.HintsData.Tutorial13Played);
        }

        [Fact]
        public void TutorialsRunInOrderAsThePlayerReachesEachScreen()
        {
            // The first match lost: the campaign leads to it again, the pre-level window to Play.
            BootOnCampaign();
            TapHole("Tap the match to play it.");
            Assert.Equal(WindowID.PreLevelWindow, HostSetup.OpenWindows()[0].WindowId);
            TapHole("Press Play to start the match.");
            Assert.True(GlobalData.HintsData.Tutorial1Played);

            // The second match: the same way, then the controls.
            WinUpTo(1);
            TapHole("Your next match is waiting.");
            TapHole("Press Play and try the controls.");
            Assert.True(GlobalData.HintsData.Tutorial2Played);

            // The third: to the album, where the second player goes into the midfield.
            WinUpTo(2);
            TapHole("Open the album to see your players.");
            Assert.Equal(ScreenIDs.ALBUM_SCREEN, Game.ScreenMgr.CurrentScreenID);
            TapHole("Tap your new player.");
            TapHole("Put him into the midfielder slot.");
            Assert.Equal(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond), GlobalData.CampaignGlobalData.MidfielderEnumID);
            TapHole("Now go and play!");
            Assert.Equal(ScreenIDs.CAMPAIGN_SCREEN, Game.ScreenMgr.CurrentScreenID);
            TapHole("Play your first match for a chest.");
            CardID current = GlobalData.CampaignGlobalData.CurrentLeveledCardID;
            TapHole("Choose which player you control.");
            Assert.NotEqual(current, GlobalData.CampaignGlobalData.CurrentLeveledCardID);
            TapHole("Press Play to start the match.");
            Assert.True(GlobalData.HintsData.Tutorial3_1Played);

            // The fourth: to the album, where the first player is upgraded.
            WinUpTo(3);
            CardID first = CardIDUtils.ToEnum(CardIDUtils.Default);
            int level = CardData.GetCachedCardData(first).Level;
            TapHole("Open the album to make a player better.");
            TapHole("Tap your player.");
            TapHole("Tap Upgrade.");
            Assert.Equal(WindowID.UpgradeWindow, HostSetup.OpenWindows()[0].WindowId);
            TapHole("Upgrade your player for coins.");
            Assert.Equal(level + 1, CardData.GetCachedCardData(first).Level);
            TapHole("Well done! Close the window.");
            Assert.Empty(HostSetup.OpenWindows());
            Assert.True(GlobalData.HintsData.Tutorial4Played);

            // The fifth: to the stadium, where the brickyard is built, then finished at once.
            WinUpTo(4);
            TapHole("Visit your stadium.");
            Assert.Equal(ScreenIDs.STADIUM_SCREEN, Game.ScreenMgr.CurrentScreenID);
            TapHole("Tap Build to change your town.");
            TapHole("Tap the brickyard.");
            Assert.Equal(WindowID.BuildingWindow, HostSetup.OpenWindows()[0].WindowId);
            TapHole("Build the brickyard.");
            TapHole("Go back to the stadium.");
            TapHole("Tap the brickyard again.");
            TapHole("Finish the building right away.");
            TapHole("Your brickyard is ready. Tap Done.");
            Assert.Empty(HostSetup.OpenWindows());
            Assert.Equal("1", HostSetup.Find("Brickyard/Level").GetComponent<Text>().text);
            Assert.True(GlobalData.HintsData.Tutorial5Played);

            // Once the free chest has come: to the shop, where it is opened.
            GlobalData.HintsData.Tutorial11ShouldPlay = true;
            GlobalData.HintsDS.Save();
            HostSetup.Boot(_saveDir);
            TapHole("A free chest is waiting in the shop.");
            Assert.Equal(WindowID.ShopWindow, HostSetup.OpenWindows()[0].WindowId);
            TapHole("Open your free chest.");
            HostSetup.Boot(_saveDir);
            Assert.True(GlobalData.HintsData.Tutorial12Played);
            Assert.Null(Guide());
        }

        /// <summary>The intro of match 3, opened after match 2's intro in the same session, is shown alone.</summary>
        [Fact]
        public void TheSecondMechanicIntroOfASessionIsShownAlone()
        {
            BootOnCampaign(() =>
            {
                Saves.TutorialsPlayed(_saveDir);
                SoccerCampaignsManager.Instance.GetSeasonMatch("season1", "match1").SetNumberOfUnlockedStars(3);
            });
            Assert.True(HostSetup.Tap("Season1/Match2"));
            HostSetup.Wait(1f);
            Assert.True(HostSetup.Tap("PlayButton"));
            Assert.True(Engine.RunUntil(() => HostSetup.Tap("TutorialAnimWindow(Clone)/Ok"), 5f));
            MatchManager manager = UnityEngine.Object.FindObjectOfType<MatchManager>();
            Assert.True(Engine.RunUntil(() => manager.CurrentState == MatchManager.MatchState.Playing, 5f));
            manager.ScoreRight = 3;
            manager.CurrentTime = manager.MatchLength;
            Assert.True(Engine.RunUntil(() => HostSetup.Tap("AfterLevelWindow(Clone)/Rewards/Chest"), 10f));
            Assert.True(Engine.RunUntil(() => HostSetup.Tap("AfterLevelWindow(Clone)/Next"), 10f));
            HostSetup.Wait(1f);

            Assert.True(HostSetup.Tap("Season1/Match3"));
            HostSetup.Wait(1f);
            Assert.True(HostSetup.Tap("PlayButton"));
            Assert.True(Engine.RunUntil(() => HostSetup.Find("TutorialAnimWindow(Clone)") != null, 5f));
            Transform intros = HostSetup.Find("TutorialAnimWindow(Clone)/Animation").transform;
            Assert.Equal(new[] { "StrongKickIntro(Clone)" }, intros.Cast<Transform>().Select(t => t.name));
        }

        [Fact]
        public void AFinishedTutorialDoesNotRunAgainAfterARestart()
        {
            BootOnCampaign();
            TapHole("Tap the match to play it.");
            TapHole("Press Play to start the match.");

            HostSetup.Boot(_saveDir);
            Assert.Empty(HostSetup.OpenWindows());
            Assert.True(HostSetup.Tap("Season1/Match1"));
            HostSetup.Wait(1f);
            Assert.Equal(WindowID.PreLevelWindow, TopWindow().WindowId);
        }
    }
}
