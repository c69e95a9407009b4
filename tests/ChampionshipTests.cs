/*
 * Covers the league cup in two ways. The Jobs tests drive the booted game: OpenChampionship
 * prepares a player past the tutorials in a new save folder, lets prepare set the cup up, boots
 * again and taps into the Championship screen. PlayCupMatch then settles a real match with one
 * goal by stopping the left player, firing the ball at a goal and running the clock out, and
 * ContinueAfterMatch clicks through the window after the match. Complete skips play by writing a
 * score straight into the cup. The Rules tests build TableSO and SpiderSO directly and check
 * points, round ends and bracket places without the game.
 */
using System;
using System.Linq;
using Assets.ExternalAssets.DorlaVia.CupSystem;
using Assets.ExternalAssets.DorlaVia.CupSystem.Spider;
using Assets.ExternalAssets.DorlaVia.CupSystem.League;
using Assets.ExternalAssets.DorlaVia.CupSystem.Table;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Windows.BeforeLevel;
using Host;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The league cup: its jobs on the Championship screen (a player past the tutorials opens it
    /// from the navigation bar; cup matches are kept short the way MatchTests does), then the
    /// group table's points, who goes on to the bracket, the knock-out bracket's elimination.
    /// </summary>
    public class ChampionshipTests
    {
        /// <summary>
        /// The four team ids of the group built in the table rule test.
        /// </summary>
        private static readonly string[] Group = { "Team01", "Team02", "Team03", "Team04" };

        public ChampionshipTests()
        {
            // This class has no Dispose, so the shared engine is cleared whenever a test's
            // instance is built; Jobs tests each use a new save folder.
            Engine.Reset();
        }

        /// <summary>
        /// Every group, passed whole to CreateCup when a test sets up a cup directly.
        /// </summary>
        private static readonly CupGroupID[] AllGroups = { CupGroupID.GroupA, CupGroupID.GroupB, CupGroupID.GroupC, CupGroupID.GroupD, CupGroupID.GroupE, CupGroupID.GroupF, CupGroupID.GroupG, CupGroupID.GroupH };

        #region Helpers

        private static LeagueCup Cup
        {
            get { return LeagueCup.Instance; }
        }

        private static bool IsOpen(WindowID id)
        {
            return HostSetup.OpenWindows().Any(w => w.WindowId == id);
        }

        private static string TextOf(string path)
        {
            GameObject go = HostSetup.Find(path);
            // Returns null when no object has that path, so a test can assert on a missing label.
            return go != null ? go.GetComponent<Text>().text : null;
        }

        /// <summary>
        /// A player past the tutorials with a match on record in a new save folder; prepare may set up the cup (it is
        /// saved) before the game starts again. The Championship screen opens from the navigation bar.
        /// </summary>
        private static void OpenChampionship(string dir, Action prepare = null)
        {
            // The first start (into the first match) opens the saves of the new folder.
            HostSetup.Boot(dir);
            GlobalData.StatsData.MatchesPlayed = 1;
            GlobalData.StatsDS.Save();
            Saves.TutorialsPlayed(dir);
            // The second boot starts with the match and the tutorials on record, as in the
            // Campaign tests.
            HostSetup.Boot(dir);
            if (prepare != null)
            {
                prepare();
                // prepare runs between two boots, so the Championship screen opens on the cup
                // state it set.
                HostSetup.Boot(dir);
            }
            Assert.True(HostSetup.Tap("Navigation/Championship"));
            // The groups page appears after the screen change, so frames run for up to five
            // seconds until it exists.
            Assert.True(Engine.RunUntil(() => HostSetup.Find("Championship/Pages/GroupsPage") != null, 5f));
            Assert.Equal(ScreenIDs.CHAMPIONSHIP_SCREEN, Game.ScreenMgr.CurrentScreenID);
        }

        /// <summary>Completes the player's current cup match with that score (opponent first).</summary>
        private static void Complete(int opponentGoals, int playerGoals)
        {
            // The player's team is Team2 of a cup match, so Score2 holds the player's goals.
            BasicMatch match = Cup.GetCurrentMatch();
            match.Score1 = opponentGoals;
            match.Score2 = playerGoals;
            // The cup records the result and moves on to the player's next match; the loops that
            // call this until no match is left rely on that.
            Cup.CompleteCurrentMatch(match);
        }

        /// <summary>
        /// Play (on the table or the bracket page), then Play in the window before the match; the
        /// opponent stands still, the player scores (or concedes) one goal, the clock runs out at
        /// once and the window after the match opens.
        /// </summary>
        private static void PlayCupMatch(string playButton, bool win)
        {
            Assert.True(HostSetup.Tap(playButton));
            Assert.True(IsOpen(WindowID.BeforeLevelChampionship));
            Assert.True(HostSetup.Tap("BeforeLevelChampionship(Clone)/PlayButton"));
            MatchManager manager = null;
            // The lambda assigns manager, so once the wait succeeds it holds the manager in the
            // Playing state; the wait allows up to ten seconds.
            Assert.True(Engine.RunUntil(() => (manager = UnityEngine.Object.FindObjectOfType<MatchManager>()) != null && manager.CurrentState == MatchManager.MatchState.Playing, 10f));
            Assert.IsType<LeagueLevelSetings>(manager.Settings);
            // The left player, the opponent, is stopped and placed at the centre on the floor.
            manager.PlayerLeftInteligence.enabled = false;
            manager.PlayerLeftController.ResetObject(new Vector2(0, manager.FloorY));

            var ball = manager.BallController.GetComponent<Rigidbody2D>();
            // The sign sets the shot: a win fires the ball left from x = −4 at speed 8, and a loss
            // fires it right from x = 4; either way the ball starts 0.6 above the floor.
            float side = win ? -1 : 1;
            ball.transform.position = new Vector3(side * 4f, manager.FloorY + 0.6f, 0);
            ball.velocity = new Vector2(side * 8f, 0);
            // Exactly one goal is scored; the next check confirms it went to ScoreRight, the
            // player's side, on a win.
            Assert.True(Engine.RunUntil(() => manager.ScoreLeft + manager.ScoreRight == 1, 5f));
            Assert.Equal(win ? 1 : 0, manager.ScoreRight);

            // Setting the time to the match length ends the match; the window after the match gets
            // up to twenty seconds to open.
            manager.CurrentTime = manager.MatchLength;
            Assert.True(Engine.RunUntil(() => IsOpen(WindowID.AfterLevelChampionship), 20f), "the match did not end");
        }

        /// <summary>
        /// After a win the chest reveals the rewards; Next (after a loss at once) goes back to the
        /// Championship screen; the chest can be tapped once the window has finished opening.
        /// </summary>
        private static void ContinueAfterMatch(bool win)
        {
            if (win)
            {
                // After a win the chest tap is retried until it succeeds, for up to two seconds.
                Assert.True(Engine.RunUntil(() => HostSetup.Tap("AfterLevelChampionship(Clone)/Rewards/Chest"), 2f));
            }
            Assert.True(Engine.RunUntil(() => HostSetup.Find("AfterLevelChampionship(Clone)/Next") != null, 10f));
            // Next is tapped repeatedly until one tap succeeds, then the test waits for the groups
            // page to return.
            Assert.True(Engine.RunUntil(() => HostSetup.Tap("AfterLevelChampionship(Clone)/Next"), 2f));
            Assert.True(Engine.RunUntil(() => HostSetup.Find("Championship/Pages/GroupsPage") != null, 10f));
        }

        /// <summary>The button of the open confirmation window that answers with the term.</summary>
        private static string ConfirmationButton(string term)
        {
            // The yes and no terms may sit on either side, so both sides are checked by their
            // localisation term; the method returns null when neither side matches.
            foreach (string side in new[] { "Left", "Right" })
            {
                GameObject text = HostSetup.Find("ConfirmationWindow(Clone)/" + side + "/Text");
                if (text != null && text.GetComponent<Localize>().Term == term)
                {
                    return "ConfirmationWindow(Clone)/" + side;
                }
            }
            return null;
        }

        #endregion

        #region Jobs

        [Fact]
        public void PickingAGroupAndATeamStartsTheCupAndARunningCupIsReplacedOnlyOnConfirmation()
        {
            // Each Jobs test opens its own new save folder.
            OpenChampionship(Saves.NewDir());
            Assert.Null(HostSetup.Find("TablePage"));

            // Tiles count from 1 and the group's team list from 0, so Team3 is TeamIds[2].
            Assert.True(HostSetup.Tap("GroupB/Team3"));
            Assert.Equal(LeagueCupState.TableStage, Cup.State);
            Assert.Equal(CupGroupID.GroupB, Cup.SelectedGroupID);
            TeamID team = Cup.SelectedTeamID;
            Assert.Equal(Cup.GetGroupDefinition(CupGroupID.GroupB).TeamIds[2], team);
            Assert.NotNull(HostSetup.Find("GroupB/Selector"));
            Assert.NotNull(HostSetup.Find("TablePage/TablePlayButton"));
            string teamName = TeamPresets.GetTeamDefinition(team.ToStringID()).NameTerm.GetTranslation();
            // One of the four rows must be marked as the player's and show the chosen team's
            // translated name.
            Assert.Contains(Enumerable.Range(1, 4), r => HostSetup.Find("TablePage/Row" + r + "/PlayerTeam") != null && TextOf("TablePage/Row" + r + "/Team") == teamName);

            // Before the first match another pick starts over at once; once a match is played it asks.
            Assert.True(HostSetup.Tap("GroupB/Team4"));
            // No match has been played yet, so the new pick takes effect without a confirmation
            // window.
            Assert.NotEqual(team, Cup.SelectedTeamID);
            Assert.True(HostSetup.Tap("GroupB/Team3"));
            // A 2 : 0 win for the player moves the table to round 1.
            Complete(0, 2);
            Assert.Equal(1, Cup.TableSO.CurrentRound);

            Assert.True(HostSetup.Tap("GroupD/Team1"));
            Assert.True(IsOpen(WindowID.ConfirmationWindow));
            // Answering no keeps the running cup: same team, same round.
            Assert.True(HostSetup.Tap(ConfirmationButton("Common/No")));
            Assert.False(IsOpen(WindowID.ConfirmationWindow));
            Assert.Equal(team, Cup.SelectedTeamID);
            Assert.Equal(1, Cup.TableSO.CurrentRound);

            Assert.True(HostSetup.Tap("GroupD/Team1"));
            // Answering yes starts a new cup in group D with its first team, back at round 0.
            Assert.True(HostSetup.Tap(ConfirmationButton("Common/Yes")));
            Assert.Equal(CupGroupID.GroupD, Cup.SelectedGroupID);
            Assert.Equal(Cup.GetGroupDefinition(CupGroupID.GroupD).TeamIds[0], Cup.SelectedTeamID);
            Assert.Equal(0, Cup.TableSO.CurrentRound);
        }

        [Fact]
        public void AGroupMatchIsPlayedAndTheTableShowsItWithTheOtherResults()
        {
            OpenChampionship(Saves.NewDir());
            Assert.True(HostSetup.Tap("GroupA/Team1"));
            // The first round's opponent name, compared below with the left team in the window
            // after the match.
            string opponent = TextOf("TablePage/Round1/Opponent");
            long coins = Currency.Instance.GetCurrency(CurrencyID.Coins);

            PlayCupMatch("TablePage/TablePlayButton", true);
            Assert.Equal(opponent, TextOf("AfterLevelChampionship(Clone)/LeftTeam"));
            // The window lists the opponent first, so the player's one-goal win reads 0 : 1.
            Assert.Equal("0 : 1", TextOf("AfterLevelChampionship(Clone)/Score"));
            Assert.Equal(1, Cup.TableSO.CurrentRound);
            Assert.Equal(1, GlobalData.StatsData.MatchesWonLeague);
            ContinueAfterMatch(true);
            // This is a lower bound, since the chest opened after the win may add more coins than
            // the 300.
            Assert.True(Currency.Instance.GetCurrency(CurrencyID.Coins) >= coins + 300);

            // Every team of the group has played once: the other match of the round was played too.
            Assert.All(Enumerable.Range(1, 4), r => Assert.Equal("1", TextOf("TablePage/Row" + r + "/Played")));
            // Single asserts that exactly one row is the player's; its 3 points come from the one
            // win.
            int playerRow = Enumerable.Range(1, 4).Single(r => HostSetup.Find("TablePage/Row" + r + "/PlayerTeam") != null);
            Assert.Equal("3", TextOf("TablePage/Row" + playerRow + "/Points"));
            // The table's first-round row shows the same result with the player's goals first.
            Assert.Equal("1 : 0", TextOf("TablePage/Round1/Score"));
            Assert.NotNull(HostSetup.Find("TablePage/Round2/Current"));
            Assert.NotNull(HostSetup.Find("TablePage/TablePlayButton"));
        }

        [Fact]
        public void TheBestTeamsGoOnToTheBracketWhichIsPlayedRoundByRound()
        {
            OpenChampionship(Saves.NewDir(), () =>
            {
                // Two 3 : 0 wins are recorded directly; the third group match, played below, ends
                // the table.
                Cup.CreateCup(AllGroups, CupGroupID.GroupC, TeamID.Team09);
                Complete(0, 3);
                Complete(0, 3);
            });

            PlayCupMatch("TablePage/TablePlayButton", true);
            ContinueAfterMatch(true);
            Assert.Equal(LeagueCupState.SpiderStage, Cup.State);
            // The first bracket series has eight matches and sixteen different teams; the top team
            // of the player's group is among them, and the second and third are not.
            var firstSeries = Enumerable.Range(0, 8).Select(i => Cup.SpiderSO.GetMatch(0, i)).SelectMany(m => new[] { m.Team1, m.Team2 }).ToList();
            Assert.Equal(16, firstSeries.Distinct().Count());
            Assert.Contains(Cup.TableSO.GetTeamAtTablePosition(1), firstSeries);
            Assert.DoesNotContain(Cup.TableSO.GetTeamAtTablePosition(2), firstSeries);
            Assert.DoesNotContain(Cup.TableSO.GetTeamAtTablePosition(3), firstSeries);
            // Team2 of the current match is the player's team, here Team09.
            Assert.Equal("Team09", Cup.GetCurrentMatch().Team2);
            Assert.NotNull(HostSetup.Find("TablePage/TableContinueButton"));
            Assert.True(HostSetup.Tap("TablePage/TableContinueButton"));
            // The bracket cell of the player's match; Single asserts there is exactly one.
            int cell = Enumerable.Range(0, 8).Single(m => HostSetup.Find("SpiderPage/Series0Match" + m + "/Match/PlayerMatch") != null);
            Assert.Equal(16, Enumerable.Range(0, 8).SelectMany(m => new[] { TextOf("Series0Match" + m + "/Match/Team1"), TextOf("Series0Match" + m + "/Match/Team2") }).Distinct().Count());

            PlayCupMatch("SpiderPage/SpiderPlayButton", true);
            ContinueAfterMatch(true);
            Assert.Equal(1, Cup.SpiderSO.CurrentSeries);
            // The score label follows the cell's team order, so the player's one-goal win reads 1
            // : 0 only when the player is Team1.
            bool playerFirst = Cup.SpiderSO.GetMatch(0, cell).Team1 == TeamID.Team09.ToStringID();
            Assert.Equal(playerFirst ? "1 : 0" : "0 : 1", TextOf("Series0Match" + cell + "/Match/Score"));
            // Cell k of the next series follows from cell 2k or 2k + 1; for example, cell 5 goes
            // on to Series1Match2.
            Assert.NotNull(HostSetup.Find("SpiderPage/Series1Match" + cell / 2 + "/Match/PlayerMatch"));
            Assert.NotNull(HostSetup.Find("SpiderPage/SpiderPlayButton"));

            // A loss in the second series ends the cup for the player.
            PlayCupMatch("SpiderPage/SpiderPlayButton", false);
            ContinueAfterMatch(false);
            Assert.Equal(LeagueCupState.LeagueEnded, Cup.State);
            Assert.NotNull(HostSetup.Find("ResultsPage/PlayAgainButton"));
        }

        [Fact]
        public void TheCupWonEndsWithTheResultsTheGoldMedalAndTheVictoryChest()
        {
            OpenChampionship(Saves.NewDir(), () =>
            {
                Cup.CreateCup(AllGroups, CupGroupID.GroupA, TeamID.Team01);
                for (int i = 0; i < 6; i++)
                {
                    Complete(0, 3);
                }
            });
            // Six wins cover three group rounds and three bracket series, leaving series 3 (16 → 8
            // → 4 → 2 teams), the final, as the only match left.
            Assert.Equal(3, Cup.SpiderSO.CurrentSeries);
            long diamonds = Currency.Instance.GetCurrency(CurrencyID.Diamonds);

            PlayCupMatch("SpiderPage/SpiderPlayButton", true);
            // Winning the final ends the cup at once and gives Team01 one gold.
            Assert.Equal(LeagueCupState.LeagueEnded, Cup.State);
            Assert.Equal(1, Cup.LeagueStatsSO.GetTeamStat(TeamID.Team01.ToStringID()).Gold);
            Assert.True(Engine.RunUntil(() => HostSetup.Tap("AfterLevelChampionship(Clone)/Rewards/Chest"), 2f));
            Assert.True(Engine.RunUntil(() => HostSetup.Find("AfterLevelChampionship(Clone)/Next") != null, 10f));
            Assert.NotNull(HostSetup.Find("Rewards/List/ChestReward/ChestImage"));
            // The victory adds exactly one new chest, together with 20 diamonds.
            Assert.Equal(1, GlobalData.TruhlyData.Truhly.Count(t => t.NewFlag));
            Assert.Equal(diamonds + 20, Currency.Instance.GetCurrency(CurrencyID.Diamonds));
            ContinueAfterMatch(false);

            string teamName = TeamPresets.GetTeamDefinition(TeamID.Team01.ToStringID()).NameTerm.GetTranslation();
            Assert.NotNull(HostSetup.Find("ResultsPage/PlayAgainButton"));
            Assert.Equal(teamName, TextOf("ResultsPage/Place1/Team"));
            // Only the winning team's tile gets a medal, and only one.
            Assert.Same(Cup.GoldMedalSprite, HostSetup.Find("GroupA/Team1/Medals/Medal1").GetComponent<Image>().sprite);
            Assert.Null(HostSetup.Find("GroupA/Team1/Medals/Medal2"));
            Assert.Null(HostSetup.Find("GroupA/Team2/Medals/Medal1"));
        }

        /// <summary>From ShowFromMatch matches on, Boost in the window before a cup match spends coins and makes the player's team stronger.</summary>
        [Fact]
        public void BoostBeforeACupMatchSpendsCoinsAndRaisesThePlayersStrength()
        {
            OpenChampionship(Saves.NewDir(), () =>
            {
                // Twelve matches played reaches ShowFromMatch, so the Boost button is offered.
                GlobalData.StatsData.MatchesPlayed = 12;
                GlobalData.StatsDS.Save();
                Currency.Instance.Coins = 2000;
            });
            Assert.True(HostSetup.Tap("GroupB/Team3"));
            Assert.True(HostSetup.Tap("TablePage/TablePlayButton"));
            var window = HostSetup.Find("BeforeLevelChampionship(Clone)").GetComponent<BeforeLevelChampionshipController>();
            int overall = int.Parse(TextOf("BeforeLevelChampionship(Clone)/PlayerTeam/TeamStats/Overall"));
            float height = window.RightBrankaUIController.HeightRatio;

            Assert.True(HostSetup.Tap("BeforeLevelChampionship(Clone)/Boost"));
            // The boost costs 500 coins (2000 → 1500) and adds 10 to the shown overall.
            Assert.Equal(1500, Currency.Instance.Coins);
            Assert.Equal(overall + 10, int.Parse(TextOf("BeforeLevelChampionship(Clone)/PlayerTeam/TeamStats/Overall")));
            // The stronger side's goal is the smaller one.
            Assert.True(window.RightBrankaUIController.HeightRatio < height);
        }

        [Fact]
        public void PlayAgainStartsANewCupWithTheSameTeam()
        {
            OpenChampionship(Saves.NewDir(), () =>
            {
                Cup.CreateCup(AllGroups, CupGroupID.GroupE, TeamID.Team18);
                // Losing every match 0 : 3 until no current match remains runs the cup to its end.
                while (Cup.GetCurrentMatch() != null)
                {
                    Complete(3, 0);
                }
            });
            Assert.Equal(LeagueCupState.LeagueEnded, Cup.State);

            // Play again keeps the group and team, returns to round 0 and replaces the results
            // page with the table.
            Assert.True(HostSetup.Tap("ResultsPage/PlayAgainButton"));
            Assert.Equal(LeagueCupState.TableStage, Cup.State);
            Assert.Equal(CupGroupID.GroupE, Cup.SelectedGroupID);
            Assert.Equal(TeamID.Team18, Cup.SelectedTeamID);
            Assert.Equal(0, Cup.TableSO.CurrentRound);
            Assert.Null(HostSetup.Find("ResultsPage"));
            Assert.NotNull(HostSetup.Find("TablePage/TablePlayButton"));
        }

        #endregion

        #region Rules

        [Fact]
        public void TableGivesPointsForAWinAndATieAndEndsWhenAllHaveMet()
        {
            var table = new TableSO();
            // Defaults are written before the table is built.
            table.WriteDefaults();
            table.InitializeTable(Group, "Team02", 1, 3);

            // The player's team is Team2 of its match.
            BasicMatch match = table.GetCurrentMatchForPlayer();
            Assert.Equal("Team02", match.Team2);
            match.Score1 = 0;
            match.Score2 = 2;
            table.CompleteCurrentMatch(match, 8);

            match = table.GetCurrentMatchForPlayer();
            match.Score1 = 1;
            match.Score2 = 1;
            table.CompleteCurrentMatch(match, 8);

            TableSO.TableTeam player = Enumerable.Range(0, 4).Select(table.GetTableRow).Single(r => r.TeamID == "Team02");
            // 3 points for the 0 : 2 win plus 1 for the 1 : 1 tie.
            Assert.Equal(4, player.Points);
            Assert.Equal(MatchResult.Victory, table.GetPlayerResult(0));
            Assert.Equal(MatchResult.Tie, table.GetPlayerResult(1));

            // The third match is completed with the scores it already holds; every team has then
            // played three matches, the table ends, and no match is left.
            table.CompleteCurrentMatch(table.GetCurrentMatchForPlayer(), 8);
            Assert.True(table.TableEnded);
            Assert.All(Enumerable.Range(0, 4).Select(table.GetTableRow), r => Assert.Equal(3, r.Played));
            Assert.Null(table.GetCurrentMatchForPlayer());
        }

        [Fact]
        public void ALossInTheBracketEndsTheCupForThePlayer()
        {
            var spider = new SpiderSO();
            spider.WriteDefaults();
            string[] teams = Enumerable.Range(1, 16).Select(i => "Team" + i.ToString("00")).ToArray();
            spider.InitializeSpider("16players", teams, "Team01");

            // In the 16-team layout Team01 meets Team04 first, and the opponent is Team1.
            BasicMatch match = spider.GetCurrentMatchForPlayer();
            Assert.Equal("Team04", match.Team1);
            match.Score1 = 2;
            match.Score2 = 1;
            // Team1 wins 2 : 1, so the player is out in the first series.
            spider.CompleteCurrentSeriesWithResult(match, 8);

            Assert.True(spider.SpiderEnded);
            Assert.Null(spider.GetCurrentMatchForPlayer());
            // A first-series loser among sixteen teams places 9th; the winners the bracket reports
            // place 1st and 3rd.
            Assert.Equal(9, spider.GetTeamPlace("Team01"));
            Assert.Equal(1, spider.GetTeamPlace(spider.GetTeamAtFirstPlace()));
            Assert.Equal(3, spider.GetTeamPlace(spider.GetTeamAtThirdPlace()));
        }

        #endregion
    }
}
