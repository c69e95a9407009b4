/*
 * Drives the game through xUnit facts against a hosted engine. Each fact boots a save folder,
 * waits for a campaign match to reach Playing, acts through taps, presses and direct writes to
 * MatchManager fields, then checks scores, windows, currency and saved stats. StartCampaignMatch
 * is the shared entry point and can call IdleOpponent so scripted shots are not disturbed by the
 * left player. Effects are checked only after HostSetup.Wait or RunUntil has let the engine run.
 * Saved state is checked by booting again from the same folder and reading it back.
 */
using System;
using System.Linq;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Objects.PowerUp;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.SoccerMatchManager;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The match: a first start lands in the current campaign match (season1, match1). Matches are
    /// kept short by shortening the running match's time.
    /// </summary>
    public class MatchTests
    {
        /// <summary>
        /// Keys of the campaign entry whose stars SavedStars reads; MatchID is also compared with
        /// the settings of the match reached after the tutorial.
        /// </summary>
        private const string SeasonID = "season1";
        private const string MatchID = "match1";

        #region Helpers

        private static MatchManager Manager
        {
            // Looked up on each access rather than cached, because a replay or tutorial hand-off
            // puts a new MatchManager in the scene.
            get { return UnityEngine.Object.FindObjectOfType<MatchManager>(); }
        }

        private static bool IsOpen(WindowID id)
        {
            // True only while a window with that id is among the host's open windows, so it turns
            // false again once the window closes.
            return HostSetup.OpenWindows().Any(w => w.WindowId == id);
        }

        private static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            // Thin wrapper so the facts read alike; it returns false when the condition never held
            // within the given seconds, and each caller asserts on that result.
            return Engine.RunUntil(condition, maxSeconds);
        }

        private static string TextOf(string path)
        {
            GameObject go = HostSetup.Find(path);
            // Returns null instead of throwing when the path is absent, so a missing label fails
            // as a plain value mismatch.
            return go != null ? go.GetComponent<Text>().text : null;
        }

        /// <summary>
        /// Starts a first run and waits for the kick-off of the current campaign match; an idle
        /// opponent stands still (its intelligence off).
        /// </summary>
        private static MatchManager StartCampaignMatch(string dir = null, bool idleOpponent = true)
        {
            // Without a folder a fresh one is made, which means a first run; passing a folder lets
            // a fact boot the same save again later.
            HostSetup.Boot(dir ?? Saves.NewDir());
            Assert.Equal(ScreenIDs.LEVEL_SCREEN, Game.ScreenMgr.CurrentScreenID);
            MatchManager manager = Manager;
            Assert.IsType<CampaignLevelSettings>(manager.Settings);
            // Gives the kick-off up to five seconds; an Assert fails the fact if Playing is never
            // reached.
            Assert.True(RunUntil(() => manager.CurrentState == MatchManager.MatchState.Playing, 5f));
            if (idleOpponent)
            {
                IdleOpponent(manager);
            }
            return manager;
        }

        /// <summary>Back to the kick-off places, the ball at rest, the opponent standing still.</summary>
        private static void IdleOpponent(MatchManager manager)
        {
            // Both the component and its brain are cleared so the left player neither thinks nor
            // acts during scripted shots.
            manager.PlayerLeftInteligence.enabled = false;
            manager.PlayerLeftInteligence.SetBrain(null);
            // Placed at x 0 on the floor, which is the opponent's kick-off place as far as these
            // facts need it.
            manager.PlayerLeftController.ResetObject(new Vector2(0, manager.FloorY));
            manager.ResetBallPosition();
            // Zeroed after ResetBallPosition so the ball begins at rest whatever speed it had.
            manager.BallController.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }

        /// <summary>Runs the clock out at once (the next physics step ends regulation time).</summary>
        private static void EndRegulationTime(MatchManager manager)
        {
            // Setting the clock to its limit makes the next step take the end-of-time branch; the
            // short wait lets that step run.
            manager.CurrentTime = manager.MatchLength;
            HostSetup.Wait(0.1f);
        }

        /// <summary>Sends the ball into a goal, across its line.</summary>
        private static void ShootInto(MatchManager manager, bool leftGoal)
        {
            var ball = manager.BallController.GetComponent<Rigidbody2D>();
            // -1 aims at the left goal and 1 at the right, so a left-goal shot starts at x -4 and
            // moves at -8 per second, flat, just above the floor.
            float side = leftGoal ? -1 : 1;
            ball.transform.position = new Vector3(side * 4f, manager.FloorY + 0.6f, 0);
            ball.velocity = new Vector2(side * 8f, 0);
        }

        private static int SavedStars()
        {
            // Reads the campaign data rather than the match, so after a reboot it reflects what
            // was saved.
            return SoccerCampaignsManager.Instance.GetSoccerSeasonMatch(SeasonID, MatchID).GetNumberOfUnlockedStars();
        }

        #endregion

        #region Jobs

        [Fact]
        public void CampaignMatchOnAutoplayIsPlayedToItsEndAndTheAfterLevelWindowSavesStarsRewardsAndStats()
        {
            string dir = Saves.NewDir();
            // The opponent is left active because this fact plays a real match to its end.
            MatchManager manager = StartCampaignMatch(dir, false);
            // Fifteen seconds of clock keep the autoplayed match short.
            manager.MatchLength = 15;

            // Autoplay gives the right player the AutoPlayBrain, removes the touch controls and
            // shows the toggle's On state, as the next three asserts check.
            Assert.True(HostSetup.Tap("AIToggle"));
            Assert.Same(manager.AutoPlayBrain, manager.PlayerRightInteligence.ActiveBrain);
            Assert.Null(HostSetup.Find("TouchControls"));
            Assert.NotNull(HostSetup.Find("AIToggle/State/On"));

            // A tie goes on to a golden goal, so the end may come after the clock; a golden goal
            // of the opponent opens the save-goal offer, declined here.
            Assert.True(RunUntil(() => HostSetup.Tap("SaveGoalOfferWindow(Clone)/Close") && false || IsOpen(WindowID.AfterLevelWindow), 300f), "the match did not end");
            int left = manager.ScoreLeft;
            int right = manager.ScoreRight;
            // The golden goal rules out a draw, so one side must lead.
            Assert.NotEqual(left, right);
            // The score label reads left first, then right.
            Assert.Equal(left + ":" + right, TextOf("AfterLevelWindow(Clone)/Score"));
            Assert.Equal("Level 1", TextOf("AfterLevelWindow(Clone)/Level"));

            // Stats are saved at once.
            Assert.Equal(1, GlobalData.StatsData.MatchesPlayed);
            // The right player is the human side, so its goals count as scored and the left
            // player's as received.
            Assert.Equal(right, GlobalData.StatsData.ScoredGoals);
            Assert.Equal(left, GlobalData.StatsData.ReceivedGoals);
            // Taken before the chest is opened, so any coin rise comes from the rewards.
            long coinsBefore = Currency.Instance.GetCurrency(CurrencyID.Coins);

            bool victory = right > left;
            // A win earns one star, one more for three or more goals and one more for conceding at
            // most one; 3:1 gives 1+1+1 = 3, 2:1 gives 1+0+1 = 2, a loss gives 0.
            int stars = victory ? 1 + (right >= 3 ? 1 : 0) + (left <= 1 ? 1 : 0) : 0;
            Assert.Equal(stars, SavedStars());
            if (victory)
            {
                // The chest reveals the rewards; the coins are paid when they are all shown.
                Assert.True(Engine.RunUntil(() => HostSetup.Tap("Rewards/Chest"), 2f));
                Assert.True(RunUntil(() => HostSetup.Find("AfterLevelWindow(Clone)/Next") != null, 10f));
                Assert.NotNull(HostSetup.Find("Rewards/List/CurrencyReward(Clone)/Value"));
                Assert.True(Currency.Instance.GetCurrency(CurrencyID.Coins) > coinsBefore);
                // Counts how many of Star1 to Star3 are shown; it must equal the stars saved.
                Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => HostSetup.Find("Stars/Star" + i) != null));
            }
            else
            {
                // A loss shows no rewards; the Upgrade button appears instead.
                Assert.Null(HostSetup.Find("AfterLevelWindow(Clone)/Rewards"));
                Assert.True(RunUntil(() => HostSetup.Find("AfterLevelWindow(Clone)/Upgrade") != null, 10f));
            }
            // The balance after any rewards, compared again after the reboot.
            long coins = Currency.Instance.GetCurrency(CurrencyID.Coins);

            // Home leaves for the campaign; a restart reads everything back.
            Assert.True(HostSetup.Tap("AfterLevelWindow(Clone)/Home"));
            Assert.True(RunUntil(() => Game.ScreenMgr.CurrentScreenID == ScreenIDs.CAMPAIGN_SCREEN, 10f));
            // Same folder, so the stats, stars and coins below come from the save.
            HostSetup.Boot(dir);
            Assert.Equal(1, GlobalData.StatsData.MatchesPlayed);
            Assert.Equal(right, GlobalData.StatsData.ScoredGoals);
            Assert.Equal(stars, SavedStars());
            Assert.Equal(coins, Currency.Instance.GetCurrency(CurrencyID.Coins));
        }

        [Fact]
        public void TouchButtonsMoveJumpKickAndFireTheAbilityOfTheHumanPlayer()
        {
            MatchManager manager = StartCampaignMatch();
            // The right player is the one the touch buttons steer.
            PlayerController player = manager.PlayerRightController;

            float x = player.transform.position.x;
            Assert.True(HostSetup.Press("TouchControls/Left"));
            HostSetup.Wait(0.5f);
            // Holding Left for half a second must carry the player more than one unit left.
            Assert.True(player.transform.position.x < x - 1f);
            Assert.True(HostSetup.Release("TouchControls/Left"));
            x = player.transform.position.x;
            Assert.True(HostSetup.Press("TouchControls/Right"));
            HostSetup.Wait(0.3f);
            Assert.True(HostSetup.Release("TouchControls/Right"));
            // A shorter hold of 0.3 seconds only has to move it half a unit right.
            Assert.True(player.transform.position.x > x + 0.5f);

            // Lets the player land before the floor height is read, so the jump is measured from
            // rest.
            HostSetup.Wait(1f);
            float floorY = player.transform.position.y;
            Assert.True(HostSetup.Press("TouchControls/Jump"));
            HostSetup.Wait(0.2f);
            Assert.True(HostSetup.Release("TouchControls/Jump"));
            Assert.True(player.transform.position.y > floorY + 0.5f);

            // The ball in front of the player's foot: a kick sends it away towards the left goal.
            HostSetup.Wait(1.5f);
            var ball = KickFromTheFoot(manager, player);
            // A negative x speed above 2 means the ball went towards the left goal.
            Assert.True(ball.velocity.x < -2f);

            // The ability charges during play and fires once.
            Assert.True(RunUntil(() => manager.PowerUpManager.GetAbilityCharger(PlayerIndex.Player2).Ready, 30f));
            Assert.True(HostSetup.Press("TouchControls/Ability"));
            Assert.True(HostSetup.Release("TouchControls/Ability"));
            HostSetup.Wait(0.1f);
            Assert.Equal(1, manager.PowerUpManager.RightPlayerAbilityUsed);
        }

        /// <summary>Puts the ball in front of the right player's foot and kicks it.</summary>
        private static Rigidbody2D KickFromTheFoot(MatchManager manager, PlayerController player)
        {
            var ball = manager.BallController.GetComponent<Rigidbody2D>();
            // Offset 0.7 left of and 0.3 below the player's position, which puts it at the foot on
            // the side of the left goal.
            ball.transform.position = player.transform.position + new Vector3(-0.7f, -0.3f, 0);
            ball.velocity = Vector2.zero;
            // A short wait so the ball has settled before Kick is pressed; the second wait lets
            // the kick reach it.
            HostSetup.Wait(0.1f);
            Assert.True(HostSetup.Press("TouchControls/Kick"));
            Assert.True(HostSetup.Release("TouchControls/Kick"));
            HostSetup.Wait(0.1f);
            return ball;
        }

        [Fact]
        public void ASpawnedPowerUpTakenByTheBallGivesItsEffectToThePlayerWhoKickedLast()
        {
            MatchManager manager = StartCampaignMatch();
            PlayerController player = manager.PlayerRightController;
            // Power-ups spawn once a match has been played.
            manager.PowerUpManager.SpawningAllowed = true;
            PowerUpController powerUp = null;
            // The lambda stores the found controller in powerUp, so it can be used once the wait
            // succeeds.
            Assert.True(RunUntil(() => (powerUp = UnityEngine.Object.FindObjectOfType<PowerUpController>()) != null, 10f));
            // Forces the SpeedUp effect so the outcome does not depend on which effect spawned.
            powerUp.Effect = manager.PowerUpManager.PowerUpPreset.Effects.First(e => e.Type == EffectType.SpeedUp);
            float speed = player.PlayerStatsHolder.PlayerStats.StrideMaxVelocity;

            // A kick of the right player, then the ball passes the pick-up.
            var ball = KickFromTheFoot(manager, player);
            // The ball is moved onto the pick-up after the right player's kick, so that player is
            // the last kicker.
            ball.transform.position = powerUp.transform.position;
            // A destroyed Unity object compares equal to null, so this waits for the pick-up to be
            // consumed.
            Assert.True(RunUntil(() => powerUp == null, 1f));

            Assert.Equal(1, manager.PowerUpManager.RightPlayerPowerUpsCollected);
            Assert.Equal(EffectType.SpeedUp, player.ActiveEffect.Type);
            // The baseline read before the pick-up lets the speed-up show as a larger top stride
            // speed.
            Assert.True(player.PlayerStatsHolder.PlayerStats.StrideMaxVelocity > speed);
        }

        [Fact]
        public void SurrenderFromTheInMatchSettingsEndsTheMatchAsALoss()
        {
            MatchManager manager = StartCampaignMatch();

            Assert.True(HostSetup.Tap("Canvas/Options"));
            Assert.True(IsOpen(WindowID.LevelSettingsWindow));
            // Opening the in-match settings pauses the game by setting the time scale to zero.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(HostSetup.Tap("LevelSettingsWindow(Clone)/Surrender"));
            Assert.True(IsOpen(WindowID.ConfirmationWindow));
            // No keeps the match going.
            Assert.True(HostSetup.Tap("ConfirmationWindow(Clone)/Left"));
            Assert.False(IsOpen(WindowID.ConfirmationWindow));
            Assert.True(HostSetup.Tap("LevelSettingsWindow(Clone)/Surrender"));
            // Right is the confirming button of the confirmation window; Left declines, as above.
            Assert.True(HostSetup.Tap("ConfirmationWindow(Clone)/Right"));

            Assert.True(RunUntil(() => IsOpen(WindowID.AfterLevelWindow), 5f));
            Assert.True(manager.Surrended);
            // A surrender is shown as 3:0 for the left side.
            Assert.Equal("3:0", TextOf("AfterLevelWindow(Clone)/Score"));
            Assert.Equal(1, GlobalData.StatsData.MatchesLost);
            Assert.Equal(0, SavedStars());
            Assert.True(RunUntil(() => HostSetup.Find("AfterLevelWindow(Clone)/BigHome") != null, 10f));
            // The Options button must be gone or no longer interactable once the match is over.
            Assert.False(HostSetup.Find("Canvas/Options") != null && HostSetup.Find("Canvas/Options").GetComponent<Button>().interactable);
        }

        [Fact]
        public void AWinAfterALossPaysItsCoinsOnce()
        {
            string dir = Saves.NewDir();
            // The first boot creates the save that Saves.TutorialsPlayed marks; StartCampaignMatch
            // then boots again from it.
            HostSetup.Boot(dir);
            Saves.TutorialsPlayed(dir);
            MatchManager lost = StartCampaignMatch(dir);
            Assert.True(HostSetup.Tap("Canvas/Options"));
            Assert.True(HostSetup.Tap("LevelSettingsWindow(Clone)/Surrender"));
            Assert.True(HostSetup.Tap("ConfirmationWindow(Clone)/Right"));

            // The window after the loss counts down to the window before the replay.
            Assert.True(RunUntil(() => HostSetup.Tap("PreLevelWindow(Clone)/PlayButton"), 30f));
            MatchManager manager = null;
            // Waits for a MatchManager other than the surrendered one, so the check applies to the
            // replay.
            Assert.True(RunUntil(() => (manager = Manager) != null && manager != lost && manager.CurrentState == MatchManager.MatchState.Playing, 10f));
            IdleOpponent(manager);
            // A shot into the left goal scores for the right player; the clock is then run out at
            // 0:1, a win.
            ShootInto(manager, true);
            Assert.True(RunUntil(() => manager.ScoreRight == 1, 5f));
            EndRegulationTime(manager);
            Assert.True(RunUntil(() => IsOpen(WindowID.AfterLevelWindow), 10f));

            long coins = Currency.Instance.GetCurrency(CurrencyID.Coins);
            Assert.True(RunUntil(() => HostSetup.Tap("Rewards/Chest"), 2f));
            Assert.True(RunUntil(() => HostSetup.Find("AfterLevelWindow(Clone)/Next") != null, 10f));
            // The coins must rise by exactly the shown reward, so the win pays once even after the
            // earlier loss.
            Assert.Equal(coins + long.Parse(TextOf("Rewards/List/CurrencyReward(Clone)/Value")), Currency.Instance.GetCurrency(CurrencyID.Coins));
        }

        /// <summary>A tie at the end of time, then an opponent goal in the golden goal.</summary>
        private static MatchManager OpponentScoresInOvertime()
        {
            MatchManager manager = StartCampaignMatch();
            EndRegulationTime(manager);
            // Ending a 0:0 match must lead into the golden goal.
            Assert.True(manager.PlayingOvertime);
            // Into the right goal, a goal for the opponent.
            ShootInto(manager, false);
            Assert.True(RunUntil(() => IsOpen(WindowID.SaveGoalOfferWindow), 2f));
            // While the offer is open the goal is not yet on the score.
            Assert.Equal(0, manager.ScoreLeft);
            return manager;
        }

        [Fact]
        public void DecliningTheSaveGoalOfferCountsTheGoldenGoal()
        {
            MatchManager manager = OpponentScoresInOvertime();

            Assert.True(HostSetup.Tap("SaveGoalOfferWindow(Clone)/Close"));
            Assert.False(IsOpen(WindowID.SaveGoalOfferWindow));
            Assert.True(RunUntil(() => IsOpen(WindowID.AfterLevelWindow), 5f));
            // Declining counts the opponent's goal, so the match ends 1:0.
            Assert.Equal("1:0", TextOf("AfterLevelWindow(Clone)/Score"));
        }

        [Fact]
        public void PayingForTheSaveGoalOfferCancelsTheGoalAndSpendsDiamonds()
        {
            MatchManager manager = OpponentScoresInOvertime();
            // Twenty-five diamonds cover the first price of ten.
            Currency.Instance.AddCurrency(new CurrencyAmount(CurrencyID.Diamonds, 25));
            long diamonds = Currency.Instance.GetCurrency(CurrencyID.Diamonds);
            Assert.Equal("10", TextOf("SaveGoalOfferWindow(Clone)/Buy/Price/Value"));

            Assert.True(HostSetup.Tap("SaveGoalOfferWindow(Clone)/Buy"));
            Assert.False(IsOpen(WindowID.SaveGoalOfferWindow));
            // Paying spends exactly ten and the match goes on at 0:0 in overtime.
            Assert.Equal(diamonds - 10, Currency.Instance.GetCurrency(CurrencyID.Diamonds));
            Assert.Equal(0, manager.ScoreLeft);
            Assert.Equal(MatchManager.MatchState.Playing, manager.CurrentState);
            Assert.True(manager.PlayingOvertime);

            // The second offer of the match costs twice as much and has no video.
            ShootInto(manager, false);
            Assert.True(RunUntil(() => IsOpen(WindowID.SaveGoalOfferWindow), 2f));
            Assert.Equal("20", TextOf("SaveGoalOfferWindow(Clone)/Buy/Price/Value"));
            Assert.Null(HostSetup.Find("SaveGoalOfferWindow(Clone)/Video"));
        }

        [Fact]
        public void TheSaveGoalOfferDeclinedAfterAVisitToTheShopCountsTheGoal()
        {
            MatchManager manager = OpponentScoresInOvertime();
            // Spends the whole diamond balance, so Buy cannot be paid and opens the shop instead.
            Currency.Instance.SpendCurrency(new CurrencyAmount(CurrencyID.Diamonds, Currency.Instance.GetCurrency(CurrencyID.Diamonds)));

            Assert.True(HostSetup.Tap("SaveGoalOfferWindow(Clone)/Buy"));
            Assert.True(IsOpen(WindowID.ShopWindow));
            Assert.True(HostSetup.Tap("ShopWindow(Clone)/Content/Close"));
            // Back from the shop, closing the offer declines it.
            Assert.True(HostSetup.Tap("SaveGoalOfferWindow(Clone)/Close"));
            Assert.False(IsOpen(WindowID.SaveGoalOfferWindow));
            Assert.True(RunUntil(() => IsOpen(WindowID.AfterLevelWindow), 5f));
            Assert.Equal("1:0", TextOf("AfterLevelWindow(Clone)/Score"));
        }

        [Fact]
        public void WatchingTheVideoOfTheSaveGoalOfferCancelsTheGoal()
        {
            MatchManager manager = OpponentScoresInOvertime();

            Assert.True(HostSetup.Tap("SaveGoalOfferWindow(Clone)/Video"));
            // The video may take time, so the fact waits up to five seconds for the offer to
            // close.
            Assert.True(RunUntil(() => !IsOpen(WindowID.SaveGoalOfferWindow), 5f));
            Assert.Equal(0, manager.ScoreLeft);
            Assert.Equal(MatchManager.MatchState.Playing, manager.CurrentState);
            // The goal is cancelled and play continues, so no end window opens.
            Assert.False(IsOpen(WindowID.AfterLevelWindow));
        }

        [Fact]
        public void FirstRunTutorialMatchEndsInItsConfirmationAndTheCurrentCampaignMatch()
        {
            string dir = Saves.NewDir();
            // Set only for the boot and cleared in finally, so later facts boot normally even if
            // this boot throws.
            Environment.SetEnvironmentVariable(Host.Scenes.Match.FirstRunScreenVariable, "Tutorial");
            try
            {
                HostSetup.Boot(dir);
            }
            finally
            {
                Environment.SetEnvironmentVariable(Host.Scenes.Match.FirstRunScreenVariable, null);
            }
            MatchManager manager = Manager;
            Assert.True(manager.Settings.IsTutorial);
            // The tutorial match has no Options button and no AI toggle.
            Assert.Null(HostSetup.Find("Canvas/Options"));
            Assert.Null(HostSetup.Find("Canvas/AIToggle"));

            // Right, left and jump, each unlocked by the step before.
            Assert.True(RunUntil(() => HostSetup.Find("TouchControls/Right/HintBubble(Clone)") != null, 5f));
            // Only Right is enabled at first; Left waits for the step before it.
            Assert.False(HostSetup.Find("TouchControls/Left").GetComponent<Button>().interactable);
            // The order matters: each press unlocks the next button, and the last unlocks Kick.
            foreach (string step in new[] { "Right", "Left", "Jump" })
            {
                Assert.True(HostSetup.Press("TouchControls/" + step));
                HostSetup.Wait(0.2f);
                Assert.True(HostSetup.Release("TouchControls/" + step));
            }
            Assert.True(HostSetup.Find("TouchControls/Kick").GetComponent<Button>().interactable);

            // A goal into the right goal restarts the round; one into the left goal wins the
            // tutorial, with one end window, and the hint bubbles go.
            ShootInto(manager, false);
            // The shot starts at x 4 heading right, so seeing the ball below x 1 means it was put
            // back for a new round.
            Assert.True(RunUntil(() => manager.BallController.transform.position.x < 1f, 2f));
            ShootInto(manager, true);
            Assert.True(RunUntil(() => IsOpen(WindowID.ConfirmationWindow), 5f));
            Assert.True(GlobalData.CampaignGlobalData.Tutorial1Played);
            HostSetup.Wait(1f);
            // After the win, only the confirmation window may be open, and no hint bubble may
            // remain.
            Assert.Single(HostSetup.OpenWindows());
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Animator>(), a => a.name == "HintBubble(Clone)");

            Assert.True(HostSetup.Tap("ConfirmationWindow(Clone)/Right"));
            // Confirming leaves the tutorial for a campaign match that must reach Playing within
            // ten seconds.
            Assert.True(RunUntil(() => Manager != null && Manager.Settings is CampaignLevelSettings && Manager.CurrentState == MatchManager.MatchState.Playing, 10f));
            // The match reached is match1.
            Assert.Equal(MatchID, ((CampaignLevelSettings)Manager.Settings).MatchID);
        }

        #endregion

        #region Rules

        [Fact]
        public void AGoalCountsOnlyWhenTheBallEntersTheTrigger()
        {
            MatchManager manager = StartCampaignMatch();
            var ball = manager.BallController.GetComponent<Rigidbody2D>();

            // Dropped just in front of the line: no goal.
            ball.transform.position = new Vector3(-4.3f, manager.FloorY + 2f, 0);
            ball.velocity = Vector2.zero;
            HostSetup.Wait(1f);
            Assert.Equal(0, manager.ScoreRight);

            // Rolled over the line: one goal, and the ball is back in play.
            ball.velocity = new Vector2(-3f, 0);
            Assert.True(RunUntil(() => manager.ScoreRight == 1, 2f));
            // Score2 is the right player's label.
            Assert.Equal("1", TextOf("Score/Score2"));
            Assert.True(RunUntil(() => manager.CurrentState == MatchManager.MatchState.Playing, 3f));
            // The score is checked again after play resumes, so the goal is counted once.
            Assert.Equal(1, manager.ScoreRight);
            Assert.Equal(0, manager.ScoreLeft);
        }

        [Fact]
        public void ATieWithoutDrawsGoesToOvertimeAndTheNextGoalEndsTheMatch()
        {
            MatchManager manager = StartCampaignMatch();
            // This match does not allow draws, which is why a tie goes to overtime.
            Assert.False(manager.DrawAllowed);

            EndRegulationTime(manager);
            Assert.True(manager.PlayingOvertime);
            Assert.Equal(MatchManager.MatchState.Playing, manager.CurrentState);
            // Two seconds of overtime must pass without the match ending at 0:0.
            HostSetup.Wait(2f);
            Assert.False(IsOpen(WindowID.AfterLevelWindow));

            ShootInto(manager, true);
            Assert.True(RunUntil(() => IsOpen(WindowID.AfterLevelWindow), 5f));
            // The goal into the left goal is the right player's, so the match ends 0:1.
            Assert.Equal("0:1", TextOf("AfterLevelWindow(Clone)/Score"));
        }

        [Fact]
        public void StarsFollowTheMatchStarRequirements()
        {
            string dir = Saves.NewDir();
            MatchManager manager = StartCampaignMatch(dir);
            // Requirements of the season: at least 3 goals scored (not met), at most 1 conceded (met).
            manager.ScoreLeft = 1;
            manager.ScoreRight = 2;
            EndRegulationTime(manager);

            Assert.True(RunUntil(() => IsOpen(WindowID.AfterLevelWindow), 5f));
            Assert.Equal(2, SavedStars());
            // Objective1 is the win, Objective2 the three goals not reached, Objective3 the single
            // goal conceded.
            Assert.NotNull(HostSetup.Find("Objective1/Mark/Done"));
            Assert.NotNull(HostSetup.Find("Objective2/Mark/NotDone"));
            Assert.NotNull(HostSetup.Find("Objective3/Mark/Done"));
            Assert.True(RunUntil(() => HostSetup.Find("Stars/Star2") != null, 3f));
            // The third star must not be shown.
            Assert.Null(HostSetup.Find("Stars/Star3"));

            HostSetup.Boot(dir);
            // Reboots from the same folder and checks that the two stars were saved.
            Assert.Equal(2, SavedStars());
        }

        #endregion
    }
}
