// The stadium: the TownManager singleton with its building data (src/Resources/Buildings/Town.json),
// the Stadium scene (eight buildings, build mode, daily income) and the BuildingWindow and
// BuildingsInfoWindow prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Graphic.Upgrades;
using Assets.Scripts.Objects.Buldings;
using Assets.Scripts.Screens.StadiumScreen;
using Assets.Scripts.Utils.I2Utils;
using Assets.Scripts.Windows;
using Assets.Scripts.Windows.Extensions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// Builds the stadium's objects in code. AddToBoot fills the TownManager from Town.json,
    /// BuildStadium builds the scene, and the two window builders build the prefabs. The building
    /// fields on TownManager and StadiumController are found by reflection from each building's ID,
    /// and each window's fields are filled directly.
    /// </summary>
    public static class Stadium
    {
        /// <summary>
        /// Path under the resources root, without extension: AddToBoot appends ".json" and combines
        /// it with Resources.ResourcesRoot, giving ResourcesRoot/Buildings/Town.json.
        /// </summary>
        public const string TownPath = "Buildings/Town";

        /// <summary>The eight buildings in the order of the screen's and the info window's rows.</summary>
        public static readonly BuildingID[] Buildings =
        {
            BuildingID.Stadium, BuildingID.Hospital, BuildingID.Marketplace, BuildingID.Academy,
            BuildingID.Factory, BuildingID.Hotel, BuildingID.Brickyard, BuildingID.Cinema
        };

        #region Boot
        /// <summary>
        /// The TownManager singleton with one Building per ID, filled from Town.json; a level range's
        /// sprite is a blank named after the building and the range. It lives in the boot objects, as
        /// the notifications manager reads it off the stadium screen as well.
        /// </summary>
        [Boot]
        public static void AddToBoot(GameObject root)
        {
            var go = Ui.Obj("TownManager", root);
            // Deactivated before any component is added, so the Awake of TownManager and of each
            // Building waits until the SetActive(true) at the end, when every field is already
            // set.
            go.SetActive(false);
            var town = go.AddComponent<TownManager>();
            // A missing or unreadable Town.json throws here, and boot stops before the manager is
            // activated.
            var file = JsonUtility.FromJson<TownFile>(File.ReadAllText(Path.Combine(Resources.ResourcesRoot, TownPath + ".json")));
            foreach (BuildingSetup setup in file.Buildings)
            {
                // Each Building gets its own child object named after its ID; it is inactive
                // because its parent is.
                var building = Ui.Obj(setup.ID.ToString(), go).AddComponent<Building>();
                building.ID = setup.ID;
                building.Name = setup.Name;
                building.Info = setup.Info;
                building.StarsRequired = setup.StarsRequired;
                building.LevelSprites = setup.LevelSprites;
                foreach (BuildingLevel level in building.LevelSprites)
                {
                    // Placeholder name built from the ID and the range; for Hospital with
                    // FromLevel 1 and ToLevel 5 it is "HospitalLevel1-5".
                    level.AssignedSprite = Sprite.Placeholder(setup.ID + "Level" + level.FromLevel + "-" + level.ToLevel);
                }
                // TownManager must have a public field named after the ID plus "Building"
                // (Hospital → HospitalBuilding); otherwise GetField returns null and SetValue
                // throws. If the file repeats an ID, the later entry overwrites the field, and the
                // earlier Building stays as an unreferenced child.
                typeof(TownManager).GetField(setup.ID + "Building").SetValue(town, building);
            }
            go.SetActive(true);
        }

        /// <summary>
        /// Shape JsonUtility fills from Town.json; field names must match the file's keys.
        /// </summary>
        [Serializable]
        public class TownFile
        {
            public List<BuildingSetup> Buildings;
        }

        /// <summary>
        /// One building entry of Town.json; its fields are copied one to one onto the Building
        /// component.
        /// </summary>
        [Serializable]
        public class BuildingSetup
        {
            public BuildingID ID;
            public I2TermSelector Name;
            public I2TermSelector Info;
            public int StarsRequired;
            public List<BuildingLevel> LevelSprites;
        }
        #endregion

        #region Stadium scene
        /// <summary>
        /// The root has no parent and starts inactive, so StadiumController sees all its fields set
        /// when it is activated at the end.
        /// </summary>
        [Scene("Stadium")]
        public static void BuildStadium()
        {
            var root = Ui.Obj("Stadium", (Transform)null, typeof(RectTransform));
            root.SetActive(false);
            var screen = root.AddComponent<StadiumController>();
            screen.ShowNavigation = true;
            // Currencies the overlay shows on this screen.
            screen.OverlayCurrencies = new[] { CurrencyID.Coins, CurrencyID.Diamonds, CurrencyID.Brick };

            foreach (BuildingID id in Buildings)
            {
                // Same reflection rule as the TownManager: StadiumController needs a public field
                // per ID plus "Building", or SetValue throws. The loop follows the order of
                // Buildings.
                typeof(StadiumController).GetField(id + "Building").SetValue(screen, BuildBuilding(root, id));
            }

            screen.BuildModeButton = Ui.Button(root, "BuildMode", "Build");
            screen.ExitBuildModeButton = Ui.Button(root, "ExitBuildMode", "Done");
            // Only the Build button shows at first; Done is hidden until build mode starts.
            screen.ExitBuildModeButton.gameObject.SetActive(false);
            screen.DoubleRewardButton = Ui.Button(root, "DoubleReward", "Double income (video)");
            screen.BuildingsInfoButton = Ui.Button(root, "Info", "Info");
            // Its id stays empty here: Start sets it, which draws the buildings.
            screen.StadiumTimer = Ui.Obj("StadiumTimer", root).AddComponent<TimerController>();
            // Each task is loaded from its JSON file through TutorialsBoot.Task, so a missing file
            // throws here.
            screen._stadiumTutorial = Ui.Obj("Tutorial", root).AddComponent<TutorialStadiumController>();
            screen._stadiumTutorial.Tutorial6 = TutorialsBoot.Task("Stadium/T6");
            screen._stadiumTutorial.Tutorial8 = TutorialsBoot.Task("Stadium/T8");
            screen._stadiumTutorial.Tutorial10 = TutorialsBoot.Task("Stadium/T10");
            root.SetActive(true);
        }

        /// <summary>
        /// A building: its picture is the button that opens BuildingWindow in build mode, with the
        /// level, the lock (stars required), the build timer with its Done button and the claim button.
        /// </summary>
        private static BuildingController BuildBuilding(GameObject parent, BuildingID id)
        {
            // Ui.Button adds the Image that GetComponent<Image> picks up below. No label is
            // passed, so the picture carries no caption.
            var button = Ui.Button(parent, id.ToString());
            var building = button.gameObject.AddComponent<BuildingController>();
            building.BuildingButton = button;
            building.BuildingImage = button.GetComponent<Image>();
            building.LevelText = Ui.Text(button.gameObject, "Level");

            // Indicator that the building can be built; it sits on the picture, as do the lock,
            // the timer, the Done button and the claim button.
            building.UpgradeGO = Ui.Obj("CanBuild", button.gameObject, typeof(RectTransform));
            building.LockedGO = Ui.Obj("Locked", button.gameObject, typeof(RectTransform));
            building.StarsRequiredText = Ui.Text(building.LockedGO, "StarsRequired");

            building.TimerGO = Ui.Obj("Timer", button.gameObject, typeof(RectTransform));
            building.TimerText = Ui.Text(building.TimerGO, "Time");
            building.DoneButton = Ui.Button(button.gameObject, "Done", "Done");

            // The claim button has its own BuildingClaimBtn with amount text, fill background and
            // icon.
            var claim = Ui.Button(button.gameObject, "Claim");
            var claimBtn = claim.gameObject.AddComponent<BuildingClaimBtn>();
            claimBtn.Claim = claim;
            claimBtn.Amount = Ui.Text(claim.gameObject, "Amount");
            claimBtn.FillBG = Ui.Image(claim.gameObject, "Fill");
            claimBtn.Icon = Ui.Image(claim.gameObject, "Icon");
            building.ClaimBtn = claimBtn;
            return building;
        }
        #endregion

        #region Windows
        /// <summary>
        /// Build/upgrade in the single-button layout (price, bricks, Build or Upgrade); the skip
        /// layout holds the video and the diamond skip of the running timer.
        /// </summary>
        [WindowPrefab(WindowID.BuildingWindow)]
        public static GameObject BuildBuildingWindow()
        {
            // Ui.Window gives the root a CanvasGroup and the Animator that plays the open and
            // close.
            var window = Ui.Window<BuildingPopupWindowController>("BuildingWindow");
            GameObject root = window.gameObject;
            // The two label terms for the single button: Upgrade or Build.
            window.UpgradeTerm = new I2TermSelector { Term = "Buildings/Upgrade" };
            window.BuildTerm = new I2TermSelector { Term = "Buildings/Build" };

            window.BuildingName = Ui.Text(root, "Name").gameObject.AddComponent<Localize>();
            window.BuildingInfo = Ui.Text(root, "Description").gameObject.AddComponent<Localize>();
            window.BuildingImage = Ui.Image(root, "Picture");
            window.CurrentLevelText = Ui.Text(root, "Level");
            window.CurrentTimeText = Ui.Text(root, "BuildTime");

            // The income block holds one CurrencyAdditionDisplay, the daily income with its added
            // amount.
            var income = Ui.Add<BuildingPopupIncomeController>("Income", root);
            var reward = CurrencyDisplay<CurrencyAdditionDisplay>(income.gameObject, "DailyIncome");
            reward.AdditionText = Ui.Text(reward.gameObject, "Addition");
            income.RewardsList = new List<CurrencyAdditionDisplay> { reward };
            window.Rewards = income;

            // The build timer owns both layouts: the single-button group (price, requirements,
            // button) and the skip group.
            var timer = Ui.Add<BuildingTimerController>("BuildTimer", root);
            window.BuildTimer = timer;

            window.SingleButtonGO = Ui.Obj("SingleButton", root, typeof(RectTransform));
            var requirements = Ui.Add<UpgradeRequirementsDisplay>("Requirements", window.SingleButtonGO);
            requirements.RequirementDisplays = new[] { CurrencyDisplay<CurrencyDisplay>(requirements.gameObject, "Bricks") };
            // An empty label, not null, so a "Text" child exists for GetComponentInChildren below
            // to find and localize.
            window.UpgradeButton = Ui.Button(window.SingleButtonGO, "Upgrade", "");
            window.UpgradeButton.GetComponentInChildren<Text>().gameObject.AddComponent<Localize>();
            timer.BuyUpgradePrice = CurrencyDisplay<CurrencyDisplay>(window.UpgradeButton.gameObject, "Price");
            // The timer toggles this group, the same object the window holds as SingleButtonGO.
            timer.BuyUpgradeGameObject = window.SingleButtonGO;
            timer.UpgradeRequirementsDisplay = requirements;
            timer.BuyUpgradeButton = window.UpgradeButton;

            window.DoubleButtonGO = Ui.Obj("DoubleButton", root, typeof(RectTransform));
            // The skip group is the window's DoubleButtonGO, shared with the timer.
            timer.SkipGameObject = window.DoubleButtonGO;
            timer.UpgradingTimeText = Ui.Text(window.DoubleButtonGO, "TimeLeft");
            // The video button first: tutorial 9 points at the second button, the diamond skip.
            timer.SkipVideoButton = Ui.Button(window.DoubleButtonGO, "SkipVideo", "Skip (video)");
            timer.SkipVideoTimeText = Ui.Text(timer.SkipVideoButton.gameObject, "VideoTime");
            timer.SkipButton = Ui.Button(window.DoubleButtonGO, "Skip", "Skip");
            timer.SkipPrice = CurrencyDisplay<CurrencyDisplay>(timer.SkipButton.gameObject, "Price");

            window.BackButton = Ui.Button(root, "Back", "Back");
            // ClickClosesWindow makes Back close the window at run time.
            window.BackButton.gameObject.AddComponent<ClickClosesWindow>();
            window._stadiumTutorial = Ui.Obj("Tutorial", root).AddComponent<TutorialStadiumController>();
            window._stadiumTutorial.Tutorial7 = TutorialsBoot.Task("Building/T7");
            window._stadiumTutorial.Tutorial9 = TutorialsBoot.Task("Building/T9");
            return root;
        }

        /// <summary>
        /// A row per building: locked until built, then its level and its daily income.
        /// </summary>
        [WindowPrefab(WindowID.BuildingsInfoWindow)]
        public static GameObject BuildBuildingsInfoWindow()
        {
            // The rows are direct children of the window root, in the order of Buildings.
            GameObject root = Ui.Window<BuildingsInfoPopupController>("BuildingsInfoWindow").gameObject;
            // One rewards asset is read for all rows; it only picks each row's currency here.
            var rewards = Resources.Load<BuildingRewardsSO>(BuildingUtils.BuildingRewardsPath);
            foreach (BuildingID id in Buildings)
            {
                var row = Ui.Add<BuildingInfoDisplay>(id.ToString(), root);
                row.BuildingId = id;
                // BuildingRewardsSO must have a field named after the ID plus "Currency" holding a
                // CurrencyID; for Hotel it reads HotelCurrency. A missing field makes GetValue
                // throw.
                var currency = (CurrencyID)typeof(BuildingRewardsSO).GetField(id + "Currency").GetValue(rewards);
                // The placeholder is named after the currency: Coins gives "CurrencyCoinsSmall".
                row.RewardIcon = Sprite.Placeholder("Currency" + currency + "Small");
                // Only Shields and Brick income are shown with a suffix.
                row.UseSuffix = currency == CurrencyID.Shields || currency == CurrencyID.Brick;
                row.ActiveColor = Color.white;
                row.Background = row.gameObject.AddComponent<Image>();
                // The name's term follows the ID, for example "Buildings/Names/Cinema".
                Ui.Text(row.gameObject, "Name").gameObject.AddComponent<Localize>().Term = "Buildings/Names/" + id;
                row.LockIcon = Ui.Image(row.gameObject, "Locked").gameObject;
                row.LevelGO = Ui.Obj("Level", row.gameObject, typeof(RectTransform));
                // Level and income start hidden while the lock icon shows, matching a building not
                // yet built.
                row.LevelGO.SetActive(false);
                row.LevelText = Ui.Text(row.LevelGO, "Value");
                row.RewardsGO = Ui.Obj("Income", row.gameObject, typeof(RectTransform));
                row.RewardsGO.SetActive(false);
                row.RewardImage = Ui.Image(row.RewardsGO, "Icon");
                row.RewardsText = Ui.Text(row.RewardsGO, "Value");
            }
            // The only close control of this window.
            Ui.Button(root, "Close", "Close").gameObject.AddComponent<ClickClosesWindow>();
            return root;
        }

        /// <summary>
        /// Adds a T with a "Value" text and an "Icon" image; it serves plain CurrencyDisplay and
        /// subclasses such as CurrencyAdditionDisplay, whose extra fields the caller fills.
        /// </summary>
        private static T CurrencyDisplay<T>(GameObject parent, string name) where T : CurrencyDisplay
        {
            var display = Ui.Add<T>(name, parent);
            display.TextField = Ui.Text(display.gameObject, "Value");
            display.CurrencyImage = Ui.Image(display.gameObject, "Icon");
            return display;
        }
        #endregion
    }
}
