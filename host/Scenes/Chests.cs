// Chests: the chest definitions SoccerCurrency looks chests up in (src/Resources/Chests), the Rewards
// scene (four chest slots, the free chest, the star chest and the chest shop) and the two chest
// windows (ClaimBriefcaseWindow, BriefcaseSpeedup).
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data.ConditionalReward;
using Assets.Scripts.Graphic;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Screens;
using Assets.Scripts.Screens.RewardsScreen;
using Assets.Scripts.Timers;
using Assets.Scripts.Windows;
using UnityEngine;

namespace Host.Scenes
{
    /// <summary>
    /// Builds the Rewards scene and the two chest windows in code, and loads the chest definitions
    /// that CoreBoot.AddCurrency hands to SoccerCurrency. Each builder creates its root or
    /// sub-object inactive, adds the controller, wires every field to freshly created children, and
    /// only then activates it, so components see their fields filled when they first enable. Chest
    /// definitions come from Resources by name, with placeholder sprites put in place of their art.
    /// The shop's offers are read from a JSON file on disk at build time. The four slots share one
    /// timer, and timer IDs are written through CoreBoot.SetTimerID.
    /// </summary>
    public static class Chests
    {
        /// <summary>
        /// Prefix joined to each chest name for Resources.Load, e.g. "Chests/" + "GoldShop" gives
        /// "Chests/GoldShop"; the video multireward assets use it too.
        /// </summary>
        public const string ChestsPath = "Chests/";
        /// <summary>
        /// Has no extension: BuildShop appends ".json" and combines it with Resources.ResourcesRoot
        /// to read the file straight from disk.
        /// </summary>
        public const string ShopResource = "Chests/RewardsShop";

        /// <summary>Every chest that a slot, a timer, the shop or a reward names: Resources/Chests/&lt;name&gt;.json.</summary>
        public static readonly string[] ChestNames =
        {
            "WoodenBase", "SilverBase", "GoldBase", "DiamondBase", "WoodenFree", "GoldFree", "SilverShop", "GoldShop", "DiamondShop"
        };

        /// <summary>The one timer the four slots share: a single chest unlocks at a time.</summary>
        public const string SlotsTimerID = "chestSlots";
        /// <summary>
        /// Written onto the star chest's timer through CoreBoot.SetTimerID in BuildStarChest.
        /// </summary>
        public const string StarChestTimerID = "starChest";

        #region Data

        /// <summary>A chest the Rewards screen sells, and its price (Resources/Chests/RewardsShop.json).</summary>
        [System.Serializable]
        public class ShopChest
        {
            /// <summary>
            /// JsonUtility fills these fields by name, so the keys in RewardsShop.json must match
            /// ChestID, ChestSecondaryID and PurchasePrice exactly.
            /// </summary>
            public ChestID ChestID;
            public ChestSecondaryID ChestSecondaryID;
            public CurrencyAmount PurchasePrice;
        }

        /// <summary>
        /// Wrapper object for the shop file, since JsonUtility cannot read a top-level JSON array;
        /// the file must be an object holding a "Chests" list.
        /// </summary>
        [System.Serializable]
        public class ShopChests
        {
            /// <summary>
            /// Initialised here because FromJsonOverwrite leaves fields the file does not mention
            /// untouched, so a file without "Chests" yields an empty list and no shop items.
            /// </summary>
            public List<ShopChest> Chests = new List<ShopChest>();
        }

        /// <summary>The chest definitions for SoccerCurrency.Chests, with blank art.</summary>
        public static Chest[] LoadChests()
        {
            // One slot per name; chests[i] belongs to ChestNames[i], so the array keeps the order
            // of ChestNames.
            var chests = new Chest[ChestNames.Length];
            for (int i = 0; i < ChestNames.Length; i++)
            {
                Chest chest = Resources.Load<Chest>(ChestsPath + ChestNames[i]);
                // The loaded art is replaced by named blanks, e.g. "GoldFree" gets
                // "GoldFreeClosed" and "GoldFreeOpened".
                chest.ChestClosedIcon = Sprite.Placeholder(ChestNames[i] + "Closed");
                chest.ChestOpenedIcon = Sprite.Placeholder(ChestNames[i] + "Opened");
                chests[i] = chest;
            }
            return chests;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Shared price widget: a CurrencyDisplay with a "Text" text and an "Icon" image, used for
        /// shop prices, the reward tile template, the video amount and the speed-up price.
        /// </summary>
        private static CurrencyDisplay Price(GameObject parent, string name)
        {
            var display = Ui.Add<CurrencyDisplay>(name, parent);
            display.TextField = Ui.Text(display.gameObject, "Text");
            display.CurrencyImage = Ui.Image(display.gameObject, "Icon");
            return display;
        }

        #endregion

        #region Rewards scene

        /// <summary>
        /// Builds the scene named "Rewards"; the screen shows navigation and a coins and diamonds
        /// overlay.
        /// </summary>
        [Scene("Rewards")]
        public static void BuildRewards()
        {
            // Built inactive and switched on at the end, so every OnEnable finds its fields set.
            GameObject root = Ui.Obj("Rewards", (Transform)null, typeof(RectTransform));
            root.SetActive(false);
            var screen = root.AddComponent<PuppetBaseScreenController>();
            screen.ShowNavigation = true;
            screen.OverlayCurrencies = new[] { CurrencyID.Coins, CurrencyID.Diamonds };

            // All four sections are created under the still-inactive root, so none of their
            // components enable before the whole scene is wired.
            BuildSlots(root);
            BuildFreeChest(root);
            BuildStarChest(root);
            BuildShop(root);

            // Activating the root enables every section built above in one pass.
            root.SetActive(true);
        }

        /// <summary>Four slots sharing one timer.</summary>
        private static void BuildSlots(GameObject root)
        {
            GameObject slots = Ui.Obj("Slots", root, typeof(RectTransform));
            // One TimerController shared by every slot; its ID is written through SetTimerID
            // instead of the TimerID setter.
            var groupTimer = Ui.Obj("SlotsTimer", slots).AddComponent<TimerController>();
            CoreBoot.SetTimerID(groupTimer, SlotsTimerID);
            // Slots are numbered from 1 up to TruhlaSO.NumOfSlots inclusive, so with four slots
            // SlotIndex runs 1 to 4 and UniqueID from "slot1" to "slot4".
            for (int i = 1; i <= TruhlaSO.NumOfSlots; i++)
            {
                GameObject slotGo = Ui.Obj("Slot" + i, slots, typeof(RectTransform));
                var slot = slotGo.AddComponent<LinkedChestTimer>();
                slot.SlotIndex = i;
                slot.UniqueID = "slot" + i;
                // Each slot holds the same groupTimer reference rather than a timer of its own.
                slot.GroupTimer = groupTimer;
                slot.EmptyChestGO = Ui.Obj("Empty", slotGo, typeof(RectTransform));
                slot.ChestGO = Ui.Obj("Chest", slotGo, typeof(RectTransform));
                slot.ChestImage = Ui.Image(slot.ChestGO, "Image");
                slot.TimerText = Ui.Text(slotGo, "Time");
                slot.OpenButton = Ui.Button(slotGo, "Open", "Open");
                slot.SkipButton = Ui.Button(slotGo, "Skip", "Speed up");
                slot.ClaimButton = Ui.Button(slotGo, "Claim", "Claim");
                // The new-chest animation object starts inactive, and nothing here turns it on.
                GameObject animGo = Ui.Inactive("NewChest", slotGo, typeof(RectTransform));
                var anim = animGo.AddComponent<ChestSlotAnimation>();
                anim.ChestIcon = Ui.Image(animGo, "Icon");
                slot.ChestSlotAnimation = anim;
            }
        }

        /// <summary>The free chest: two staggered timers, a chest ready on each.</summary>
        private static void BuildFreeChest(GameObject root)
        {
            // Created inactive and switched on at the end of this method, once ChestID,
            // SecondaryID, both timers and all widgets are set.
            GameObject freeGo = Ui.Inactive("FreeChest", root, typeof(RectTransform));
            var free = freeGo.AddComponent<FreeChestTimer>();
            free.ChestID = ChestID.Wooden;
            free.SecondaryID = ChestSecondaryID.Free;
            // Both timers are children of the free chest object; no timer ID is written to them
            // here.
            free.Timer1 = Ui.Obj("Timer1", freeGo).AddComponent<TimerController>();
            free.Timer2 = Ui.Obj("Timer2", freeGo).AddComponent<TimerController>();
            free.OpenButton = Ui.Button(freeGo, "Open", "Open");
            free.TimerText = Ui.Text(freeGo, "Time");
            free.Chest1Image = Ui.Image(freeGo, "Chest1");
            free.Chest2Image = Ui.Image(freeGo, "Chest2");
            freeGo.SetActive(true);
        }

        /// <summary>The star chest: opens at StarsToUnlock campaign stars, then cools down.</summary>
        private static void BuildStarChest(GameObject root)
        {
            // Kept inactive while SetTimerID and the chest fields are written, then activated at
            // the end.
            GameObject starGo = Ui.Inactive("StarChest", root, typeof(RectTransform));
            var star = starGo.AddComponent<ChestStarTimer>();
            CoreBoot.SetTimerID(star, StarChestTimerID);
            star.ChestID = ChestID.Gold;
            star.ChestSecondaryID = ChestSecondaryID.Free;
            star.OpenButton = Ui.Button(starGo, "Open", "Open");
            star.TimeText = Ui.Text(starGo, "Time");
            star.MatchesWonText = Ui.Text(starGo, "Stars");
            starGo.SetActive(true);
        }

        /// <summary>The chest shop: what each briefcase sells and its price come from Resources/Chests/RewardsShop.json.</summary>
        private static void BuildShop(GameObject root)
        {
            GameObject shop = Ui.Obj("Shop", root, typeof(RectTransform));
            var offers = new ShopChests();
            // Reads the file synchronously; if it is missing, File.ReadAllText throws and
            // BuildRewards stops before the root is activated.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Resources.ResourcesRoot, ShopResource + ".json")), offers);
            foreach (ShopChest offer in offers.Chests)
            {
                // Each offer gets its own inactive object named after its ChestID, e.g.
                // ChestID.Gold gives "Gold"; the same enum text is used for the title below.
                GameObject itemGo = Ui.Inactive(offer.ChestID.ToString(), shop, typeof(RectTransform));
                var item = itemGo.AddComponent<BriefcasesController>();
                item.ChestID = offer.ChestID;
                item.ChestSecondaryID = offer.ChestSecondaryID;
                item.PurchasePrice = offer.PurchasePrice;
                item.TitleText = Ui.Text(itemGo, "Title", offer.ChestID.ToString());
                item.ChestImage = Ui.Image(itemGo, "Chest");
                item.BackgroundImage = Ui.Image(itemGo, "Background");
                item.OpenBtn = Ui.Button(itemGo, "Buy");
                // The price sits inside the Buy button, so it moves with the button.
                item.PriceDisplay = Price(item.OpenBtn.gameObject, "Price");
                // Switched on only after all of its fields, including the price, are set.
                itemGo.SetActive(true);
            }
        }

        #endregion

        #region Windows

        /// <summary>
        /// Builds the window inactive, wires it, reactivates it and returns the root as the
        /// ClaimBriefcaseWindow prefab.
        /// </summary>
        [WindowPrefab(WindowID.ClaimBriefcaseWindow)]
        public static GameObject BuildClaimBriefcase()
        {
            var window = Ui.Window<ClaimChestController>("ClaimBriefcaseWindow");
            GameObject root = window.gameObject;
            root.SetActive(false);
            window.TapToOpenText = Ui.Text(root, "TapToOpen", "Tap to open");
            window.CloseButton = Ui.Button(root, "Close", "Close");

            var display = Ui.Add<ChestRewardsDisplay>("Rewards", root);
            display.ChestButton = Ui.Button(display.gameObject, "Chest");
            display.ChestClosedImage = Ui.Image(display.ChestButton.gameObject, "Closed");
            display.ChestOpenedImage = Ui.Image(display.ChestButton.gameObject, "Opened");
            // The cast holds because the "Items" object is created with a RectTransform; the video
            // reward is later placed inside this container.
            display.RewardContainerTransform = (RectTransform)Ui.Obj("Items", display.gameObject, typeof(RectTransform)).transform;
            display.CounterGameObject = Ui.Obj("Counter", display.gameObject, typeof(RectTransform));
            display.CounterText = Ui.Text(display.CounterGameObject, "Text");

            // The reward tiles the display copies: a currency amount and a card with its count.
            display.CurrencyRewardDisplayPrefab = Price(null, "CurrencyReward").gameObject;
            // Created with a null parent, so the card tile template stays outside the window
            // hierarchy.
            var cardTile = Ui.Obj("CardReward", (Transform)null, typeof(RectTransform)).AddComponent<RewardedCardController>();
            cardTile.NumOfRewardedCardsText = Ui.Text(cardTile.gameObject, "Count");
            display.CardRewardDisplayPrefab = cardTile.gameObject;

            // The video offered after the last reward: a little more of the chest's main currency.
            GameObject videoGo = Ui.Inactive("VideoReward", display.RewardContainerTransform.gameObject, typeof(RectTransform));
            // The video reward object is created inactive inside the Items container, and nothing
            // here activates it.
            var video = videoGo.AddComponent<OpenChestVideoReward>();
            video.VideoButton = Ui.Button(videoGo, "Watch", "Watch a video");
            video.CurrencyDisplay = Price(videoGo, "Amount");
            // One MultiReward per chest tier, loaded from "Chests/VideoWooden",
            // "Chests/VideoSilver", "Chests/VideoGold" and "Chests/VideoDiamond".
            video.WoodenMultirewardID = Resources.Load<MultiReward>(ChestsPath + "VideoWooden");
            video.SilverMultirewardID = Resources.Load<MultiReward>(ChestsPath + "VideoSilver");
            video.GoldMultirewardID = Resources.Load<MultiReward>(ChestsPath + "VideoGold");
            video.DiamondMultirewardID = Resources.Load<MultiReward>(ChestsPath + "VideoDiamond");
            display.OpenChestVideoReward = video;
            // Window and display hold the same OpenChestVideoReward instance.
            window.VideoRewardButton = video;
            window.ChestRewardsDisplay = display;

            root.SetActive(true);
            return root;
        }

        /// <summary>
        /// Builds the speed-up window the same way, inactive then active, and returns its root as
        /// the BriefcaseSpeedup prefab.
        /// </summary>
        [WindowPrefab(WindowID.BriefcaseSpeedup)]
        public static GameObject BuildBriefcaseSpeedup()
        {
            var window = Ui.Window<BriefcaseSpeedupWindowController>("BriefcaseSpeedup");
            GameObject root = window.gameObject;
            root.SetActive(false);
            window.TimerText = Ui.Text(root, "Time");
            window.TimerController = Ui.Obj("Timer", root).AddComponent<TimerController>();
            window.ChestIconDisplay = Ui.Image(root, "Chest");
            window.BuyButton = Ui.Button(root, "Buy");
            // The skip price is nested in the Buy button, and the skip text in the Video button.
            window.SkipPrice = Price(window.BuyButton.gameObject, "Price");
            window.VideoButton = Ui.Button(root, "Video", "Watch a video");
            window.SkipText = Ui.Text(window.VideoButton.gameObject, "Skip");
            window.CloseButton = Ui.Button(root, "Close", "Close");
            root.SetActive(true);
            return root;
        }

        #endregion
    }
}
