/*
 * Builds the campaign from JSON data and UI assembled in code. At boot, each listed season file is
 * turned into an inactive season component. Its asset references are loaded by path, the season is
 * woken, and then one manager holding all the seasons in file order is woken. The Campaign scene
 * builds one tab and one map page per listed season, each page with five match tiles, a reward
 * briefcase and a star counter, and hands them to the scroll controller and the screen. The
 * PreLevelWindow prefab is assembled from shared helpers for stars, objectives, boost buttons,
 * line-ups and cards; the line-up and boost helpers are internal so the cup windows can reuse
 * them. Objects stay inactive while their references are assigned and are activated last, so their
 * wake-up code sees a complete setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.Scripts.AI.Soccer;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data.ConditionalReward;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Objects.Branka;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Screens.AlbumScreen;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.Windows.BeforeLevel;
using I2.Loc;
using Assets.Scripts.Graphic.Player;
using Assets.Scripts.Graphic.Rewards;
using Assets.Scripts.Screens.CampaignScreen;
using Assets.Scripts.Screens.CampaignScreen.Display;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Timers;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The campaign: the manager and its seasons in the boot objects (data from Resources/Campaign),
    /// the Campaign screen and the PreLevelWindow prefab.
    /// </summary>
    public static class CampaignScenes
    {
        /// <summary>
        /// Resource path without extension; ReadResource appends ".json", so the campaign list is
        /// read from Campaign/Campaign.json under the resources root.
        /// </summary>
        public const string CampaignList = "Campaign/Campaign";

        /// <summary>
        /// Shape of the campaign list JSON: only the ordered list of season file paths is read from
        /// it.
        /// </summary>
        [Serializable]
        private class CampaignFile
        {
            /// <summary>
            /// Each entry is a season file path without extension, in play order; the same order
            /// decides the boot order of the seasons and the tab and page order of the Campaign
            /// screen.
            /// </summary>
            public List<string> Seasons = new List<string>();
        }

        /// <summary>The references of a season file: resource paths of its assets.</summary>
        [Serializable]
        private class SeasonRefs
        {
            /// <summary>
            /// Each string is a path handed to Resources.Load in AddCampaign, which replaces the
            /// matching season field after the season's own JSON has been applied.
            /// </summary>
            public string GraphicPreset;
            public string DefaultPowerUpPreset;
            public string DefaultBrain;
            public string MatchStarsPreset;
            public string MatchReward;
            public string RepeatReward;
            /// <summary>
            /// Matched by index to the season's campaign rewards; the first path goes to the first
            /// reward, and so on.
            /// </summary>
            public List<string> Rewards = new List<string>();
        }

        /// <summary>
        /// Wrapper used to read only the Refs object out of a season file; the same text is also
        /// applied wholesale to the season component.
        /// </summary>
        [Serializable]
        private class SeasonFile
        {
            /// <summary>
            /// Starts as an empty SeasonRefs.
            /// </summary>
            public SeasonRefs Refs = new SeasonRefs();
        }

        /// <summary>
        /// Turns a resource path into a file read, e.g. "Campaign/Campaign" becomes
        /// &lt;ResourcesRoot&gt;/Campaign/Campaign.json; the read is synchronous and
        /// File.ReadAllText throws if the file is missing.
        /// </summary>
        private static string ReadResource(string path)
        {
            return File.ReadAllText(Path.Combine(Resources.ResourcesRoot, path + ".json"));
        }

        /// <summary>The season IDs in play order, as the data lists them.</summary>
        public static List<string> SeasonPaths()
        {
            // Reads and parses the list file on every call; boot and the Campaign scene each call
            // it, so both see the seasons in the same order.
            return JsonUtility.FromJson<CampaignFile>(ReadResource(CampaignList)).Seasons;
        }

        // ------------------------------------------------------------------ boot

        /// <summary>
        /// Each season is filled from its file while inactive, then woken (it loads its save); the
        /// manager wakes last and links the unlock requirements of all seasons.
        /// </summary>
        [Boot]
        public static void AddCampaign(GameObject bootRoot)
        {
            // Must run before any season is created and woken, because a season woken against an
            // old cache would pick up storage from the previous boot.
            DropSeasonStorages();

            // All seasons and the manager are children of this one object.
            GameObject campaign = Ui.Obj("Campaign", bootRoot);
            var seasons = new List<ASeason>();
            foreach (string path in SeasonPaths())
            {
                string json = ReadResource(path);
                // The object is named after the last segment of the path, e.g. "Seasons/Season1"
                // gives "Season1".
                GameObject go = Ui.Obj(Path.GetFileName(path), campaign);
                // Kept inactive so the component's Awake does not run until every field below is
                // set.
                go.SetActive(false);
                var season = go.AddComponent<SoccerSeason>();
                // Applies every serialized field of the season from its file, including UniqueID,
                // which the icon lines below depend on.
                JsonUtility.FromJsonOverwrite(json, season);

                // The same text is parsed a second time only to get the asset paths.
                SeasonRefs refs = JsonUtility.FromJson<SeasonFile>(json).Refs;
                season.GraphicPreset = Resources.Load<LevelGraphicPreset>(refs.GraphicPreset);
                season.DefaultPowerUpPreset = Resources.Load<PowerUpPreset>(refs.DefaultPowerUpPreset);
                season.DefaultBrain = Resources.Load<SoccerAIBrain>(refs.DefaultBrain);
                season.MatchStarsPreset = Resources.Load<MatchStarsPreset>(refs.MatchStarsPreset);
                season.MatchReward = Resources.Load<MultiReward>(refs.MatchReward);
                season.RepeatReward = Resources.Load<MultiReward>(refs.RepeatReward);
                // Keyed by UniqueID.Value, so this must come after the JSON overwrite has set it.
                season.SeasonIcon = Sprite.Placeholder(season.UniqueID.Value);
                // The reward list comes from the season's own data; only its asset and icon are
                // filled here.
                List<SeasonReward> rewards = season.GetCampaignRewards();
                // Stops at the shorter list. With three rewards and two paths, the third reward
                // keeps whatever the season JSON gave it; extra paths are ignored.
                for (int i = 0; i < rewards.Count && i < refs.Rewards.Count; i++)
                {
                    rewards[i].Reward = Resources.Load<MultiReward>(refs.Rewards[i]);
                    rewards[i].RewardIcon = Sprite.Placeholder(rewards[i].PresetID.Value);
                }

                // Waking here runs the season's Awake with its data and assets in place; the
                // summary above says this is when it loads its save.
                go.SetActive(true);
                // Collected in the order of the list file, which becomes the manager's season
                // order.
                seasons.Add(season);
            }

            // Created after the loop, so every season is already awake when the manager wakes.
            GameObject managerGO = Ui.Obj("SoccerCampaignsManager", campaign);
            // Inactive while Seasons is assigned, so the manager's wake-up code sees the full
            // list.
            managerGO.SetActive(false);
            var manager = managerGO.AddComponent<SoccerCampaignsManager>();
            manager.Seasons = seasons;
            managerGO.SetActive(true);
        }

        /// <summary>
        /// The seasons keep their save storages in a static cache (one per season ID for the life of
        /// the program); a boot in the same process stands for a fresh start, so the cache goes.
        /// </summary>
        private static void DropSeasonStorages()
        {
            // Static fields of a base class are not returned through a derived type without
            // FlattenHierarchy, so both types are asked directly.
            foreach (Type type in new[] { typeof(SoccerSeason), typeof(ASeason) })
            {
                FieldInfo cache = type.GetField("_campaignSOs", BindingFlags.Static | BindingFlags.NonPublic);
                // GetField returns null for a type that does not declare the field; that type is
                // skipped.
                if (cache != null)
                {
                    // Static field, so the target object is null; setting the field itself to null
                    // drops the whole cache.
                    cache.SetValue(null, null);
                }
            }
        }

        // ------------------------------------------------------------------ Campaign screen

        [Scene("Campaign")]
        public static void BuildCampaign()
        {
            // The scene's camera, added before the screen tree.
            Ui.Obj("Camera").AddComponent<Camera>();

            // Built inactive so that the scripts wake with their references set.
            GameObject root = Ui.Obj("CampaignScreen", (Transform)null, typeof(RectTransform));
            // Stays inactive until the end of the method; the single SetActive(true) at the bottom
            // wakes every script in the tree at once.
            root.SetActive(false);
            var screen = root.AddComponent<CampaignScreenController>();
            // The screen shows the shared navigation.
            screen.ShowNavigation = true;
            // After the screen, so its listener is in place when the checker sends an expired free chest.
            root.AddComponent<ConsumedTimersChecker>();

            // Tabs and pages live under two separate parents, but tab s and page s are built in
            // the same pass and share one ID.
            GameObject tabsGO = Ui.Obj("Seasons", root, typeof(RectTransform));
            GameObject map = Ui.Obj("Map", root, typeof(RectTransform));
            var scroll = map.AddComponent<CampaignScrollController>();
            var tabs = new List<SeasonTabController>();

            List<string> seasonPaths = SeasonPaths();
            // Only the number of listed seasons is used here; the paths themselves are not read.
            for (int s = 0; s < seasonPaths.Count; s++)
            {
                // IDs come from position, not from the file: with three listed seasons, the tabs
                // and pages get season1, season2 and season3.
                string seasonID = "season" + (s + 1);
                string name = "Season" + (s + 1);

                // The tab.
                var tab = Ui.Obj(name, tabsGO, typeof(RectTransform)).AddComponent<SeasonTabController>();
                // Matches the page's SeasonID built below, which links tab s and page s to the
                // same season.
                tab.UniqueID = new SeasonPresetID { Value = seasonID };
                var tabView = tab.gameObject.AddComponent<SeasonTabView>();
                tabView.Button = tab.gameObject.AddComponent<Button>();
                tabView.Background = Ui.Image(tab.gameObject, "Background");
                tabView.StatusImage = Ui.Image(tab.gameObject, "Status");
                tab.View = tabView;
                tabs.Add(tab);

                // The page: the match tiles, the season reward and the stars.
                GameObject pageGO = Ui.Obj(name, map, typeof(RectTransform));
                // Every page gets exactly five match tiles, whatever the season data holds.
                var page = new CampaignScrollController.SeasonPage
                {
                    SeasonID = new SeasonPresetID { Value = seasonID },
                    View = pageGO.AddComponent<CampaignView>(),
                    Matches = new SeasonMatchController[5],
                };
                // Tiles get IDs match1 to match5 on every page; pages are told apart by their
                // SeasonID, not by the match IDs.
                for (int m = 0; m < page.Matches.Length; m++)
                {
                    page.Matches[m] = BuildMatchTile(pageGO, "match" + (m + 1));
                }

                // The briefcase view sits on a child of the reward controller's object.
                GameObject rewardGO = Ui.Obj("SeasonReward", pageGO, typeof(RectTransform));
                page.Reward = rewardGO.AddComponent<BriefcaseRewardController>();
                var rewardView = Ui.Obj("Briefcase", rewardGO, typeof(RectTransform)).AddComponent<UnlockableRewardView>();
                rewardView.Button = rewardView.gameObject.AddComponent<Button>();
                rewardView.Icon = Ui.Image(rewardView.gameObject, "Icon");
                rewardView.StarsText = Ui.Text(rewardView.gameObject, "Stars");
                // Object the reward view can show or hide on its own.
                rewardView.ClaimableGO = Ui.Obj("Claimable", rewardView.gameObject, typeof(RectTransform));
                page.Reward.RewardView = rewardView;

                // Texts for the stars gained and the stars required.
                GameObject progressGO = Ui.Obj("Progress", pageGO, typeof(RectTransform));
                page.Progress = progressGO.AddComponent<CampaignProgressDisplay>();
                page.Progress.UnlockedStarsText = Ui.Text(progressGO, "UnlockedStars");
                page.Progress.RequiredStarsText = Ui.Text(progressGO, "RequiredStars");

                // Pages are added in season order, so page index equals tab index.
                scroll.Pages.Add(page);
            }
            // Built from the same loop as the pages, so Tabs[s] and Pages[s] refer to the same
            // season.
            scroll.Tabs = tabs.ToArray();

            // One pointer object is shared by the scroll controller and the screen.
            var pointer = Ui.Obj("LastLevelPointer", map, typeof(RectTransform)).AddComponent<LastLevelPointerController>();
            scroll.LastLevelPointer = pointer;
            screen.LastLevelPointer = pointer;
            screen.CampaignScrollController = scroll;
            // Each tutorial task is looked up by its resource path under Campaign/.
            screen.Tutorial1 = TutorialsBoot.Task("Campaign/T1");
            screen.Tutorial2 = TutorialsBoot.Task("Campaign/T2");
            screen.Tutorial3 = TutorialsBoot.Task("Campaign/T3");
            screen.Tutorial3_1 = TutorialsBoot.Task("Campaign/T3_1");
            screen.Tutorial4 = TutorialsBoot.Task("Campaign/T4");
            screen.Tutorial5 = TutorialsBoot.Task("Campaign/T5");
            screen.Tutorial11 = TutorialsBoot.Task("Campaign/T11");
            // The lucky wheel button is added to this screen by the daily rewards scene code.
            DailyRewardsScenes.AddLuckyWheelButton(root);
            // The Settings button opens the global settings window through its window ID.
            Ui.Button(root, "Settings", "Settings").gameObject.AddComponent<OpenWindowButton>().WindowID = WindowID.GlobalSettingsWindow;
            // Activates the whole tree now that every reference is set.
            root.SetActive(true);
        }

        /// <summary>
        /// Builds one match tile. The object name is "M" plus the ID without its first letter, so
        /// "match3" becomes "Match3", while the controller keeps "match3" as its ID.
        /// </summary>
        private static SeasonMatchController BuildMatchTile(GameObject page, string matchID)
        {
            GameObject tileGO = Ui.Obj("M" + matchID.Substring(1), page, typeof(RectTransform));
            var tile = tileGO.AddComponent<SeasonMatchController>();
            tile.UniqueID = new CampaignMatchPresetID { Value = matchID };
            var view = tileGO.AddComponent<SeasonMatchView>();
            view.Button = tileGO.AddComponent<Button>();
            view.LevelNumberText = Ui.Text(tileGO, "Level");
            var stars = Ui.Obj("Stars", tileGO, typeof(RectTransform)).AddComponent<StarsController>();
            // Exactly three star objects, Star1 to Star3.
            stars.Stars = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                stars.Stars[i] = Ui.Obj("Star" + (i + 1), stars.gameObject, typeof(RectTransform));
            }
            view.Stars = stars;
            // The Locked and Latest markers are plain objects for the view to switch.
            view.LockedGO = Ui.Obj("Locked", tileGO, typeof(RectTransform));
            view.LatestGO = Ui.Obj("Latest", tileGO, typeof(RectTransform));
            tile.View = view;
            return tile;
        }

        // ------------------------------------------------------------------ PreLevelWindow

        /// <summary>
        /// Both line-ups (the opponent's above, the player's below), the goal heights, the star
        /// objectives, switch player, boost (coins), sabotage (diamonds or a video), Play and Close.
        /// </summary>
        [WindowPrefab(WindowID.PreLevelWindow)]
        public static GameObject BuildPreLevel()
        {
            // The window prefab for the campaign pre-match screen; it is returned as a GameObject
            // for the window system.
            var window = Ui.Window<BeforeLevelController>("PreLevelWindow");
            GameObject root = window.gameObject;
            // Coins and diamonds are shown in the overlay, matching the boost (coins) and sabotage
            // (diamonds) prices.
            window.OverlayCurrencies = new[] { CurrencyID.Coins, CurrencyID.Diamonds };

            window.WindowTitleText = Ui.Text(root, "Title");
            window.StarsController = BuildStars(root);
            // One objective display per star, first to third, all with the same terms.
            window.FirstStarRequirementDisplay = BuildObjective(root, "Objective1");
            window.SecondStarRequirementDisplay = BuildObjective(root, "Objective2");
            window.ThirdStarRequirementDisplay = BuildObjective(root, "Objective3");

            // The opponent's line-up is built first and flagged as the enemy; the player's line-up
            // follows.
            window.OpponentTeam = BuildTeam(root, "OpponentTeam", true);
            window.PlayerTeam = BuildTeam(root, "PlayerTeam", false);
            // One goal controller for each side.
            window.LeftBrankaUIController = Ui.Add<BrankaUIController>("LeftBranka", root);
            window.RightBrankaUIController = Ui.Add<BrankaUIController>("RightBranka", root);
            window.OppoonentTeamQualityText = Ui.Text(root, "OpponentQuality");
            window.PlayerTeamQualityText = Ui.Text(root, "PlayerQuality");
            window.ExplosionParticle = Ui.Obj("Explosion", root, typeof(RectTransform));
            // The explosion object starts hidden.
            window.ExplosionParticle.SetActive(false);

            window.SwitchPlayerButton = Ui.Button(root, "SwitchPlayer", "Switch");
            // Boost and sabotage share one builder and differ only in their object names.
            window.BoostButton = BuildBoostButton(root, "Boost");
            window.SabotageButton = BuildBoostButton(root, "Sabotage");
            window.VideoSabotageButton = Ui.Button(root, "VideoSabotage", "Sabotage (video)");
            window.PlayButton = Ui.Button(root, "PlayButton", "Play");
            window.CloseButton = Ui.Button(root, "CloseButton", "Close");
            // Tutorial tasks under PreLevel/; the Tutorial3 field takes the task at
            // "PreLevel/T3_1".
            window.Tutorial1 = TutorialsBoot.Task("PreLevel/T1");
            window.Tutorial2 = TutorialsBoot.Task("PreLevel/T2");
            window.Tutorial3 = TutorialsBoot.Task("PreLevel/T3_1");
            return root;
        }

        /// <summary>
        /// Three toggle images, Star1 to Star3, each with the same on and off placeholders.
        /// </summary>
        private static ToggleDisplayArray BuildStars(GameObject parent)
        {
            var stars = Ui.Add<ToggleDisplayArray>("Stars", parent);
            stars.ToggleDisplays = new ToggleDisplays[3];
            for (int i = 0; i < 3; i++)
            {
                var star = Ui.Image(stars.gameObject, "Star" + (i + 1)).gameObject.AddComponent<ToggleImage>();
                star.OnSprite = Sprite.Placeholder("StarOn");
                star.OffSprite = Sprite.Placeholder("StarOff");
                stars.ToggleDisplays[i] = star;
            }
            return stars;
        }

        /// <summary>
        /// Puts a Localize component and its parameter manager on the same text object. ParamID
        /// names the parameter the display fills, and there is one term for each kind of star
        /// requirement.
        /// </summary>
        private static StarRequirementDisplay BuildObjective(GameObject parent, string name)
        {
            var objective = Ui.Add<StarRequirementDisplay>(name, parent);
            objective.Localize = Ui.Text(objective.gameObject, "Text").gameObject.AddComponent<Localize>();
            objective.LocalizationParamsManager = objective.Localize.gameObject.AddComponent<LocalizationParamsManager>();
            objective.ParamID = "VALUE";
            objective.WinTerm = new Assets.Scripts.Utils.I2Utils.I2TermSelector { Term = "STAR_WIN" };
            objective.MinGoalsTerm = new Assets.Scripts.Utils.I2Utils.I2TermSelector { Term = "STAR_MIN_GOALS" };
            objective.OpponentGoalsTerm = new Assets.Scripts.Utils.I2Utils.I2TermSelector { Term = "STAR_MAX_OPPONENT_GOALS" };
            return objective;
        }

        /// <summary>
        /// Internal so the championship windows can build the same boost and sabotage buttons.
        /// </summary>
        internal static BoostButtonController BuildBoostButton(GameObject parent, string name)
        {
            var boost = Ui.Add<BoostButtonController>(name, parent);
            boost.ButtonComponent = boost.gameObject.AddComponent<Button>();
            boost.BoostText = Ui.Text(boost.gameObject, "Amount");
            boost.CurrencyDisplay = Ui.Add<CurrencyDisplay>("Price", boost.gameObject);
            // The price display has a text and a currency icon as children.
            boost.CurrencyDisplay.TextField = Ui.Text(boost.CurrencyDisplay.gameObject, "Value");
            boost.CurrencyDisplay.CurrencyImage = Ui.Image(boost.CurrencyDisplay.gameObject, "Icon");
            return boost;
        }

        /// <summary>A line-up: four slots (attacker, midfielder, defender, goalkeeper) moved between four containers.</summary>
        internal static BeforeLevelTeamController BuildTeam(GameObject parent, string name, bool enemy)
        {
            // Non-generic form, for callers that need the plain team controller.
            return BuildTeam<BeforeLevelTeamController>(parent, name, enemy);
        }

        /// <summary>
        /// Generic so a window can ask for a derived team controller, as the championship opponent
        /// line-up does, while the slot layout stays the same.
        /// </summary>
        internal static T BuildTeam<T>(GameObject parent, string name, bool enemy) where T : BeforeLevelTeamController
        {
            var team = Ui.Add<T>(name, parent);
            team.EnemyTeam = enemy;
            // Texts for the line-up's attack, midfield, defense, goalkeeper and overall values.
            var stats = Ui.Add<TeamStats>("TeamStats", team.gameObject);
            stats.AttackValue = Ui.Text(stats.gameObject, "Attack");
            stats.MidfieldValue = Ui.Text(stats.gameObject, "Midfield");
            stats.DefenseValue = Ui.Text(stats.gameObject, "Defense");
            stats.GoalKeepValue = Ui.Text(stats.gameObject, "GoalKeep");
            stats.OverallPowerValue = Ui.Text(stats.gameObject, "Overall");
            team.TeamStats = stats;

            // Parallel arrays: index i gives the slot's object name, its position, its container
            // Place(i+1) and, below, which slot field it fills.
            string[] names = { "Attacker", "Midfielder", "Defender", "GoalKeeper" };
            PlayerClassTag[] positions = { PlayerClassTag.Attack, PlayerClassTag.Midfielder, PlayerClassTag.Defense, PlayerClassTag.GoalKeeper };
            var slots = new BeforeLevelTeamSlot[4];
            // Each slot is a child of its own container, Place1 to Place4.
            team.SlotContainers = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                team.SlotContainers[i] = Ui.Obj("Place" + (i + 1), team.gameObject, typeof(RectTransform)).transform;
                var slot = Ui.Add<BeforeLevelTeamSlot>(names[i], team.SlotContainers[i].gameObject);
                slot.Position = positions[i];
                // Each slot's owner follows the team's enemy flag.
                slot.Owner = enemy ? BeforeLevelTeamSlot.SlotType.Enemy : BeforeLevelTeamSlot.SlotType.Player;
                // Each slot gets its own card, flagged as an opponent card when the team is the
                // enemy.
                slot.AttachedCard = BuildCard(slot.gameObject, enemy);
                slots[i] = slot;
            }
            // Fills the slot fields by the same index order as the arrays above: attacker,
            // midfielder, defender, goalkeeper.
            team.AttackerSlot = slots[0];
            team.MidfielderSlot = slots[1];
            team.DefenderSlot = slots[2];
            team.GoalKeeperSlot = slots[3];
            return team;
        }

        /// <summary>A card tile of a line-up: tapping a player card selects it; its Upgrade button opens the UpgradeWindow.</summary>
        private static CardController BuildCard(GameObject parent, bool opponent)
        {
            // The card object carries the controller, view and button together.
            var card = Ui.Add<CardController>("Card", parent);
            card.OpponentCard = opponent;
            GameObject go = card.gameObject;
            var view = go.AddComponent<CardView>();
            view.Button = go.AddComponent<Button>();
            view.RootTransform = (RectTransform)go.transform;
            // The avatar sits on its own child object.
            view.AvatarController = Ui.Add<Assets.Scripts.Graphic.LeveledCards.Player.PlayerAvatarController>("Avatar", go);
            view.CardBackground = Ui.Image(go, "Background");
            view.ClassImage = Ui.Image(go, "Class");
            view.QualityText = Ui.Text(go, "Quality");
            view.LevelTextGO = Ui.Obj("Level", go, typeof(RectTransform));
            view.LevelNumText = Ui.Text(view.LevelTextGO, "Number");
            view.InTeamImage = Ui.Image(go, "InTeam");
            view.Selector = Ui.Obj("Selector", go, typeof(RectTransform));
            view.ButtonsRoot = Ui.Obj("Buttons", go, typeof(RectTransform));
            // The Upgrade button sits under the ButtonsRoot object.
            view.UpgradeButton = Ui.Button(view.ButtonsRoot, "Upgrade", "Upgrade");
            // The in-team mark, the selector and the button row all start hidden.
            foreach (GameObject hidden in new[] { view.InTeamImage.gameObject, view.Selector, view.ButtonsRoot })
            {
                hidden.SetActive(false);
            }
            card.View = view;
            return card;
        }
    }
}
