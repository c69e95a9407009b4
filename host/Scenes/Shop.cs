// The shop and the offers: the shop window with its tabs and sections (free chests, the running
// special offer, diamond packs, coin multipliers, exchanges, free coins), the special offer, single
// offer, free-offer / single-reward, piggy bank and mystery box windows, and the offer and piggy
// bank managers of the boot objects. Prices, packs and rewards come from src/Resources/Shop and
// src/Resources/Offers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Offers;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Graphic.Offers;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Timers;
using Assets.Scripts.Utils.I2Utils;
using Assets.Scripts.Windows;
using Assets.Scripts.Windows.Tutorial;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Host.Scenes
{
    public static class Shop
    {
        /// <summary>
        /// ShopPath and OffersPath are folder prefixes under the resources root, used both for JSON
        /// data and for assets.
        /// </summary>
        public const string ShopPath = "Shop/";
        public const string OffersPath = "Offers/";
        /// <summary>
        /// This path is registered for a button built in code at boot, then loaded back through it.
        /// </summary>
        public const string PiggyBankButtonPath = "Host/PiggyBankButton";
        public const string SpecialOfferTimerID = "specialOfferTimer";
        public const string FreeChestPath = "Chests/WoodenFree";

        /// <summary>
        /// These are the overlay currencies of the shop window and of every offer window built in
        /// this class.
        /// </summary>
        private static readonly CurrencyID[] ShopCurrencies = { CurrencyID.Coins, CurrencyID.Diamonds, CurrencyID.Shields };

        #region Data

        /// <summary>
        /// This is one store product from Shop.json. Diamond packs use Reward; coin multipliers use
        /// MultiplyBy.
        /// </summary>
        [Serializable]
        public class ProductData
        {
            public string ProductID;
            public CurrencyAmount Reward;
            public int MultiplyBy;
        }

        /// <summary>
        /// The player pays ExchangePrice to receive BoughtCurrency.
        /// </summary>
        [Serializable]
        public class ExchangeData
        {
            public CurrencyAmount ExchangePrice;
            public CurrencyAmount BoughtCurrency;
        }

        [Serializable]
        public class FreeCoinsData
        {
            public CurrencyAmount Reward;
            public int HoursDuration;
        }

        [Serializable]
        public class FreeChestData
        {
            public ChestID ChestID;
            public ChestSecondaryID SecondaryID;
        }

        /// <summary>
        /// These are the contents of Shop/Shop.json, read by BuildShop on each build.
        /// </summary>
        [Serializable]
        public class ShopData
        {
            public FreeChestData FreeChest;
            public List<ProductData> DiamondPacks;
            public List<ProductData> CoinMultipliers;
            public List<ExchangeData> CoinExchanges;
            public List<ExchangeData> ShieldExchanges;
            public FreeCoinsData FreeCoins;
        }

        private static string ReadData(string path)
        {
            // The path has ".json" appended, e.g. "Shop/Shop" reads Shop/Shop.json under
            // ResourcesRoot; a missing file throws from File.ReadAllText.
            return File.ReadAllText(Path.Combine(Resources.ResourcesRoot, path + ".json"));
        }

        /// <summary>Fills a component's data fields from src/Resources/PATH.json.</summary>
        private static T Configure<T>(T component, string path) where T : Component
        {
            // Only fields named in the JSON are replaced. Returning the same component lets
            // callers configure it and then set object references that the JSON cannot overwrite.
            JsonUtility.FromJsonOverwrite(ReadData(path), component);
            return component;
        }

        #endregion

        #region Boot objects

        /// <summary>
        /// The offer manager with its special offer timer and packs, and the piggy bank manager.
        /// Both subscribe in OnEnable to what their fields name, so each is filled while inactive.
        /// </summary>
        [Boot]
        public static void AddToBoot(GameObject bootRoot)
        {
            GameObject offers = Ui.Inactive("OfferManager", bootRoot);
            // The manager is added while its object is inactive, so it gets no OnEnable until
            // SetActive(true) below, after its timer, timer ID and packs are set.
            var manager = offers.AddComponent<OfferManager>();
            manager.SpecialOfferTimer = offers.AddComponent<SpecialOfferTimer>();
            CoreBoot.SetTimerID(manager.SpecialOfferTimer, SpecialOfferTimerID);
            // StarterPack comes first with no level conditions; SpecialOffer gets the
            // EveryFiveMatches condition.
            manager.SpecialOffers = new List<RewardPack>
            {
                Pack("StarterPack"),
                Pack("SpecialOffer", Resources.Load<OC_IsOnLevelMultiply>(OffersPath + "EveryFiveMatches")),
            };
            offers.SetActive(true);

            GameObject piggy = Ui.Inactive("PiggyBankManager", bootRoot);
            var piggyManager = Configure(piggy.AddComponent<PiggyBankManager>(), ShopPath + "PiggyBank");
            // The builder is registered before the Load on the next line, which asks for the same
            // path.
            Resources.RegisterPrefab(PiggyBankButtonPath, BuildPiggyBankButton);
            piggyManager.PiggyBankButtonPrefab = Resources.Load<GameObject>(PiggyBankButtonPath);
            piggy.SetActive(true);

            // The shop's free chest is looked up in the wallet's chests: the one the shop names,
            // unless another area has filled the list.
            SoccerCurrency wallet = bootRoot.GetComponentInChildren<SoccerCurrency>(true);
            // The chest list is filled only when it is null; an existing array, even an empty one,
            // is kept.
            if (wallet.Chests == null)
            {
                wallet.Chests = new[] { Resources.Load<Chest>(FreeChestPath) };
            }
        }

        /// <summary>A pack's data, with its conditions (assets that the data file cannot name).</summary>
        private static RewardPack Pack(string name, params OfferCondition[] levelConditions)
        {
            // The loaded asset itself is changed. LevelConditions is the params array, which is
            // empty when none are passed. OtherConditions is always set to an empty array rather
            // than null.
            var pack = Resources.Load<RewardPack>(OffersPath + name);
            pack.LevelConditions = levelConditions;
            pack.OtherConditions = new OfferCondition[0];
            return pack;
        }

        private static GameObject BuildPiggyBankButton()
        {
            var button = Ui.Button(null, "PiggyBankButton").gameObject.AddComponent<PiggyBankButton>();
            // PigButton is the Button component on the same object that Ui.Button created.
            button.PigButton = button.GetComponent<Button>();
            // IndicatorFull is a bare RectTransform object under the button.
            button.IndicatorFull = Ui.Obj("Full", button.gameObject, typeof(RectTransform));
            button.BalanceDisplay = Amount(button.gameObject, "Balance");
            return button.gameObject;
        }

        #endregion

        #region Shop window

        [WindowPrefab(WindowID.ShopWindow)]
        public static GameObject BuildShop()
        {
            // The data file is read every time the shop prefab is built.
            var data = JsonUtility.FromJson<ShopData>(ReadData(ShopPath + "Shop"));

            var shop = Ui.Window<NewShopWindowController>("ShopWindow");
            GameObject window = shop.gameObject;
            shop.OverlayCurrencies = ShopCurrencies;
            shop.DefaultTab = NewShopWindowController.Tab.Chests;
            // A section is 400 units high: a tab is reached within a second.
            shop.ScrollSpeed = 4000;
            // The tutorial controller sits on the window object and holds the two shop tutorial
            // tasks.
            shop._shopTutorial = window.AddComponent<TutorialShopWindowController>();
            shop._shopTutorial.Tutorial12 = TutorialsBoot.Task("Shop/T12");
            shop._shopTutorial.Tutorial13 = TutorialsBoot.Task("Shop/T13");

            // The piggy bank button goes into Content/Foreground.
            GameObject content = Ui.Obj("Content", window, typeof(RectTransform));
            Ui.Obj("Foreground", content, typeof(RectTransform));
            shop.CloseButton = Ui.Button(content, "Close");

            GameObject tabs = Ui.Obj("Tabs", content, typeof(RectTransform));
            shop.ChestTabButton = Tab(tabs, "Chests");
            shop.OfferTabButton = Tab(tabs, "Offers");
            shop.DiamondTabButton = Tab(tabs, "Diamonds");
            shop.CoinTabButton = Tab(tabs, "Coins");
            shop.ShieldTabButton = Tab(tabs, "Shields");

            shop.Scroller = Ui.Add<ScrollRect>("Scroller", content);
            shop.Scroller.enabled = false;
            shop.ContentPanel = (RectTransform)Ui.Obj("List", shop.Scroller.gameObject, typeof(RectTransform)).transform;
            // The ScrollRect moves whatever its content points to, so the List object becomes both
            // ContentPanel and the scrolled content.
            shop.Scroller.content = shop.ContentPanel;
            shop.PageChangeDetector = Ui.Obj("PageDetector", shop.Scroller.gameObject, typeof(RectTransform)).transform;
            shop.ShieldPageDetector = Ui.Obj("ShieldPageDetector", shop.Scroller.gameObject, typeof(RectTransform)).transform;

            GameObject list = shop.ContentPanel.gameObject;
            // Indices follow the tab order, and Section stacks the sections downward 400 units
            // apart.
            shop.ChestsRootObject = Section(list, "ChestsSection", 0);
            shop.OffersRootObject = Section(list, "OffersSection", 1);
            shop.DiamondsRootObject = Section(list, "DiamondsSection", 2);
            shop.CoinsRootObject = Section(list, "CoinsSection", 3);
            shop.ShieldsRootObject = Section(list, "ShieldsSection", 4);

            // The shop's FreeChest button is the timer's own OpenButton, so both refer to the same
            // button.
            shop.FreeChestTimer = FreeChest(shop.ChestsRootObject.gameObject, data.FreeChest);
            shop.FreeChest = shop.FreeChestTimer.OpenButton;
            // The other free item: a box opened by watching an ad.
            var mysteryBox = Ui.Button(shop.ChestsRootObject.gameObject, "MysteryBox", "Mystery box").gameObject.AddComponent<MysteryBoxButton>();
            mysteryBox.AlertGameObject = Ui.Text(mysteryBox.gameObject, "Alert", "!").gameObject;

            shop.SpecialOfferDisplay = SpecialOfferBanner(shop.OffersRootObject.gameObject);

            // There is one diamond button per product, in file order.
            foreach (ProductData pack in data.DiamondPacks)
            {
                DiamondPack(shop.DiamondsRootObject.gameObject, pack);
            }

            GameObject coins = shop.CoinsRootObject.gameObject;
            shop.FreeOfferTimer = FreeCoins(coins, data.FreeCoins);
            // As with the free chest, FreeCoins is the timer's own claim button.
            shop.FreeCoins = shop.FreeOfferTimer.GetRewardButton;
            var multipliers = Ui.Add<CoinMultiplierEnabler>("Multipliers", coins);
            multipliers.CoinMultipliers = new List<CoinMultiplierPurchaser>();
            foreach (ProductData product in data.CoinMultipliers)
            {
                // Each multiplier becomes a child of the enabler and is added to its list in file
                // order.
                multipliers.CoinMultipliers.Add(CoinMultiplier(multipliers.gameObject, product));
            }
            for (int i = 0; i < data.CoinExchanges.Count; i++)
            {
                // Names are 1-based, so index 0 gives "Exchange1"; the shield loop restarts its
                // numbering at "Exchange1".
                Exchange(coins, "Exchange" + (i + 1), data.CoinExchanges[i]);
            }

            for (int i = 0; i < data.ShieldExchanges.Count; i++)
            {
                Exchange(shop.ShieldsRootObject.gameObject, "Exchange" + (i + 1), data.ShieldExchanges[i]);
            }

            return window;
        }

        /// <summary>A tab: its "Off" overlay shows while another tab is selected.</summary>
        private static CustomButtonEnabler Tab(GameObject parent, string name)
        {
            Button button = Ui.Button(parent, name, name);
            var tab = button.gameObject.AddComponent<CustomButtonEnabler>();
            // The "Off" image is a child of the tab button and is handed to the enabler as its
            // disabled sprite.
            tab.DisabledSprite = Ui.Image(button.gameObject, "Off");
            return tab;
        }

        private static RectTransform Section(GameObject list, string name, int index)
        {
            var section = (RectTransform)Ui.Obj(name, list, typeof(RectTransform)).transform;
            // Sections are placed at y = -400 × index; for example, index 3 (Coins) sits at (0,
            // -1200).
            section.anchoredPosition = new Vector2(0, -400 * index);
            return section;
        }

        private static FreeChestTimer FreeChest(GameObject parent, FreeChestData data)
        {
            GameObject item = Ui.Obj("FreeChest", parent, typeof(RectTransform));
            // The object stays inactive while the timer's fields are filled and is reactivated at
            // the end, so FreeChestTimer wakes with them set.
            item.SetActive(false);
            var timer = item.AddComponent<FreeChestTimer>();
            timer.OpenButton = Ui.Button(item, "Open", "Open");
            timer.TimerText = Ui.Text(item, "Time");
            // There are two timer controllers, one for each chest image below.
            timer.Timer1 = Ui.Add<TimerController>("Timer1", item);
            timer.Timer2 = Ui.Add<TimerController>("Timer2", item);
            timer.ChestID = data.ChestID;
            timer.SecondaryID = data.SecondaryID;
            timer.Chest1Image = Ui.Image(item, "Chest1");
            timer.Chest2Image = Ui.Image(item, "Chest2");
            item.SetActive(true);
            return timer;
        }

        private static ShopSpecialOfferDisplay SpecialOfferBanner(GameObject parent)
        {
            var banner = Ui.Add<ShopSpecialOfferDisplay>("SpecialOffer", parent);
            banner.Item1 = Item(banner.gameObject, "Item1");
            banner.Item2 = Item(banner.gameObject, "Item2");
            banner.PercentualDiscount = Ui.Text(banner.gameObject, "Discount");
            banner.OpenOfferButton = Ui.Button(banner.gameObject, "Open", "Open");
            return banner;
        }

        private static void DiamondPack(GameObject parent, ProductData data)
        {
            // The button is named by the product ID and has no label.
            Button button = Ui.Button(parent, data.ProductID);
            var reward = button.gameObject.AddComponent<PurchaseReward>();
            reward.Reward = data.Reward;
            // The text as the prefab holds it: SetCurrency reaches Currency.Instance, which at prefab
            // registration (before the boot objects) makes a plain Currency the wallet.
            CurrencyDisplay amount = Amount(button.gameObject, "Amount");
            amount.TextField.text = amount.GetFormatedValue(data.Reward.Value);
            // A completed purchase calls PurchaseReward.OnPurchaseComplete, the component that
            // holds the pack's reward.
            Purchase(button.gameObject, data.ProductID, reward, "OnPurchaseComplete");
        }

        private static CoinMultiplierPurchaser CoinMultiplier(GameObject parent, ProductData data)
        {
            var purchaser = Ui.Add<CoinMultiplierPurchaser>(data.ProductID, parent);
            purchaser.MultiplyBy = data.MultiplyBy;
            // The label is "x" followed by the factor, e.g. a MultiplyBy of 2 gives "x2".
            purchaser.RegularButton = Ui.Button(purchaser.gameObject, "Buy", "x" + data.MultiplyBy);
            purchaser.ButtonBought = Ui.Button(purchaser.gameObject, "Bought", "Bought");
            // The "Bought" button starts hidden; only the buy button shows at first.
            purchaser.ButtonBought.gameObject.SetActive(false);
            // The IAP button sits on the buy button, and its completion calls the purchaser's
            // CoinsMultiplyPurchaseComplete.
            Purchase(purchaser.RegularButton.gameObject, data.ProductID, purchaser, "CoinsMultiplyPurchaseComplete");
            return purchaser;
        }

        private static void Exchange(GameObject parent, string name, ExchangeData data)
        {
            Button button = Ui.Button(parent, name);
            var exchange = button.gameObject.AddComponent<ShopCurrencyExchange>();
            exchange.ExchangePrice = data.ExchangePrice;
            exchange.BoughtCurrency = data.BoughtCurrency;
            // Price shows ExchangePrice and Amount shows BoughtCurrency, each as a separate
            // CurrencyDisplay on the button.
            exchange.ExchangePriceDisplay = Amount(button.gameObject, "Price");
            exchange.BoughtCurrencyDisplay = Amount(button.gameObject, "Amount");
        }

        private static FreeOfferTimerController FreeCoins(GameObject parent, FreeCoinsData data)
        {
            GameObject item = Ui.Obj("FreeCoins", parent, typeof(RectTransform));
            // As with FreeChest, the object is inactive while the timer's data and buttons are
            // assigned.
            item.SetActive(false);
            var timer = item.AddComponent<FreeOfferTimerController>();
            timer.Reward = data.Reward;
            timer.HoursDuration = data.HoursDuration;
            timer.GetRewardButton = Ui.Button(item, "Claim", "Free");
            timer.TimerButton = Ui.Button(item, "Waiting");
            // The remaining-time text is a child of the waiting button rather than of the item.
            timer.RemainingTimeText = Ui.Text(timer.TimerButton.gameObject, "Time");
            timer.CurrencyText = Amount(item, "Amount");
            item.SetActive(true);
            return timer;
        }

        #endregion

        #region Offer windows

        [WindowPrefab(WindowID.SpecialOfferWindow)]
        public static GameObject BuildSpecialOffer()
        {
            var offer = Ui.Window<SpecialOfferWindowController>("SpecialOfferWindow");
            GameObject window = offer.gameObject;
            offer.OverlayCurrencies = ShopCurrencies;
            offer.Title = Ui.Text(window, "Title").gameObject.AddComponent<Localize>();
            offer.Item1 = Item(window, "Item1");
            offer.Item2 = Item(window, "Item2");
            offer.TimeText = Ui.Text(window, "Time");
            offer.PercentualDiscount = Ui.Text(window, "Discount");
            offer.CloseButton = Ui.Button(window, "Close");
            offer.PurchaseButton = Ui.Button(window, "Buy", "Buy");
            // No product ID is set here; both completion and failure are routed to the
            // controller's PurchaseCompleted and PurchaseFailed methods.
            offer.PurchaseIAPButton = Purchase(offer.PurchaseButton.gameObject, null, offer, "PurchaseCompleted", "PurchaseFailed");
            offer.StarterPackTerm = new I2TermSelector { Term = "Offers/StarterPack" };
            offer.SpecialOfferTerm = new I2TermSelector { Term = "Offers/SpecialOffer" };
            return window;
        }

        [WindowPrefab(WindowID.SingleOffer)]
        public static GameObject BuildSingleOffer()
        {
            // JSON from Shop/SingleOffer is applied first; the references set afterwards are not
            // affected by it.
            var offer = Configure(Ui.Window<SingleOfferWindowController>("SingleOfferWindow"), ShopPath + "SingleOffer");
            GameObject window = offer.gameObject;
            offer.OverlayCurrencies = ShopCurrencies;
            offer.OfferDisplay = Amount(window, "Offer");
            offer.BuyButton = Ui.Button(window, "Buy", "Buy");
            offer.PriceDisplay = Amount(offer.BuyButton.gameObject, "Price");
            offer.VideoButton = Ui.Button(window, "Video", "Video");
            offer.VideoButtonDisplay = Amount(offer.VideoButton.gameObject, "Amount");
            offer.CloseButton = Ui.Button(window, "Close");
            return window;
        }

        [WindowPrefab(WindowID.SingleRewardWindow)]
        public static GameObject BuildSingleReward()
        {
            // The single-reward and free-offer windows share one layout and one controller and
            // differ only in window name and ID.
            return BuildRewardWindow("SingleRewardWindow");
        }

        /// <summary>The free coins of the shop: the same controller as the single reward.</summary>
        [WindowPrefab(WindowID.FreeOfferWindow)]
        public static GameObject BuildFreeOffer()
        {
            return BuildRewardWindow("FreeOfferWindow");
        }

        private static GameObject BuildRewardWindow(string name)
        {
            var reward = Ui.Window<SingleRewardWindowController>(name);
            GameObject window = reward.gameObject;
            reward.OverlayCurrencies = ShopCurrencies;
            // The controller is given one main sprite per currency, coins and diamonds.
            reward.CoinsMainSprite = Sprite.Placeholder("Coins");
            reward.DiamondsMainSprite = Sprite.Placeholder("Diamonds");
            reward.MainImage = Ui.Image(window, "Image");
            reward.CurrencyDisplay = Amount(window, "Amount");
            reward.ClaimButton = Ui.Button(window, "Claim", "Claim");
            reward.DoubleRewardButton = Ui.Button(window, "Double", "x2");
            return window;
        }

        // A fresh copy at each opening: PrepareToOpenWindow does not undo a break.
        [WindowPrefab(WindowID.PiggyBankWindow, Preload = WindowPreloadSetting.LoadAndDestroy)]
        public static GameObject BuildPiggyBank()
        {
            var piggy = Ui.Window<PiggyBankWindowController>("PiggyBankWindow");
            GameObject window = piggy.gameObject;
            piggy.OverlayCurrencies = ShopCurrencies;
            piggy.BalanceDisplay = Amount(window, "Balance");
            piggy.ClaimAmountDisplay = Amount(window, "ClaimAmount");
            piggy.PiggyDefault = Ui.Image(window, "Pig").gameObject;
            piggy.PiggyBroken = Ui.Image(window, "BrokenPig").gameObject;
            // The broken pig starts hidden; the intact pig shows until the bank is broken.
            piggy.PiggyBroken.SetActive(false);
            piggy.RibbonFull = Ui.Text(window, "Full", "Full").gameObject;
            piggy.BreakButtonFree = Ui.Button(window, "BreakFree", "Break");
            piggy.BreakButtonPaid = Ui.Button(window, "BreakPaid", "Break");
            // The paid break buys the "piggy_bank" product, and completion calls the window's
            // OnPurchaseComplete.
            Purchase(piggy.BreakButtonPaid.gameObject, "piggy_bank", piggy, "OnPurchaseComplete");
            piggy.ClaimButton = Ui.Button(window, "Claim", "Claim");
            // The claim button starts hidden; the two break buttons show at first.
            piggy.ClaimButton.gameObject.SetActive(false);
            piggy.CloseButton = Ui.Button(window, "Close");
            piggy.Tutorial14 = TutorialsBoot.Task("PiggyBank/T14");
            return window;
        }

        [WindowPrefab(WindowID.MysteryBoxWindow)]
        public static GameObject BuildMysteryBox()
        {
            // The JSON from Shop/MysteryBox is applied before the buttons and the reward panel are
            // assigned.
            var box = Configure(Ui.Window<MysteryBoxWindowController>("MysteryBoxWindow"), ShopPath + "MysteryBox");
            GameObject window = box.gameObject;
            box.OverlayCurrencies = ShopCurrencies;
            box.WatchButton = Ui.Button(window, "Watch", "Watch");
            box.CloseButton = Ui.Button(window, "Close");
            box.RewardPanel = Ui.Obj("Reward", window, typeof(RectTransform));
            box.RewardDisplay = Amount(box.RewardPanel, "Amount");
            return window;
        }

        private static OfferItem Item(GameObject parent, string name)
        {
            // An offer item is an image plus a currency amount; it is used by both the special
            // offer banner and the special offer window.
            var item = Ui.Add<OfferItem>(name, parent);
            item.ItemImage = Ui.Image(item.gameObject, "Image");
            item.CurrencyDisplay = Amount(item.gameObject, "Amount");
            return item;
        }

        #endregion

        #region Objects

        /// <summary>
        /// An IAP button on the object whose purchase results call the target's methods, as the
        /// prefab's persistent listeners would.
        /// </summary>
        private static IAPButton Purchase(GameObject buttonObject, string productId, MonoBehaviour target,
            string onComplete, string onFailed = null)
        {
            var iap = buttonObject.AddComponent<IAPButton>();
            // productId may be null, as for the special offer window.
            iap.productId = productId;
            // PurchaseCalls keeps only method names; the actual listeners are bound when each
            // instance wakes.
            var calls = buttonObject.AddComponent<PurchaseCalls>();
            calls.Button = iap;
            calls.Target = target;
            calls.OnComplete = onComplete;
            calls.OnFailed = onFailed;
            return iap;
        }

        private static CurrencyDisplay Amount(GameObject parent, string name)
        {
            // A CurrencyDisplay has a "Value" text and an "Icon" image as children.
            var display = Ui.Add<CurrencyDisplay>(name, parent);
            display.TextField = Ui.Text(display.gameObject, "Value");
            display.CurrencyImage = Ui.Image(display.gameObject, "Icon");
            return display;
        }

        #endregion
    }

    /// <summary>
    /// The persistent listeners of a prefab's IAP button (an instance does not copy listeners
    /// added from code): the target's methods named here are added to the button's purchase
    /// events when the instance wakes.
    /// </summary>
    public class PurchaseCalls : MonoBehaviour
    {
        public IAPButton Button;
        public MonoBehaviour Target;
        public string OnComplete;
        public string OnFailed;

        private void Awake()
        {
            // GetMethod(string) searches public methods only, so the named method must be public;
            // an overloaded name throws AmbiguousMatchException.
            MethodInfo complete = Target.GetType().GetMethod(OnComplete);
            // The product is passed as the only argument, so the completion method must take
            // exactly one parameter.
            Button.onPurchaseComplete.AddListener(product => complete.Invoke(Target, new object[] { product }));
            // The failure listener is added only when a method name was given; that method
            // receives both the product and the failure reason.
            if (OnFailed != null)
            {
                MethodInfo failed = Target.GetType().GetMethod(OnFailed);
                Button.onPurchaseFailed.AddListener((product, reason) => failed.Invoke(Target, new object[] { product, reason }));
            }
        }
    }
}
