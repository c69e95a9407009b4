// The league cup: the LeagueCup singleton with its data (src/Resources/Cup), the Championship scene
// (groups, table, bracket and results pages) and the windows before and after a cup match.
using System.IO;
using Assets.ExternalAssets.DorlaVia.CupSystem.League;
using Assets.ExternalAssets.DorlaVia.CupSystem.League.Display;
using Assets.Scripts.AI.Soccer;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Screens.ChampionshipScreen;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Objects.Branka;
using Assets.Scripts.Windows;
using Assets.Scripts.Windows.BeforeLevel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host.Scenes
{
    public static class Championship
    {
        /// <summary>
        /// The trailing slash lets names be appended directly, e.g. "Cup/" + "LeagueCup.json".
        /// </summary>
        public const string CupPath = "Cup/";
        /// <summary>
        /// Resource path of the chest given as the cup's victory reward.
        /// </summary>
        public const string VictoryChestPath = "Chests/GoldBase";

        #region Boot
        /// <summary>
        /// The LeagueCup singleton; its fields are set before it wakes (Awake opens the saves).
        /// </summary>
        [Boot]
        public static void AddToBoot(GameObject root)
        {
            // Stays inactive until every field is set, so Awake runs only once the cup is fully
            // configured.
            var go = Ui.Obj("LeagueCup", root);
            go.SetActive(false);
            var cup = go.AddComponent<LeagueCup>();
            // The cup's serialized fields come from Cup/LeagueCup.json. Unlike the other cup
            // assets, this is read from a file with an explicit extension rather than through
            // Resources.Load.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Resources.ResourcesRoot, CupPath + "LeagueCup.json")), cup);
            cup.CupGroupDefinitions = Resources.Load<CupGroupDefinitions>(CupPath + "CupGroupDefinitions");
            // Seven level presets in all: three for the table rounds and four for the bracket
            // stages, each loaded from Cup/ by name.
            cup.TableLevelPreset1 = LoadPreset("TableLevelPreset1");
            cup.TableLevelPreset2 = LoadPreset("TableLevelPreset2");
            cup.TableLevelPreset3 = LoadPreset("TableLevelPreset3");
            cup.SpiderLevelPresetFirst = LoadPreset("SpiderLevelPresetFirst");
            cup.SpiderLevelPresetSecond = LoadPreset("SpiderLevelPresetSecond");
            cup.SpiderLevelPresetThird = LoadPreset("SpiderLevelPresetThird");
            cup.SpiderLevelPresetFinal = LoadPreset("SpiderLevelPresetFinal");
            cup.VictoryChest = Resources.Load<Chest>(VictoryChestPath);
            var brain = Resources.Load<SoccerAIBrain>(CupPath + "SoccerAIBrain");
            // One brain asset is assigned to all five brain fields by chained assignment, so every
            // cup match uses the same AI asset.
            cup.TableBrain = cup.SpiderFirstBrain = cup.SpiderSecondBrain = cup.SpiderThirdBrain = cup.SpiderFinalBrain = brain;
            // The four medal sprites are placeholders keyed by medal name.
            cup.GoldMedalSprite = Sprite.Placeholder("GoldMedal");
            cup.SilverMedalSprite = Sprite.Placeholder("SilverMedal");
            cup.BronzeMedalSprite = Sprite.Placeholder("BronzeMedal");
            cup.PlusMedalSprite = Sprite.Placeholder("PlusMedal");
            // Waking here runs Awake, which opens the saves with everything above already in
            // place.
            go.SetActive(true);
        }

        /// <summary>
        /// Loads a preset of this name from the Cup/ resource folder.
        /// </summary>
        private static LeagueLevelPreset LoadPreset(string name)
        {
            return Resources.Load<LeagueLevelPreset>(CupPath + name);
        }
        #endregion

        #region Championship scene
        [Scene("Championship")]
        public static void BuildChampionship()
        {
            // The screen root stays inactive until the last line of the method.
            var root = Ui.Obj("Championship", (Transform)null, typeof(RectTransform));
            root.SetActive(false);
            var screen = root.AddComponent<ChampionshipController>();
            screen.ShowNavigation = true;
            // The horizontal scroll snap object is the parent of all four pages.
            screen.HorizontalScrollSnap = Ui.Add<HorizontalScrollSnap>("Pages", root);
            GameObject pages = screen.HorizontalScrollSnap.gameObject;

            // Pages are added in this order: groups, table, bracket, results.
            screen.GroupsPage = BuildGroupsPage(pages);

            screen.TablePage = Page(pages, "TablePage");
            // Four table rows, with zero-based Position 0 to 3.
            for (int p = 0; p < 4; p++)
            {
                var row = Ui.Add<LeagueTablePositionDisplay>("Row" + (p + 1), screen.TablePage);
                row.Position = p;
                row.PositionText = Ui.Text(row.gameObject, "Position");
                row.TeamIcon = Ui.Image(row.gameObject, "Icon");
                row.TeamNameText = Ui.Text(row.gameObject, "Team");
                row.PlayedText = Ui.Text(row.gameObject, "Played");
                row.GoalsText = Ui.Text(row.gameObject, "Goals");
                row.PointsText = Ui.Text(row.gameObject, "Points");
                row.PlayerTeamGO = Ui.Obj("PlayerTeam", row.gameObject, typeof(RectTransform));
            }
            // Three round entries for the player's table matches, with zero-based Round 0 to 2;
            // each has an optional reward currency.
            for (int r = 0; r < 3; r++)
            {
                var round = Ui.Add<LeagueTableMatchPlayerDisplay>("Round" + (r + 1), screen.TablePage);
                round.Round = r;
                round.OpponentIcon = Ui.Image(round.gameObject, "Icon");
                round.OpponentNameText = Ui.Text(round.gameObject, "Opponent");
                round.ScoreText = Ui.Text(round.gameObject, "Score");
                round.CurrentMatchGO = Ui.Obj("Current", round.gameObject, typeof(RectTransform));
                round.RewardGO = Ui.Obj("Reward", round.gameObject, typeof(RectTransform));
                round.RewardCurrencyDisplay = CurrencyDisplay(round.RewardGO, "Currency");
            }
            screen.TablePlayButton = Ui.Button(screen.TablePage, "TablePlayButton", "Play");
            // Each button and the object that the screen shows or hides are the same object.
            screen.TablePlayButtonGO = screen.TablePlayButton.gameObject;
            screen.TableContinueButton = Ui.Button(screen.TablePage, "TableContinueButton", "Continue");
            screen.TableContinueButtonGO = screen.TableContinueButton.gameObject;

            screen.SpiderPage = Page(pages, "SpiderPage");
            // Cell counts per bracket series. This builds 8 + 4 + 2 + 2 = 16 cells, named e.g.
            // "Series1Match3" for series 1, index 3, both zero-based.
            int[] seriesMatches = { 8, 4, 2, 2 };
            for (int s = 0; s < seriesMatches.Length; s++)
            {
                for (int m = 0; m < seriesMatches[s]; m++)
                {
                    var cell = Ui.Add<LeagueSpiderMatchDisplay>("Series" + s + "Match" + m, screen.SpiderPage);
                    cell.Series = s;
                    cell.Index = m;
                    cell.MatchGO = Ui.Obj("Match", cell.gameObject, typeof(RectTransform));
                    cell.Team1Icon = Ui.Image(cell.MatchGO, "Icon1");
                    cell.Team1NameText = Ui.Text(cell.MatchGO, "Team1");
                    cell.Team2Icon = Ui.Image(cell.MatchGO, "Icon2");
                    cell.Team2NameText = Ui.Text(cell.MatchGO, "Team2");
                    cell.ScoreText = Ui.Text(cell.MatchGO, "Score");
                    // Marker inside a cell for the player's own match.
                    cell.PlayerMatchGO = Ui.Obj("PlayerMatch", cell.MatchGO, typeof(RectTransform));
                }
            }
            screen.SpiderPlayButton = Ui.Button(screen.SpiderPage, "SpiderPlayButton", "Play");
            screen.SpiderPlayButtonGO = screen.SpiderPlayButton.gameObject;
            screen.SpiderContinueButton = Ui.Button(screen.SpiderPage, "SpiderContinueButton", "Continue");
            screen.SpiderContinueButtonGO = screen.SpiderContinueButton.gameObject;

            screen.ResultsPage = Page(pages, "ResultsPage");
            // Result places are one-based (1 to 3), unlike the zero-based table rows.
            for (int p = 1; p <= 3; p++)
            {
                var place = Ui.Add<LeagueSpiderPositionDisplay>("Place" + p, screen.ResultsPage);
                place.Position = p;
                place.TeamIcon = Ui.Image(place.gameObject, "Icon");
                place.TeamNameText = Ui.Text(place.gameObject, "Team");
                place.RewardGO = Ui.Obj("Reward", place.gameObject, typeof(RectTransform));
                place.RewardCurrencyDisplay = CurrencyDisplay(place.RewardGO, "Currency");
            }
            // The podium display has its own object and text for a lower place.
            var podium = Ui.Add<LeagueResultsAvatarDisplay>("Podium", screen.ResultsPage);
            podium.LowerPlaceGO = Ui.Obj("LowerPlace", podium.gameObject, typeof(RectTransform));
            podium.LowerPlaceText = Ui.Text(podium.LowerPlaceGO, "Place");
            screen.PlayAgainButton = Ui.Button(screen.ResultsPage, "PlayAgainButton", "Play again");
            screen.PlayAgainButtonGO = screen.PlayAgainButton.gameObject;

            // Both confirmations use localization term keys, with the shared Common/Yes and
            // Common/No answers.
            screen.ResetLeagueWndSetup = Confirmation("League/ResetTitle", "League/ResetText");
            screen.PlayAgainWndSetup = Confirmation("League/PlayAgainTitle", "League/PlayAgainText");
            // Activates the screen once every page and reference is set.
            root.SetActive(true);
        }

        /// <summary>
        /// Eight groups of four team buttons; the cup marker (TeamSelectorController) moves to the
        /// chosen team.
        /// </summary>
        private static GameObject BuildGroupsPage(GameObject pages)
        {
            // The selector image sits on the groups page itself and is moved to the chosen team.
            GameObject page = Page(pages, "GroupsPage");
            var selector = page.AddComponent<TeamSelectorController>();
            selector.Selector = Ui.Image(page, "Selector").rectTransform;
            // Steps through CupGroupID from GroupA to GroupH inclusive, so it relies on those
            // values being consecutive; each group object is named by ToStringID.
            for (var id = CupGroupID.GroupA; id <= CupGroupID.GroupH; id++)
            {
                var group = Ui.Add<GroupPicker>(id.ToStringID(), page);
                group.GroupID = id;
                group.GroupText = Ui.Text(group.gameObject, "Name");
                group.Background = group.gameObject.AddComponent<Image>();
                group.BaseColor = Color.white;
                // A group shows white normally, mid-grey (0.5) when locked and green when
                // selected.
                group.LockedColor = new Color(0.5f, 0.5f, 0.5f);
                group.SelectedColor = Color.green;
                // Four team buttons per group, with zero-based TeamIndex 0 to 3.
                for (int t = 0; t < 4; t++)
                {
                    var button = Ui.Button(group.gameObject, "Team" + (t + 1));
                    var picker = button.gameObject.AddComponent<LeagueTeamPicker>();
                    picker.TeamIndex = t;
                    // The picker uses the button's own Image as the team image.
                    picker.TeamImage = button.GetComponent<Image>();
                    var medals = Ui.Add<LeagueMedalDisplay>("Medals", button.gameObject);
                    // Three medal images per team button.
                    medals.Medals = new[] { Ui.Image(medals.gameObject, "Medal1"), Ui.Image(medals.gameObject, "Medal2"), Ui.Image(medals.gameObject, "Medal3") };
                    picker.LeagueMedalDisplay = medals;
                }
            }
            return page;
        }

        /// <summary>
        /// Every page is created inactive.
        /// </summary>
        private static GameObject Page(GameObject pages, string name)
        {
            var page = Ui.Obj(name, pages, typeof(RectTransform));
            page.SetActive(false);
            return page;
        }

        /// <summary>
        /// A currency display with a value text and an icon, used for round and place rewards.
        /// </summary>
        private static CurrencyDisplay CurrencyDisplay(GameObject parent, string name)
        {
            var display = Ui.Add<CurrencyDisplay>(name, parent);
            display.TextField = Ui.Text(display.gameObject, "Value");
            display.CurrencyImage = Ui.Image(display.gameObject, "Icon");
            return display;
        }

        /// <summary>
        /// Needs the new setup to hold its four term objects already, because only their Term
        /// strings are assigned here.
        /// </summary>
        private static ConfirmationWndSetup Confirmation(string title, string text)
        {
            var setup = new ConfirmationWndSetup();
            setup.TitleTerm.Term = title;
            setup.MainTextTerm.Term = text;
            setup.YesTerm.Term = "Common/Yes";
            setup.NoTerm.Term = "Common/No";
            return setup;
        }
        #endregion

        #region Windows
        /// <summary>
        /// Before a cup match: both teams with their names and icons (the opponent's line-up filled
        /// by the cup), the goal heights, switch player, boost, sabotage, Play and Close. The
        /// line-ups and buttons are the PreLevelWindow's.
        /// </summary>
        [WindowPrefab(WindowID.BeforeLevelChampionship)]
        public static GameObject BuildBeforeLevel()
        {
            // The window for the screen before a cup match; the parts it shares with the campaign
            // pre-level window come from the campaign helpers.
            var window = Ui.Window<BeforeLevelChampionshipController>("BeforeLevelChampionship");
            GameObject root = window.gameObject;
            // Coins and diamonds are shown in the overlay, as in the campaign pre-level window.
            window.OverlayCurrencies = new[] { CurrencyID.Coins, CurrencyID.Diamonds };

            window.OpponentIcon = Ui.Image(root, "OpponentIcon");
            window.OpponentTeamNameText = Ui.Text(root, "OpponentName");
            window.PlayerIcon = Ui.Image(root, "PlayerIcon");
            window.PlayerTeamNameText = Ui.Text(root, "PlayerName");
            // Only the opponent side uses the championship team controller; the player side uses
            // the plain one.
            window.OpponentTeam = CampaignScenes.BuildTeam<BeforeLevelTeamControllerChampionship>(root, "OpponentTeam", true);
            window.PlayerTeam = CampaignScenes.BuildTeam(root, "PlayerTeam", false);
            // One goal controller for each side.
            window.LeftBrankaUIController = Ui.Add<BrankaUIController>("LeftBranka", root);
            window.RightBrankaUIController = Ui.Add<BrankaUIController>("RightBranka", root);
            window.OppoonentTeamQualityText = Ui.Text(root, "OpponentQuality");
            window.PlayerTeamQualityText = Ui.Text(root, "PlayerQuality");
            window.ExplosionParticle = Ui.Obj("Explosion", root, typeof(RectTransform));
            // The explosion object starts hidden.
            window.ExplosionParticle.SetActive(false);

            window.SwitchPlayerButton = Ui.Button(root, "SwitchPlayer", "Switch");
            // The boost and sabotage buttons come from the same campaign helper.
            window.BoostButton = CampaignScenes.BuildBoostButton(root, "Boost");
            window.SabotageButton = CampaignScenes.BuildBoostButton(root, "Sabotage");
            window.VideoSabotageButton = Ui.Button(root, "VideoSabotage", "Sabotage (video)");
            window.PlayButton = Ui.Button(root, "PlayButton", "Play");
            window.CloseButton = Ui.Button(root, "CloseButton", "Close");
            return root;
        }

        /// <summary>
        /// After a cup match: both teams and the score, the match bonuses, the rewards (the match's
        /// coins, at the cup's end the place reward and, for the winner, the victory chest), then
        /// Next back to the Championship screen. The rewards row and buttons are the AfterLevelWindow's.
        /// </summary>
        [WindowPrefab(WindowID.AfterLevelChampionship)]
        public static GameObject BuildAfterLevel()
        {
            // The window for the screen after a cup match.
            var window = Ui.Window<AfterLevelChampionshipController>("AfterLevelChampionship");
            GameObject root = window.gameObject;
            // Built inactive, so the parts wake with their references set.
            root.SetActive(false);

            // Left team, score and right team, each with an icon or background and a text.
            window.LeftTeamIcon = Ui.Image(root, "LeftTeamIcon");
            window.LeftTeamText = Ui.Text(root, "LeftTeam");
            window.ScoreBackground = Ui.Image(root, "ScoreBackground");
            window.ScoreText = Ui.Text(root, "Score");
            window.RightTeamIcon = Ui.Image(root, "RightTeamIcon");
            window.RightTeamText = Ui.Text(root, "RightTeam");
            // One colored term each for a victory, a draw and a defeat.
            window.VictoryTerm = Match.ColoredTerm("AfterLevel/Victory");
            window.DrawTerm = Match.ColoredTerm("AfterLevel/Draw");
            window.DefeatTerm = Match.ColoredTerm("AfterLevel/Defeat");
            window.AfterLevelBonusDisplay = Match.BuildBonus(root);

            window.RewardsText = Ui.Text(root, "RewardsText", "Rewards");
            // The rewards row comes from the shared match helper.
            window.RewardsDisplay = Match.BuildRewards(root);

            // The Double button gets no localized term, only an "x2" text child.
            window.DoubleButton = Match.AnimatedButton(root, "Double", null);
            Ui.Text(window.DoubleButton.gameObject, "Text", "x2");
            // The Next and Special Offer buttons get localized terms.
            window.NextButton = Match.AnimatedButton(root, "Next", "AfterLevel/NextMatch");
            window.SpecialOfferButton = Match.AnimatedButton(root, "SpecialOffer", "AfterLevel/SpecialOffer");
            window.CountDownLocalize = Match.LocalizedText(root, "CountDown");
            // The countdown number text is a child of the localized countdown object.
            window.CountDownNumberText = Ui.Text(window.CountDownLocalize.gameObject, "Number");

            window.Particles = Ui.Obj("Particles", root);
            // The particles start hidden.
            window.Particles.SetActive(false);
            // A toggler object named "Trainer".
            window.TrainerToggler = Match.Toggler(root, "Trainer");
            // The piggy bank button goes into Content/Foreground.
            Ui.Obj("Foreground", Ui.Obj("Content", root, typeof(RectTransform)), typeof(RectTransform));

            // Activates the window once all parts are set.
            root.SetActive(true);
            return root;
        }
        #endregion
    }
}
