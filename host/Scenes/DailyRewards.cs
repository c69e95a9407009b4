/*
 * Builds the daily reward window, the lucky wheel window and the button that opens the wheel, with
 * calendar and wheel data read as JSON straight from files under Resources.ResourcesRoot. The
 * calendar is written onto an existing DailyRewardsManager by LoadCalendar, and the wheel's tile
 * list is deserialized into the WheelControler while the window is being built. The wheel starts
 * with no laid-out fields and a separate, parentless tile template with its icons and texts
 * hidden. The reward panel is built inactive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Graphic.Rewards;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects.LuckyWheel;
using Assets.Scripts.Windows;
using Assets.Scripts.Windows.LuckyWheel;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The two daily pastimes: the DailyRewardWindow (the reward calendar of the DailyRewardsManager
    /// comes from Resources/DailyRewards) and the LuckyWheelWindow (its tiles from Resources/LuckyWheel)
    /// with the LuckyWheelButton that opens it.
    /// </summary>
    public static class DailyRewardsScenes
    {
        /// <summary>
        /// Both paths lack the extension; ReadResource appends ".json".
        /// </summary>
        public const string CalendarPath = "DailyRewards/DailyRewards";
        public const string WheelPath = "LuckyWheel/Wheel";

        /// <summary>
        /// Combines the root with path + ".json", e.g. "LuckyWheel/Wheel" becomes
        /// &lt;ResourcesRoot&gt;/LuckyWheel/Wheel.json; File.ReadAllText throws if the file is
        /// absent.
        /// </summary>
        private static string ReadResource(string path)
        {
            return File.ReadAllText(Path.Combine(Resources.ResourcesRoot, path + ".json"));
        }

        /// <summary>The 30-day reward calendar, set before the manager starts (Start checks the saved day against it).</summary>
        public static void LoadCalendar(DailyRewardsManager manager)
        {
            // Overwrites only the manager's serialized fields that the file names; any others keep
            // their current values.
            JsonUtility.FromJsonOverwrite(ReadResource(CalendarPath), manager);
        }

        // ------------------------------------------------------------------ DailyRewardWindow

        /// <summary>Five day tiles, the seventh-day tile and the thirtieth, the "today" marker, the countdown, Claim, Video and Close.</summary>
        [WindowPrefab(WindowID.DailyRewardWindow)]
        public static GameObject BuildDailyRewards()
        {
            var window = Ui.Window<DailyRewardsController>("DailyRewardWindow");
            GameObject root = window.gameObject;
            window.OverlayCurrencies = new[] { CurrencyID.Coins, CurrencyID.Diamonds };

            // The Days container doubles as DailyRewardsRootTransform; the five day tiles, the
            // WeekDay tile and the Today marker all sit inside it.
            GameObject days = Ui.Obj("Days", root, typeof(RectTransform));
            window.DailyRewardsRootTransform = (RectTransform)days.transform;
            window.NormalDayReward1 = BuildDay(days, "Day1");
            window.NormalDayReward2 = BuildDay(days, "Day2");
            window.NormalDayReward3 = BuildDay(days, "Day3");
            window.NormalDayReward4 = BuildDay(days, "Day4");
            window.NormalDayReward5 = BuildDay(days, "Day5");
            // Tile named "WeekDay" assigned to FifthDayRewardItem; it sits in Days with the five
            // normal tiles.
            window.FifthDayRewardItem = BuildDay(days, "WeekDay");
            // Parented to the window root, not to Days, so the thirtieth-day tile sits outside the
            // day container.
            window.ThirtiethDayRewardItem = BuildDay(root, "Day30");
            window.TodayRectTransform = (RectTransform)Ui.Obj("Today", days, typeof(RectTransform)).transform;

            window.TimerGameObject = Ui.Obj("Timer", root, typeof(RectTransform));
            window.TimerText = Ui.Text(window.TimerGameObject, "Time");
            window.ClaimButton = Ui.Button(root, "Claim", "Claim");
            window.VideoButton = Ui.Button(root, "Video", "x2");
            // The Close button is stored in no window field; only a ClickClosesWindow component is
            // added to it.
            Ui.Button(root, "Close", "Close").gameObject.AddComponent<ClickClosesWindow>();
            return root;
        }

        /// <summary>
        /// Each day tile gets a Day text, a CurrencyDisplay with Amount and Icon, and three state
        /// objects, Claimed, Claimable and Disabled, all created here.
        /// </summary>
        private static DailyRewardItemController BuildDay(GameObject parent, string name)
        {
            var day = Ui.Add<DailyRewardItemController>(name, parent);
            GameObject go = day.gameObject;
            day.DayText = Ui.Text(go, "Day");
            var reward = Ui.Add<CurrencyDisplay>("Reward", go);
            reward.TextField = Ui.Text(reward.gameObject, "Amount");
            reward.CurrencyImage = Ui.Image(reward.gameObject, "Icon");
            day.RewardDisplay = reward;
            day.ClaimedGO = Ui.Obj("Claimed", go, typeof(RectTransform));
            day.ClaimableGO = Ui.Obj("Claimable", go, typeof(RectTransform));
            day.DisabledGO = Ui.Obj("Disabled", go, typeof(RectTransform));
            return day;
        }

        // ------------------------------------------------------------------ LuckyWheelWindow

        [Serializable]
        private class WheelFile
        {
            /// <summary>
            /// The name must match the "tiles" key in Wheel.json for JsonUtility to fill it.
            /// </summary>
            public List<WheelTileInfo> tiles = new List<WheelTileInfo>();
        }

        /// <summary>
        /// The wheel (its tiles laid out from the tile prefab when the window opens), the pointer,
        /// the free, video and diamond spin buttons, the countdown to the next free spin, Close, and
        /// the reward panel (hidden until the wheel stops).
        /// </summary>
        [WindowPrefab(WindowID.LuckyWheelWindow)]
        public static GameObject BuildLuckyWheel()
        {
            var window = Ui.Window<LuckyWheelController>("LuckyWheelWindow");
            GameObject root = window.gameObject;
            window.OverlayCurrencies = new[] { CurrencyID.Coins, CurrencyID.Diamonds };
            // Starts as an empty list; nothing is added to it here.
            window.currencySetUp = new List<CurrencyVisual>();

            var wheel = Ui.Add<WheelControler>("Wheel", root);
            wheel.controller = window;
            // FromJson creates a new WheelFile and ToArray copies its list into the wheel's array.
            wheel.tiles = JsonUtility.FromJson<WheelFile>(ReadResource(WheelPath)).tiles.ToArray();
            // No fields exist yet; tiles are laid out into the Tiles container below from
            // tilePrefab.
            wheel.fields = new WheelTile[0];
            wheel.parent = (RectTransform)Ui.Obj("Tiles", wheel.gameObject, typeof(RectTransform)).transform;
            wheel.tilePrefab = BuildTile();
            wheel.Pointer = (RectTransform)Ui.Obj("Pointer", root, typeof(RectTransform)).transform;
            window.Wheel = wheel;

            window.SpinFree = Ui.Button(root, "SpinFree", "Free");
            // The free-spin count text is a child of the SpinFree button.
            window.FreeSpinCount = Ui.Text(window.SpinFree.gameObject, "Count");
            window.SpinWatch = Ui.Button(root, "SpinVideo", "Video");
            // No label is given; the diamond price text is added inside it instead.
            window.SpinDiamond = Ui.Button(root, "SpinDiamond");
            window.DiamondText = Ui.Text(window.SpinDiamond.gameObject, "Price");
            window.TimerObj = Ui.Obj("Timer", root, typeof(RectTransform));
            window.TimerText = Ui.Text(window.TimerObj, "Time");
            window.Close = Ui.Button(root, "Close", "Close");
            // The reward panel comes back already inactive.
            window.reward = BuildReward(root);
            return root;
        }

        /// <summary>The tile prefab: a root of its own (not inside the window), instantiated once per tile.</summary>
        private static GameObject BuildTile()
        {
            // Null parent, so the template is a root object outside the window.
            var tile = Ui.Obj("Tile", (Transform)null, typeof(RectTransform)).AddComponent<WheelTile>();
            GameObject go = tile.gameObject;
            tile.Background = Ui.Image(go, "Background");
            tile.CurrencyImage = Ui.Image(go, "Currency");
            tile.CommonCardImage = Ui.Image(go, "CommonCard");
            tile.RareCardImage = Ui.Image(go, "RareCard");
            tile.SpinImage = Ui.Image(go, "Spin");
            tile.TextMultiple = Ui.Text(go, "Multiple");
            tile.TextNumber = Ui.Text(go, "Number");
            // Only Background stays active; the currency, card and spin images and both texts
            // start hidden.
            foreach (Component hidden in new Component[] { tile.CurrencyImage, tile.CommonCardImage, tile.RareCardImage, tile.SpinImage, tile.TextMultiple, tile.TextNumber })
            {
                hidden.gameObject.SetActive(false);
            }
            return go;
        }

        private static LuckyWheelReward BuildReward(GameObject parent)
        {
            var reward = Ui.Add<LuckyWheelReward>("Reward", parent);
            GameObject go = reward.gameObject;
            reward.Claim = Ui.Button(go, "Claim", "Claim");
            // The video claim button is stored in the field as it is named, VidoeClaim.
            reward.VidoeClaim = Ui.Button(go, "Video", "x2");
            reward.Coin = Ui.Obj("Coins", go, typeof(RectTransform));
            reward.CoinText = Ui.Text(reward.Coin, "Amount");
            reward.Diamond = Ui.Obj("Diamonds", go, typeof(RectTransform));
            reward.DiamondText = Ui.Text(reward.Diamond, "Amount");
            reward.Shield = Ui.Obj("Shields", go, typeof(RectTransform));
            reward.ShieldText = Ui.Text(reward.Shield, "Amount");
            reward.Brick = Ui.Obj("Bricks", go, typeof(RectTransform));
            reward.BrickText = Ui.Text(reward.Brick, "Amount");
            reward.Spin = Ui.Obj("Spins", go, typeof(RectTransform));
            reward.SpinText = Ui.Text(reward.Spin, "Amount");
            reward.CardController = Ui.Add<RewardedCardController>("Card", go);
            reward.CardController.NumOfRewardedCardsText = Ui.Text(reward.CardController.gameObject, "Amount");
            // Card points at the same object as CardController, with its Amount text inside.
            reward.Card = reward.CardController.gameObject;
            // The panel is hidden last, after every field is set.
            go.SetActive(false);
            return reward;
        }

        // ------------------------------------------------------------------ LuckyWheelButton

        /// <summary>The button that opens the wheel: the alert while a free spin waits, else the countdown.</summary>
        public static LuckyWheelButton AddLuckyWheelButton(GameObject screenRoot)
        {
            var button = Ui.Add<LuckyWheelButton>("LuckyWheelButton", screenRoot);
            // The Button is added to the same object as LuckyWheelButton; the Alert object and
            // Time text are its children.
            button.WheelButton = button.gameObject.AddComponent<Button>();
            button.AlertObject = Ui.Obj("Alert", button.gameObject, typeof(RectTransform));
            button.TimerText = Ui.Text(button.gameObject, "Time");
            return button;
        }
    }
}
