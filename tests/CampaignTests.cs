/*
 * Drives the campaign through the booted game. Each test gets a fresh save folder, and
 * BootOnCampaign records a played match and finished tutorials before booting, so the start lands
 * on the Campaign screen instead of a level. A prepare callback may then change campaign, card or
 * currency state; the campaign is saved and the game booted a second time, so the assertions see
 * what was loaded back from the save folder. Tests tap scene objects by path, let simulated time
 * pass with Wait, and read windows, currency, card selection and match settings. Dispose resets
 * the engine and deletes the folder, so no state carries from one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Windows.BeforeLevel;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The campaign: the map of seasons and matches, the pre-level window, season rewards, the first
    /// start, and the unlock rules the map rests on.
    /// </summary>
    public class CampaignTests : IDisposable
    {
        /// <summary>
        /// One folder per test instance; xUnit builds a new instance for every test, so no two
        /// tests share saves.
        /// </summary>
        private readonly string _saveDir = Saves.NewDir();

        public void Dispose()
        {
            // Engine state is static and shared by all tests, so it is cleared here as well as
            // before each boot.
            Engine.Reset();
            if (Directory.Exists(_saveDir))
            {
                // The recursive delete removes every save the test wrote.
                Directory.Delete(_saveDir, true);
            }
        }

        private static SoccerCampaignsManager Campaign
        {
            get { return SoccerCampaignsManager.Instance; }
        }

        /// <summary>
        /// Looks a match up by the string ids the campaign uses: Match("season1", "match2") is the
        /// second match of the first season.
        /// </summary>
        private static ASeasonMatch Match(string season, string match)
        {
            return Campaign.GetSeasonMatch(season, match);
        }

        /// <summary>
        /// Puts a played match on record (so a start opens the Campaign screen) and boots; prepare
        /// may then change the campaign, which is saved, and the game is started again.
        /// </summary>
        private void BootOnCampaign(Action prepare = null, int matchesPlayed = 1)
        {
            // GAME_DATA_DIR is set to this test's folder before the reset and before the stats
            // save below.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", _saveDir);
            Engine.Reset();
            // With at least one match on record the start opens the Campaign screen; with none it
            // opens the level screen straight away, as FirstStartPlaysTheCurrentMatch shows.
            GlobalData.StatsData.MatchesPlayed = matchesPlayed;
            GlobalData.StatsDS.Save();
            Saves.TutorialsPlayed(_saveDir);

            HostSetup.Boot(_saveDir);
            if (prepare != null)
            {
                prepare();
                // Without this save the second boot would load the campaign as it was before
                // prepare ran.
                Campaign.SaveIfNeeded();
                HostSetup.Boot(_saveDir);
            }
            // This must hold on both paths, so a prepare that changes state must still leave the
            // start on the Campaign screen.
            Assert.Equal(ScreenIDs.CAMPAIGN_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        private static GameObject Tile(int season, int match)
        {
            // Season and match numbers are 1-based and go into the path unchanged: Tile(1, 2)
            // finds "Map/Season1/Match2".
            return HostSetup.Find("Map/Season" + season + "/Match" + match);
        }

        private static bool IsOpen(WindowID id)
        {
            return HostSetup.OpenWindows().Any(w => w.WindowId == id);
        }

        [Fact]
        public void FirstStartPlaysTheCurrentMatch()
        {
            // No stats are on record here, so the very first start goes straight into season1
            // match1.
            HostSetup.Boot(_saveDir);

            Assert.Equal(ScreenIDs.LEVEL_SCREEN, Game.ScreenMgr.CurrentScreenID);
            Assert.Equal("season1", GlobalData.CampaignGlobalData.LastCampID);
            Assert.Equal("match1", GlobalData.CampaignGlobalData.LastCampMatchID);
        }

        [Fact]
        public void CampaignScreenShowsStarsAndLocks()
        {
            // Two stars on match1 show Star2 but not Star3. Having a star unlocks match2, which
            // becomes the latest match, while match3 stays locked.
            BootOnCampaign(() => Match("season1", "match1").SetNumberOfUnlockedStars(2));

            GameObject first = Tile(1, 1);
            Assert.True(first.transform.Find("Stars/Star2").gameObject.activeSelf);
            Assert.False(first.transform.Find("Stars/Star3").gameObject.activeSelf);
            Assert.False(first.transform.Find("Locked").gameObject.activeSelf);
            Assert.False(Tile(1, 2).transform.Find("Locked").gameObject.activeSelf);
            Assert.True(Tile(1, 2).transform.Find("Latest").gameObject.activeSelf);
            Assert.True(Tile(1, 3).transform.Find("Locked").gameObject.activeSelf);
            Assert.Contains("Season2", HostSetup.Show());
        }

        [Fact]
        public void TappingAnUnlockedMatchOpensThePreLevelWindow()
        {
            BootOnCampaign();

            // No stars are on match1 here, so match2 is still locked and tapping it opens nothing.
            HostSetup.Tap("Season1/Match2");
            HostSetup.Wait(1f);
            Assert.False(IsOpen(WindowID.PreLevelWindow));

            HostSetup.Tap("Season1/Match1");
            HostSetup.Wait(1f);
            Assert.True(IsOpen(WindowID.PreLevelWindow));
        }

        /// <summary>
        /// Opens a season1 match's PreLevelWindow (the first's by default); boosts are offered from
        /// the 11th match played on, the video sabotage on an even count (else the diamond one).
        /// </summary>
        private BeforeLevelController OpenPreLevel(int matchesPlayed, Action prepare = null, int match = 1)
        {
            // The matchesPlayed count decides which buttons the window offers, by the rule above.
            BootOnCampaign(prepare, matchesPlayed);
            Assert.True(HostSetup.Tap("Season1/Match" + match));
            HostSetup.Wait(1f);
            Assert.True(IsOpen(WindowID.PreLevelWindow));
            // The controller is looked up after the window has opened; callers read its team
            // qualities and step sizes.
            return UnityEngine.Object.FindObjectOfType<BeforeLevelController>();
        }

        [Fact]
        public void SwitchPlayerPicksTheNextCardOfTheTeam()
        {
            // Filled in by prepare, which runs inside OpenPreLevel before the assertions below.
            CardID second = CardID.Undefined;
            OpenPreLevel(1, () =>
            {
                second = CardIDUtils.ToEnum(CardIDUtils.DefaultSecond);
                // Saved so that the second boot loads this midfielder; SwitchPlayer must then make
                // it the current card.
                GlobalData.CampaignGlobalData.MidfielderEnumID = second;
                GlobalData.CampaignGlobalDS.Save();
            });
            Assert.NotEqual(second, GlobalData.CampaignGlobalData.CurrentLeveledCardID);

            Assert.True(HostSetup.Tap("SwitchPlayer"));

            Assert.Equal(second, GlobalData.CampaignGlobalData.CurrentLeveledCardID);
        }

        [Fact]
        public void BoostCostsCoinsAndSabotageCostsDiamonds()
        {
            // Eleven matches played means boosts are offered, and because the count is odd the
            // sabotage costs diamonds.
            BeforeLevelController window = OpenPreLevel(11, () =>
            {
                Currency.Instance.Coins = 1000;
                Currency.Instance.Diamonds = 3;
                Currency.Instance.Save();
            });
            int opponent = window.OpponentTeamQuality;
            // One diamond per sabotage (3 → 2), and the opponent loses exactly
            // SabotageSubstraction.
            Assert.True(HostSetup.Tap("Sabotage"));
            Assert.Equal(2, Currency.Instance.Diamonds);
            Assert.Equal(opponent - window.SabotageSubstraction, window.OpponentTeamQuality);

            int player = window.PlayerTeamQuality;
            // The boost costs 500 coins (1000 → 500) and adds BoostAddition to the player's team.
            Assert.True(HostSetup.Tap("Boost"));
            Assert.Equal(500, Currency.Instance.Coins);
            Assert.Equal(player + window.BoostAddition, window.PlayerTeamQuality);
        }

        [Fact]
        public void BoostThenSabotageOnACappedOpponentStartFromTheTeamsOwnQuality()
        {
            // One star on each of match1 and match2 unlocks match3, which is the match opened
            // here.
            BeforeLevelController window = OpenPreLevel(11, () =>
            {
                Match("season1", "match1").SetNumberOfUnlockedStars(1);
                Match("season1", "match2").SetNumberOfUnlockedStars(1);
                Currency.Instance.Coins = 1000;
                Currency.Instance.Diamonds = 3;
                Currency.Instance.Save();
            }, 3);
            int player = window.PlayerTeamQuality;
            // For match3 the opponent's shown quality is held to the player's quality plus
            // Player1MaxDiffereneceLimit.
            int capped = player + window.Player1MaxDiffereneceLimit;
            Assert.Equal(capped, window.OpponentTeamQuality);

            Assert.True(HostSetup.Tap("Boost"));
            // Each tap works from its own team's current value, so the sabotage subtracts from the
            // capped opponent value.
            Assert.True(HostSetup.Tap("Sabotage"));
            Assert.Equal(player + window.BoostAddition, window.PlayerTeamQuality);
            Assert.Equal(capped - window.SabotageSubstraction, window.OpponentTeamQuality);

            Assert.True(HostSetup.Tap("PlayButton"));
            HostSetup.Wait(3f);
            // The match takes both values over: Card1Setup carries the opponent's quality and
            // Card2Setup the player's.
            LevelSettings settings = UnityEngine.Object.FindObjectOfType<MatchManager>().Settings;
            Assert.Equal(capped - window.SabotageSubstraction, settings.Card1Setup.Quality);
            Assert.Equal(player + window.BoostAddition, settings.Card2Setup.Quality);
        }

        [Fact]
        public void VideoSabotageWeakensTheOpponent()
        {
            // Twelve is even, so the video sabotage is offered instead of the diamond one.
            BeforeLevelController window = OpenPreLevel(12, () =>
            {
                Currency.Instance.Diamonds = 3;
                Currency.Instance.Save();
            });
            int opponent = window.OpponentTeamQuality;
            int step = window.SabotageSubstraction;

            Assert.True(HostSetup.Tap("VideoSabotage"));
            // Two seconds let the video finish before its effect is read.
            HostSetup.Wait(2f);

            // The video sabotage takes off 25, whatever SabotageSubstraction is, and its button is
            // removed afterwards.
            Assert.Equal(opponent - 25, window.OpponentTeamQuality);
            Assert.Null(HostSetup.Find("VideoSabotage"));

            // At the next opening, a sabotage bought takes its usual step off again.
            Assert.True(HostSetup.Tap("PreLevelWindow(Clone)/CloseButton"));
            // Set in memory without a reboot; 13 is odd, so the reopened window offers the diamond
            // Sabotage button.
            GlobalData.StatsData.MatchesPlayed = 13;
            Assert.True(HostSetup.Tap("Season1/Match1"));
            HostSetup.Wait(1f);
            // Read fresh after reopening, so the check below measures only the new tap.
            opponent = window.OpponentTeamQuality;
            Assert.True(HostSetup.Tap("Sabotage"));
            Assert.Equal(opponent - step, window.OpponentTeamQuality);
        }

        [Fact]
        public void PlayStartsTheMatchOnTheLevelScreen()
        {
            OpenPreLevel(1);

            HostSetup.Tap("PlayButton");
            // Three seconds cover the move from the window to the level screen.
            HostSetup.Wait(3f);

            Assert.Equal(ScreenIDs.LEVEL_SCREEN, Game.ScreenMgr.CurrentScreenID);
            Assert.Equal("match1", GlobalData.CampaignGlobalData.LastCampMatchID);
        }

        [Fact]
        public void SeasonRewardIsClaimedOnceWhenItsStarsAreReached()
        {
            // Three stars on each of the first two matches reach the star count of season1's first
            // reward.
            BootOnCampaign(() =>
            {
                Match("season1", "match1").SetNumberOfUnlockedStars(3);
                Match("season1", "match2").SetNumberOfUnlockedStars(3);
            });
            long coins = Currency.Instance.Coins;

            // Two taps in a row: the reward pays 200 coins once, not twice.
            HostSetup.Tap("Season1/SeasonReward/Briefcase");
            HostSetup.Tap("Season1/SeasonReward/Briefcase");
            HostSetup.Wait(1f);

            Assert.Equal(coins + 200, Currency.Instance.Coins);
            SeasonReward reward = Campaign.GetSeason("season1").GetCampaignRewards()[0];
            Assert.True(reward.IsClaimed());

            // The claim is kept across a restart: after booting again, the season has nothing left
            // to claim.
            HostSetup.Boot(_saveDir);
            Assert.False(Campaign.GetSeason("season1").HasClaimableReward());
        }

        [Fact]
        public void AMatchUnlocksWhenItsRequirementStarsAreReached()
        {
            BootOnCampaign();

            // With no stars anywhere, only season1 match1 is open; season2 and its first match are
            // locked.
            Assert.True(Match("season1", "match1").IsUnlocked);
            Assert.True(Match("season1", "match2").IsLocked);
            Assert.True(Match("season2", "match1").IsLocked);
            Assert.False(Campaign.GetSeason("season2").IsUnlocked);

            Match("season1", "match1").SetNumberOfUnlockedStars(1);
            Assert.True(Match("season1", "match2").IsUnlocked);
            Assert.True(Match("season1", "match3").IsLocked);

            // The loop starts at 2 because match1 already has its star; stars on matches 1 to 5
            // unlock season2 and its first match.
            for (int i = 2; i <= 5; i++)
            {
                Match("season1", "match" + i).SetNumberOfUnlockedStars(1);
            }
            Assert.True(Match("season2", "match1").IsUnlocked);
            Assert.True(Campaign.GetSeason("season2").IsUnlocked);
        }

        [Fact]
        public void AMatchWithTwoRequirementsWaitsForBoth()
        {
            BootOnCampaign();
            // One star on each of the ten matches of seasons 1 and 2 gives a total of 10.
            for (int s = 1; s <= 2; s++)
            {
                for (int m = 1; m <= 5; m++)
                {
                    Match("season" + s, "match" + m).SetNumberOfUnlockedStars(1);
                }
            }

            // season2 match5 has its star, but the total is 10 of the 12 that season3 needs.
            Assert.True(Match("season3", "match1").IsLocked);

            // Raising match1 from 1 to 3 stars brings the total to 10 − 1 + 3 = 12, which meets
            // season3's need.
            Match("season1", "match1").SetNumberOfUnlockedStars(3);
            Assert.True(Match("season3", "match1").IsUnlocked);
        }

        [Fact]
        public void StarsAndUnlocksSurviveARestart()
        {
            // The stars are set before the second boot, so every check below reads the reloaded
            // save.
            BootOnCampaign(() => Match("season1", "match1").SetNumberOfUnlockedStars(2));

            Assert.Equal(2, Match("season1", "match1").GetNumberOfUnlockedStars());
            Assert.True(Match("season1", "match2").IsUnlocked);
            // After the reload, the latest match id is match2, the match that the star on match1
            // unlocked.
            Assert.Equal("match2", Campaign.LatestMatchID);
        }
    }
}
