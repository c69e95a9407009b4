/*
 * Builds in code the objects that the Album area expects from its scenes and prefabs, setting each
 * component's fields directly. The [Boot] method adds a root top UI layer holding the navigation
 * bar and currency overlay, then wires both into WindowExtensions. The [Scene] method builds the
 * Album screen, and the [WindowPrefab] method builds the upgrade window. These share small
 * builders for cards, slots, progress bars, stats and difference labels, and each builder switches
 * off the parts that start hidden. AddNavigation reads Game.WindowMgr and Game.WindowExt, so both
 * must already be set when the Main scene's [Boot] methods run.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Graphic.LeveledCards.Player;
using Assets.Scripts.Graphic.Navigation;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Screens.AlbumScreen;
using Assets.Scripts.Windows;
using Assets.Scripts.Windows.Extensions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using NavigationButtons = Assets.Scripts.Graphic.Navigation.NavigationBarController.NavigationButtons;

namespace Host
{
    /// <summary>
    /// The navigation bar and the currency overlay (WindowExtensions' navigation and overlay, in the
    /// top UI layer), the Album screen (team slots, team stats, one stack holding a card per card
    /// definition, the new-card arrow) and the UpgradeWindow prefab.
    /// </summary>
    public static class AlbumScenes
    {
        /// <summary>
        /// HostSetup gathers screen roots from the scene named by the current screen's ID, so this
        /// screen's objects are reachable only when that ID equals this name.
        /// </summary>
        public const string AlbumScene = "Album";

        #region Navigation and currency overlay

        /// <summary>
        /// The top layer is a root of the main scene, so the overlay comes alive with the wallet it
        /// reads; the WindowManager's own layer from its Start lies in the boot scene, which unloads.
        /// </summary>
        [Boot]
        public static void AddNavigation(GameObject bootRoot)
        {
            // A null parent makes TopUI a root object of the scene being built. Storing it on the
            // WindowManager lets HostSetup count it among the reachable roots when no window is
            // open.
            var topUI = (RectTransform)Ui.Obj("TopUI", (Transform)null, typeof(RectTransform)).transform;
            Game.WindowMgr.TopUI = topUI;

            NavigationBarController bar = BuildNavigationBar(topUI.gameObject);
            CurrencyOverlay overlay = BuildCurrencyOverlay(topUI.gameObject);
            // Ui.SetField writes these WindowExtensions fields by name: the navigation bar as its
            // GameObject, the overlay as its component.
            Ui.SetField(Game.WindowExt, "_navigation", bar.gameObject);
            Ui.SetField(Game.WindowExt, "_currencyOverlay", overlay);
        }

        /// <summary>
        /// A button per NavigationButtons: the screen buttons light their Selection on their screen,
        /// the shop button opens the shop itself, the special offer button waits for its offer.
        /// Hidden until a screen that shows navigation comes up.
        /// </summary>
        private static NavigationBarController BuildNavigationBar(GameObject parent)
        {
            GameObject go = Ui.Obj("Navigation", parent, typeof(RectTransform));
            // The object is switched off before its controller is added, so Unity delays the
            // controller's Awake until something activates the bar.
            go.SetActive(false);
            var bar = go.AddComponent<NavigationBarController>();
            // Each enum value gets a button named and labelled after itself, in declaration order,
            // so "tap Shop" finds the shop button through the name the enum gives it.
            foreach (NavigationButtons id in System.Enum.GetValues(typeof(NavigationButtons)))
            {
                Button button = Ui.Button(go, id.ToString(), id.ToString());
                var entry = new NavigationBarController.NavigationButton { ID = id, Button = button };
                if (id == NavigationButtons.Shop)
                {
                    button.gameObject.AddComponent<OpenWindowButton>().WindowID = WindowID.ShopWindow;
                }
                else if (id == NavigationButtons.SpecialOffer)
                {
                    button.gameObject.SetActive(false);
                }
                else
                {
                    // Only the screen buttons get a Selection with a "Selected" child to switch
                    // on; the Shop and SpecialOffer entries leave Selection unset.
                    var selection = button.gameObject.AddComponent<ToggleGameObject>();
                    selection.OnObject = Ui.Obj("Selected", button.gameObject, typeof(RectTransform));
                    entry.Selection = selection;
                }
                bar.Buttons.Add(entry);
            }
            return bar;
        }

        private static CurrencyOverlay BuildCurrencyOverlay(GameObject parent)
        {
            var overlay = Ui.Add<CurrencyOverlay>("CurrencyOverlay", parent);
            overlay.ItemParentTransform = Ui.Obj("Items", overlay.gameObject, typeof(RectTransform)).transform;
            // Both builders are registered under their paths before Load reads them back from
            // those same paths, and each boot registers them again.
            Resources.RegisterPrefab(OverlayItemPath, BuildOverlayItem);
            Resources.RegisterPrefab(FlyInPath, BuildFlyIn);
            overlay.CurrecnyItemPrefab = Resources.Load<GameObject>(OverlayItemPath);
            overlay.CurrencyFlyInPrefab = Resources.Load<GameObject>(FlyInPath);
            return overlay;
        }

        private const string OverlayItemPath = "Host/CurrencyOverlayItem";
        private const string FlyInPath = "Host/CurrencyFlyIn";

        /// <summary>One currency of the overlay: its amount and icon; a tap opens the shop on its tab.</summary>
        private static GameObject BuildOverlayItem()
        {
            // With no parent, the item is built as a loose root that serves as the prefab the
            // overlay copies.
            GameObject go = Ui.Obj("Currency", (Transform)null, typeof(RectTransform));
            var item = go.AddComponent<CurrencyOverlayItem>();
            item.Button = go.AddComponent<Button>();
            item.CurrencyController = go.AddComponent<CurrencyController>();
            // The amount text and the icon are children, so a currency's parts have the paths
            // "Currency/Amount" and "Currency/Icon".
            item.CurrencyController.TextField = Ui.Text(go, "Amount");
            item.CurrencyController.CurrencyImage = Ui.Image(go, "Icon");
            return go;
        }

        /// <summary>A gained amount flying to its overlay item.</summary>
        private static GameObject BuildFlyIn()
        {
            GameObject go = Ui.Obj("CurrencyFlyIn", (Transform)null, typeof(RectTransform));
            go.AddComponent<CurrencyFlyInAnimator>();
            return go;
        }

        #endregion Navigation and currency overlay

        #region Album

        [Scene(AlbumScene)]
        public static void BuildAlbum()
        {
            GameObject root = Ui.Obj("AlbumScreen", (Transform)null, typeof(RectTransform));
            var screen = root.AddComponent<AlbumScreenController>();
            screen.ShowNavigation = true;
            // The Album overlay shows coins and diamonds, while the upgrade window below shows
            // coins only.
            screen.OverlayCurrencies = new[] { CurrencyID.Coins, CurrencyID.Diamonds };

            screen.TeamController = BuildTeam(root);

            var scroll = Ui.Add<ScrollRect>("Scroll", root);
            GameObject content = Ui.Obj("Content", scroll.gameObject, typeof(RectTransform));
            // The content must be set here, because the arrow below copies scroll.content into its
            // ContentPanel.
            scroll.content = (RectTransform)content.transform;
            var stack = Ui.Add<AlbumCardsStack>("Stack", content);
            stack.CardStats = Ui.Text(stack.gameObject, "Owned");
            // Cards follow the order of the presets' definitions and are named after their CardID,
            // so a tap path such as "Stack/" plus that ID reaches one card. Only these stack cards
            // get a LinkedCardID; the cards in the slots do not.
            foreach (CardDefinition definition in Singleton<LeveledCardPresets>.Instance.CardDefinitions)
            {
                CardController card = BuildCard(stack.gameObject, definition.CardID.ToString());
                card.LinkedCardID = definition.CardID;
                stack.AttachedCards.Add(card);
            }
            screen.CardStacks = new List<AlbumCardsStack> { stack };

            // The arrow object is created with a Button beside its RectTransform, before the
            // scroller component is added.
            GameObject arrowObject = Ui.Obj("NewCardArrow", root, typeof(RectTransform), typeof(Button));
            var arrow = arrowObject.AddComponent<AlbumSelectedCardScroller>();
            arrow.Scroller = scroll;
            arrow.ContentPanel = scroll.content;
            screen.NewCardHintArrow = arrow;
            // The two album tutorials are looked up by these keys; the upgrade window uses
            // "Upgrade/T4".
            screen.Tutorial1 = TutorialsBoot.Task("Album/T3");
            screen.Tutorial2 = TutorialsBoot.Task("Album/T4");
        }

        private static AlbumTeamController BuildTeam(GameObject root)
        {
            var team = Ui.Add<AlbumTeamController>("Team", root);
            var stats = Ui.Add<TeamStats>("TeamStats", team.gameObject);
            stats.AttackValue = Ui.Text(stats.gameObject, "Attack");
            // Each stat text gets its own "Addition" child, hidden at first, so the labels can be
            // told apart by path, such as "Attack/Addition" against "Defense/Addition".
            stats.AttackAddition = Addition(stats.AttackValue.gameObject);
            stats.MidfieldValue = Ui.Text(stats.gameObject, "Midfield");
            stats.MidfieldAddition = Addition(stats.MidfieldValue.gameObject);
            stats.DefenseValue = Ui.Text(stats.gameObject, "Defense");
            stats.DefenseAddition = Addition(stats.DefenseValue.gameObject);
            stats.GoalKeepValue = Ui.Text(stats.gameObject, "GoalKeep");
            stats.GoalkeepAddition = Addition(stats.GoalKeepValue.gameObject);
            stats.OverallPowerValue = Ui.Text(stats.gameObject, "Overall");
            stats.OverallAddition = Addition(stats.OverallPowerValue.gameObject);
            team.TeamStats = stats;

            // Each of the four slots carries the player class it accepts, so a card can only go to
            // the slot whose Position matches its class.
            team.AttackerSlot = BuildSlot(team.gameObject, "Attacker", PlayerClassTag.Attack);
            team.MidfielderSlot = BuildSlot(team.gameObject, "Midfielder", PlayerClassTag.Midfielder);
            team.DefenderSlot = BuildSlot(team.gameObject, "Defender", PlayerClassTag.Defense);
            team.GoalKeeperSlot = BuildSlot(team.gameObject, "GoalKeeper", PlayerClassTag.GoalKeeper);
            return team;
        }

        /// <summary>
        /// The slot's button and selector take an empty slot's tap while a card of its class is
        /// being placed; the card itself is hidden while the slot is empty.
        /// </summary>
        private static AlbumTeamSlot BuildSlot(GameObject team, string name, PlayerClassTag position)
        {
            var slot = Ui.Add<AlbumTeamSlot>(name, team);
            slot.Position = position;
            slot.SlotButton = Ui.Button(slot.gameObject, "Slot");
            // Each slot button starts non-interactable and its selector hidden, so an empty slot
            // ignores taps until a card is being placed.
            slot.SlotButton.interactable = false;
            slot.Selector = Ui.Image(slot.gameObject, "Selector");
            slot.Selector.gameObject.SetActive(false);
            slot.QualityAddition = Addition(slot.gameObject);
            // Every slot's card is named "Card". Because Find returns the first active match, a
            // bare "Card" hits the Attacker slot's card, while "Defender/Card" picks the
            // defender's.
            slot.AttachedCard = BuildCard(slot.gameObject, "Card");
            return slot;
        }

        /// <summary>
        /// A card tile: tapping it selects it (its Button, through the CardView), then shows the
        /// Info, Upgrade, Use and Remove buttons that apply.
        /// </summary>
        private static CardController BuildCard(GameObject parent, string name)
        {
            var card = Ui.Add<CardController>(name, parent);
            GameObject go = card.gameObject;
            var view = go.AddComponent<CardView>();
            // The Button sits on the card root itself, so tapping the card's own path selects it.
            view.Button = go.AddComponent<Button>();
            view.RootTransform = (RectTransform)go.transform;
            view.AvatarController = Ui.Add<PlayerAvatarController>("Avatar", go);
            view.CardBackground = Ui.Image(go, "Background");
            view.ClassImage = Ui.Image(go, "Class");
            view.QualityText = Ui.Text(go, "Quality");
            view.LevelTextGO = Ui.Obj("Level", go, typeof(RectTransform));
            view.LevelNumText = Ui.Text(view.LevelTextGO, "Number");
            view.ProgressBar = ProgressBar(go, "Progress");
            view.ProgressBarLegendary = ProgressBar(go, "LegendaryProgress");
            view.InTeamImage = Ui.Image(go, "InTeam");
            view.NotFoundGO = Ui.Obj("NotFound", go, typeof(RectTransform));
            view.LockGO = Ui.Obj("Locked", go, typeof(RectTransform));
            view.OpenFromCmp = Ui.Text(view.LockGO, "FromCampaign");
            view.LockGOLegendary = Ui.Obj("LegendaryLocked", go, typeof(RectTransform));
            view.Selector = Ui.Obj("Selector", go, typeof(RectTransform));
            view.ButtonsRoot = Ui.Obj("Buttons", go, typeof(RectTransform));
            // The four action buttons are labelled with their own names and sit under "Buttons",
            // giving paths such as "Buttons/Upgrade".
            view.InfoButton = Ui.Button(view.ButtonsRoot, "Info", "Info");
            view.UpgradeButton = Ui.Button(view.ButtonsRoot, "Upgrade", "Upgrade");
            view.UseButton = Ui.Button(view.ButtonsRoot, "Use", "Use");
            view.RemoveButton = Ui.Button(view.ButtonsRoot, "Remove", "Remove");
            // These parts start inactive, while the avatar, background, class, quality and level
            // stay shown. Find and Show skip inactive objects, so "Buttons/Info" cannot be tapped
            // until the card is selected and its ButtonsRoot switched on.
            foreach (GameObject hidden in new[] { view.ProgressBar.gameObject, view.ProgressBarLegendary.gameObject, view.InTeamImage.gameObject, view.NotFoundGO, view.LockGO, view.LockGOLegendary, view.Selector, view.ButtonsRoot })
            {
                hidden.SetActive(false);
            }
            card.View = view;
            return card;
        }

        /// <summary>Cards owned against the cards the next level needs, or MAX.</summary>
        private static CardProgressBar ProgressBar(GameObject parent, string name)
        {
            var bar = Ui.Add<CardProgressBar>(name, parent);
            bar.CardsCount = Ui.Text(bar.gameObject, "Cards");
            // The "MAX" label starts hidden, so only the cards count shows until the last level.
            bar.MaxText = Ui.Text(bar.gameObject, "Max", "MAX");
            bar.MaxText.gameObject.SetActive(false);
            return bar;
        }

        /// <summary>A difference label, hidden until it has a difference to show.</summary>
        private static QualityAdditionController Addition(GameObject parent)
        {
            var addition = Ui.Add<QualityAdditionController>("Addition", parent);
            addition.gameObject.SetActive(false);
            return addition;
        }

        #endregion Album

        #region Upgrade window

        [WindowPrefab(WindowID.UpgradeWindow)]
        public static GameObject BuildUpgradeWindow()
        {
            // Ui.Window gives the root named "UpgradeWindow" its controller. The attribute keeps
            // the default LoadAndStore, so the WindowManager keeps this window between openings.
            var window = Ui.Window<UpgradeCardController>("UpgradeWindow");
            GameObject root = window.gameObject;
            window.OverlayCurrencies = new[] { CurrencyID.Coins };

            var detail = Ui.Add<CardDetailController>("CardDetail", root);
            // Each text also gets a Localize component, which the detail controller holds in place
            // of the Text.
            detail.NameLocalize = Ui.Text(detail.gameObject, "Name").gameObject.AddComponent<Localize>();
            detail.ClassLocalize = Ui.Text(detail.gameObject, "Class").gameObject.AddComponent<Localize>();
            detail.RarityLocalize = Ui.Text(detail.gameObject, "Rarity").gameObject.AddComponent<Localize>();
            detail.LevelGO = Ui.Obj("Level", detail.gameObject, typeof(RectTransform));
            detail.LevelText = Ui.Text(detail.LevelGO, "Number");
            detail.ProgressBar = ProgressBar(detail.gameObject, "Progress");
            detail.ProgressBarLegendary = ProgressBar(detail.gameObject, "LegendaryProgress");
            // Unlike the regular bar, which starts shown here, the legendary bar starts hidden,
            // whereas in a card tile both bars start hidden.
            detail.ProgressBarLegendary.gameObject.SetActive(false);
            detail.StrengtStat = Stat(detail.gameObject, "Attack");
            detail.SpeedStat = Stat(detail.gameObject, "Speed");
            detail.GoalkeepStat = Stat(detail.gameObject, "Goalkeeping");
            detail.DefendStat = Stat(detail.gameObject, "Defense");
            detail.MaxShieldsStat = Stat(detail.gameObject, "Shields");
            detail.AvatarController = Ui.Add<PlayerAvatarController>("Avatar", detail.gameObject);
            detail.UpgradeEndAnimation = Ui.Image(detail.gameObject, "UpgradeAnimation");
            // The end-of-upgrade image gets an Animator and starts switched off.
            detail.UpgradeEndAnimation.gameObject.AddComponent<Animator>();
            detail.UpgradeEndAnimation.gameObject.SetActive(false);
            window.CardDetail = detail;

            window.Upgradebutton = Ui.Button(root, "Upgrade", "Upgrade");
            // The price display sits on the upgrade button itself, with its text as the child
            // "Upgrade/Price".
            window.UpdatePrice = window.Upgradebutton.gameObject.AddComponent<CurrencyDisplay>();
            window.UpdatePrice.TextField = Ui.Text(window.Upgradebutton.gameObject, "Price");
            window.LockImage = Ui.Image(root, "Locked");
            window.LockImage.gameObject.SetActive(false);
            window.DisablingImage = Ui.Image(root, "Disabled");
            window.DisablingImage.gameObject.SetActive(false);

            window.CloseButton = Ui.Button(root, "Close", "Close");
            // The close button carries ClickClosesWindow, so a tap on "Close" closes this window.
            window.CloseButton.gameObject.AddComponent<ClickClosesWindow>();
            window.Tutorial1 = TutorialsBoot.Task("Upgrade/T4");
            // The root is returned so HostSetup can register it as the prefab for
            // "Windows/UpgradeWindow".
            return root;
        }

        private static CardDetailStat Stat(GameObject parent, string name)
        {
            var stat = Ui.Add<CardDetailStat>(name, parent);
            stat.Value = Ui.Text(stat.gameObject, "Value");
            // Each stat has a value, a hidden difference label and a hidden highlight, so
            // "Speed/Value" and "Speed/Highlight" are separate paths.
            stat.QualityAddition = Addition(stat.gameObject);
            stat.StatHighlighter = Ui.Image(stat.gameObject, "Highlight");
            stat.StatHighlighter.gameObject.SetActive(false);
            return stat;
        }

        #endregion Upgrade window
    }
}
