using System.Linq;
using Assets.ExternalAssets.DorlaVia.CupSystem;
using Assets.ExternalAssets.DorlaVia.CupSystem.Spider;
using Assets.ExternalAssets.DorlaVia.CupSystem.League;
using Assets.ExternalAssets.DorlaVia.CupSystem.Table;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The league cup: the group table's points, who goes on to the bracket, the knock-out
    /// bracket's elimination.
    /// </summary>
    public class ChampionshipTests
    {
        private static readonly string[] Group = { "Team01", "Team02", "Team03", "Team04" };

        public ChampionshipTests()
        {
            Engine.Reset();
        }

        [Fact]
        public void TableGivesPointsForAWinAndATieAndEndsWhenAllHaveMet()
        {
            var table = new TableSO();
            table.WriteDefaults();
            table.InitializeTable(Group, "Team02", 1, 3);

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
            Assert.Equal(4, player.Points);
            Assert.Equal(MatchResult.Victory, table.GetPlayerResult(0));
            Assert.Equal(MatchResult.Tie, table.GetPlayerResult(1));

            table.CompleteCurrentMatch(table.GetCurrentMatchForPlayer(), 8);
            Assert.True(table.TableEnded);
            Assert.All(Enumerable.Range(0, 4).Select(table.GetTableRow), r => Assert.Equal(3, r.Played));
            Assert.Null(table.GetCurrentMatchForPlayer());
        }

        [Fact]
        public void TheTopTwoOfThePlayersGroupGoOnToTheBracket()
        {
            System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", Saves.NewDir());
            Engine.Reset();
            Host.Scenes.Championship.AddToBoot(new GameObject("Game"));
            LeagueCup cup = LeagueCup.Instance;
            CupGroupID[] groups = { CupGroupID.GroupA, CupGroupID.GroupB, CupGroupID.GroupC, CupGroupID.GroupD, CupGroupID.GroupE, CupGroupID.GroupF, CupGroupID.GroupG, CupGroupID.GroupH };
            cup.CreateCup(groups, CupGroupID.GroupC, TeamID.Team09);

            for (int round = 0; round < 3; round++)
            {
                BasicMatch match = cup.GetCurrentMatch();
                match.Score2 = 5;
                cup.CompleteCurrentMatch(match);
            }

            Assert.Equal(LeagueCupState.SpiderStage, cup.State);
            var firstSeries = Enumerable.Range(0, 8).Select(i => cup.SpiderSO.GetMatch(0, i)).SelectMany(m => new[] { m.Team1, m.Team2 }).ToList();
            Assert.Equal(16, firstSeries.Distinct().Count());
            Assert.Contains("Team09", firstSeries);
            Assert.Contains(cup.TableSO.GetTeamAtTablePosition(1), firstSeries);
            Assert.DoesNotContain(cup.TableSO.GetTeamAtTablePosition(2), firstSeries);
            Assert.DoesNotContain(cup.TableSO.GetTeamAtTablePosition(3), firstSeries);
            Assert.Equal("Team09", cup.GetCurrentMatch().Team2);
        }

        [Fact]
        public void ALossInTheBracketEndsTheCupForThePlayer()
        {
            var spider = new SpiderSO();
            spider.WriteDefaults();
            string[] teams = Enumerable.Range(1, 16).Select(i => "Team" + i.ToString("00")).ToArray();
            spider.InitializeSpider("16players", teams, "Team01");

            BasicMatch match = spider.GetCurrentMatchForPlayer();
            Assert.Equal("Team04", match.Team1);
            match.Score1 = 2;
            match.Score2 = 1;
            spider.CompleteCurrentSeriesWithResult(match, 8);

            Assert.True(spider.SpiderEnded);
            Assert.Null(spider.GetCurrentMatchForPlayer());
            Assert.Equal(9, spider.GetTeamPlace("Team01"));
            Assert.Equal(1, spider.GetTeamPlace(spider.GetTeamAtFirstPlace()));
            Assert.Equal(3, spider.GetTeamPlace(spider.GetTeamAtThirdPlace()));
        }
    }
}
