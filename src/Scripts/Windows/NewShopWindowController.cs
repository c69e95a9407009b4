/*
 * Runs a vertically scrolling shop window split into chest, offer, diamond, coin and shield
 * sections, and keeps a row of tab buttons in step with the scroll position in both directions.
 * Clicking a tab calls SelectTab with scrolling. That lights the tab, dims the others and starts a
 * coroutine that slides the content panel to the matching section. Manual scrolling instead
 * compares detector transforms with section positions and selects the matching tab without
 * scrolling. The _activeTab and _scrollingToTab fields are shared by both paths, and the flag
 * blocks tab changes and scroll detection while an animated scroll runs. PrepareToOpenWindow
 * resets this state and picks the starting tab before OnWindowOpened enables the scroller and
 * starts the tutorial.
 */
using System;
using System.Collections;
using Assets.Scripts.Core;
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Offers;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Graphic.Offers;
using Assets.Scripts.Timers;
using Assets.Scripts.Windows.Extensions;
using Assets.Scripts.Windows.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows
{
    public class NewShopWindowController : PuppetBaseWindowController
    {
        [Space(10)]
        public ScrollRect Scroller;
        public RectTransform ContentPanel;
        /// <summary>
        /// PageChangeDetector is compared with the chest, diamond, coin and offer section
        /// positions, while ShieldPageDetector is used only for the shields section; a distance
        /// under 1 world unit counts as a match.
        /// </summary>
        public Transform PageChangeDetector, ShieldPageDetector;
        [Space(5)]
        public Button CloseButton;
        public CustomButtonEnabler ChestTabButton;
        public CustomButtonEnabler OfferTabButton;
        public CustomButtonEnabler DiamondTabButton;
        public CustomButtonEnabler CoinTabButton;
        public CustomButtonEnabler ShieldTabButton;
        public RectTransform ChestsRootObject;
        public RectTransform OffersRootObject;
        public ShopSpecialOfferDisplay SpecialOfferDisplay;
        public RectTransform DiamondsRootObject;
        public RectTransform CoinsRootObject;
        public RectTransform ShieldsRootObject;
        public FreeOfferTimerController FreeOfferTimer;
        public FreeChestTimer FreeChestTimer;

        [Space(5)]
        [SerializeField] public TutorialShopWindowController _shopTutorial;
        [SerializeField] public Button FreeChest;
        [SerializeField] public Button FreeCoins;

        /// <summary>
        /// Tab selected on opening, unless PrepareToOpenWindow receives a Tab as its context.
        /// </summary>
        [Space(10)] public Tab DefaultTab;

        /// <summary>
        /// Currently highlighted tab; it is Undefined after PrepareToOpenWindow, so the first
        /// SelectTab call is never skipped as a repeat.
        /// </summary>
        private Tab _activeTab;
        /// <summary>
        /// True while ScrollTowardsTheCard moves the content; SelectTab and OnScrollerValueChange
        /// both return early while it is set, so the animation's own scroll events cannot reselect
        /// tabs.
        /// </summary>
        private bool _scrollingToTab;

        /// <summary>
        /// Distance per second of unscaled time, in the content panel's anchored-position units,
        /// used by the animated scroll.
        /// </summary>
        public float ScrollSpeed = 100;

        /// <summary>
        /// Undefined marks "no selection"; selecting it while another tab is active reaches
        /// SetTabState, which throws ArgumentOutOfRangeException.
        /// </summary>
        public enum Tab
        {
            Chests,
            Offers,
            Diamonds,
            Coins,
            Shields,
            Undefined
        }

        private void Update()
        {
        }

        /// <summary>
        /// Whether the offers section is visible is decided each time the window is enabled, and
        /// the expiry listener is only added while the offer manager's reward timer runs.
        /// </summary>
        private void OnEnable()
        {
            if (OfferManager.Instance.RewardTimerRunning)
            {
                if (OfferTabButton != null)
                    OfferTabButton.gameObject.SetActive(true);
                if (OffersRootObject != null)
                    OffersRootObject.gameObject.SetActive(true);
                if (SpecialOfferDisplay != null)
                    SpecialOfferDisplay.SetReward(OfferManager.Instance.GetActualOffer());
                // If the special offer timer expires while the window is enabled,
                // DeactivateShopPart hides the offers section and moves to chests.
                OfferManager.SpecialOfferTimerRef.OnTimerExpiredSignal.AddListener(DeactivateShopPart);
            }
            else
            {
                if (OfferTabButton != null)
                    OfferTabButton.gameObject.SetActive(false);
                if (OffersRootObject != null)
                    OffersRootObject.gameObject.SetActive(false);
            }

            // Each subscription here has a matching removal in OnDisable, so re-enabling the
            // window does not register handlers twice.
            Scroller.onValueChanged.AddListener(OnScrollerValueChange);

            if (CloseButton != null)
                CloseButton.onClick.AddListener(OnCloseClick);

            if (ChestTabButton != null)
                ChestTabButton.OnClickEvent += OnChestTabClicked;

            if (OfferTabButton != null)
                OfferTabButton.OnClickEvent += OnOfferTabClicked;

            if (DiamondTabButton != null)
                DiamondTabButton.OnClickEvent += OnDiamondTabClicked;

            if (CoinTabButton != null)
                CoinTabButton.OnClickEvent += OnCoinTabClicked;

            if (ShieldTabButton != null)
                ShieldTabButton.OnClickEvent += OnShieldTabClicked;
        }

        private void OnDisable()
        {
            Scroller.onValueChanged.RemoveListener(OnScrollerValueChange);

            if (CloseButton != null)
                CloseButton.onClick.RemoveListener(OnCloseClick);

            if (ChestTabButton != null)
                ChestTabButton.OnClickEvent -= OnChestTabClicked;

            if (OfferTabButton != null)
                OfferTabButton.OnClickEvent -= OnOfferTabClicked;

            if (DiamondTabButton != null)
                DiamondTabButton.OnClickEvent -= OnDiamondTabClicked;

            if (CoinTabButton != null)
                CoinTabButton.OnClickEvent -= OnCoinTabClicked;

            if (ShieldTabButton != null)
                ShieldTabButton.OnClickEvent -= OnShieldTabClicked;

            OfferManager.SpecialOfferTimerRef.OnTimerExpiredSignal.RemoveListener(DeactivateShopPart);
        }

        protected internal  override void OnWindowFocusChange(bool hasFocus)
        {
            // Restarts the shop tutorial when focus returns between steps 12 and 13, for example
            // after the reward window closes; at the opening, OnWindowOpened starts it.
            if (hasFocus && State == WindowDetail.WindowState.Opened)
            {
                if (GlobalData.HintsData.Tutorial12Played && !GlobalData.HintsData.Tutorial13Played)
                {
                    _shopTutorial.InitializeTutorial(this);
                }
            }
        }

        public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
        {
            // Propagation is stopped for every event this window receives, whether it handles it
            // or not.
            stopPropagation = true;

            if (eventID == SingleRewardWindowController.GameEventID)
            {
                FreeOfferTimer.ResetTimer();
            }
            else if (eventID == SelectShopStash.SelectEventID)
            {
                // param is unboxed as an int; only the value 1 changes the tab, and any other
                // value is ignored.
                var wantedShopStash = (int) param;
                if (wantedShopStash == 1) // 1=coins
                    SelectTab(Tab.Coins, true);
            }
        }

        /// <summary>
        /// Opens the chest through FreeChestTimer's tutorial path, then marks tutorial steps 11 and
        /// 12 as played and saves them; step 12 being set is what lets OnWindowFocusChange restart
        /// the tutorial later.
        /// </summary>
        public void TutorialChestBtnWindowCallback(WindowDetail wd, object context)
        {
            FreeChestTimer.TutorialOpenChest();
            GlobalData.HintsData.Tutorial11Played = true;
            GlobalData.HintsData.Tutorial12Played = true;
            GlobalData.HintsData.Save();
        }

        /// <summary>
        /// Closes the window first, then marks step 13 as played, which stops OnWindowFocusChange
        /// from restarting the tutorial on later focus.
        /// </summary>
        public void TutorialBackBtnWindowCallback(WindowDetail wd, object context)
        {
            OnCloseClick();
            GlobalData.HintsData.Tutorial13Played = true;
            GlobalData.HintsData.Save();
        }

        /// <summary>
        /// Clearing _activeTab and _scrollingToTab first guarantees SelectTab runs even if the
        /// previous opening ended mid-scroll. A context of Tab.Coins, for example, selects coins
        /// instead of DefaultTab.
        /// </summary>
        protected internal override void PrepareToOpenWindow(object context)
        {
            _activeTab = Tab.Undefined;
            _scrollingToTab = false;

            var defaultTab = DefaultTab;

            if (context is Tab)
            {
                defaultTab = (Tab) context;
            }

            SelectTab(defaultTab, true);
        }

        protected internal override void OnWindowOpened()
        {
            base.OnWindowOpened();

            // The scroller is enabled only between opening and closing; OnWindowClosed turns it
            // off again.
            Scroller.enabled = true;
            _shopTutorial.InitializeTutorial(this);
        }

        protected internal override void OnWindowClosed()
        {
            base.OnWindowClosed();

            Scroller.enabled = false;
        }

        /// <summary>
        /// Ignores a repeat of the active tab and any call made during an animated scroll.
        /// Otherwise it highlights the new tab, clears the other four and, when scroll is true and
        /// the section root is assigned, scrolls to it. Example: coins clicked while chests is
        /// active sets Coins true, sets Chests, Offers, Diamonds and Shields false, and scrolls to
        /// CoinsRootObject.
        /// </summary>
        public void SelectTab(Tab tab, bool scroll)
        {
            if (_activeTab == tab || _scrollingToTab)
                return;

            // _activeTab is set before any scroll starts, so the scroll events the animation
            // raises see this tab as already active.
            _activeTab = tab;
            SetTabState(tab, true);

            switch (tab)
            {
                case Tab.Chests:
                {
                    if (scroll && ChestsRootObject != null)
                        ScrollToObject(ChestsRootObject);

                    SetTabState(Tab.Diamonds, false);
                    SetTabState(Tab.Offers, false);
                    SetTabState(Tab.Coins, false);
                    SetTabState(Tab.Shields, false);
                }
                    break;
                case Tab.Offers:
                {
                    if (scroll && OffersRootObject != null)
                        ScrollToObject(OffersRootObject);

                    SetTabState(Tab.Chests, false);
                    SetTabState(Tab.Diamonds, false);
                    SetTabState(Tab.Coins, false);
                    SetTabState(Tab.Shields, false);
                }
                    break;
                case Tab.Diamonds:
                {
                    if (scroll && DiamondsRootObject != null)
                        ScrollToObject(DiamondsRootObject);

                    SetTabState(Tab.Chests, false);
                    SetTabState(Tab.Offers, false);
                    SetTabState(Tab.Coins, false);
                    SetTabState(Tab.Shields, false);
                }
                    break;
                case Tab.Coins:
                {
                    if (scroll && CoinsRootObject != null)
                        ScrollToObject(CoinsRootObject);

                    SetTabState(Tab.Chests, false);
                    SetTabState(Tab.Offers, false);
                    SetTabState(Tab.Diamonds, false);
                    SetTabState(Tab.Shields, false);
                }
                    break;
                case Tab.Shields:
                {
                    if (scroll && ShieldsRootObject != null)
                        ScrollToObject(ShieldsRootObject);

                    SetTabState(Tab.Chests, false);
                    SetTabState(Tab.Offers, false);
                    SetTabState(Tab.Diamonds, false);
                    SetTabState(Tab.Coins, false);
                }
                    break;                    
                default:
                    throw new ArgumentOutOfRangeException("tab");
            }
        }

        private void OnCloseClick()
        {
            CloseWindow();
        }

        /// <summary>
        /// Sections are checked in a fixed order: chests, diamonds, coins, offers, then shields,
        /// and the first within 1 unit wins. Tabs are selected without scrolling because the user
        /// has already scrolled there.
        /// </summary>
        private void OnScrollerValueChange(Vector2 pos)
        {
            if (_scrollingToTab)
                return;

            var mainPos = PageChangeDetector.transform.position;

            if (Vector2.Distance(mainPos, ChestsRootObject.position) < 1f)
            {
                SelectTab(Tab.Chests, false);
            }
            else if (Vector2.Distance(mainPos, DiamondsRootObject.position) < 1f)
            {
                SelectTab(Tab.Diamonds, false);
            }
            else if (Vector2.Distance(mainPos, CoinsRootObject.position) < 1f)
            {
                SelectTab(Tab.Coins, false);
            }
            else if (Vector2.Distance(mainPos, OffersRootObject.position) < 1f)
            {
                SelectTab(Tab.Offers, false);
            }
            else if (Vector2.Distance(ShieldPageDetector.transform.position, ShieldsRootObject.position) < 1f)
            {
                SelectTab(Tab.Shields, false);
            }
        }

        /// <summary>
        /// A button that is not assigned is skipped without error; only Undefined throws.
        /// </summary>
        private void SetTabState(Tab tab, bool state)
        {
            switch (tab)
            {
                case Tab.Chests:
                    if (ChestTabButton != null)
                        ChestTabButton.SetState(state);
                    break;
                case Tab.Offers:
                    if (OfferTabButton != null)
                        OfferTabButton.SetState(state);
                    break;
                case Tab.Diamonds:
                    if (DiamondTabButton != null)
                        DiamondTabButton.SetState(state);
                    break;
                case Tab.Coins:
                    if (CoinTabButton != null)
                        CoinTabButton.SetState(state);
                    break;
                case Tab.Shields:
                    if (ShieldTabButton != null)
                        ShieldTabButton.SetState(state);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("tab");
            }
        }

        private void OnChestTabClicked()
        {
            SelectTab(Tab.Chests, true);
        }

        private void OnOfferTabClicked()
        {
            SelectTab(Tab.Offers, true);
        }

        private void OnDiamondTabClicked()
        {
            SelectTab(Tab.Diamonds, true);
        }

        private void OnCoinTabClicked()
        {
            SelectTab(Tab.Coins, true);
        }

        private void OnShieldTabClicked()
        {
            SelectTab(Tab.Shields, true);
        }

        /// <summary>
        /// Hides the offer tab and section, then selects chests with scrolling. If chests is
        /// already active, SelectTab returns early and no scroll happens.
        /// </summary>
        private void DeactivateShopPart()
        {
            if (OfferTabButton != null)
                OfferTabButton.gameObject.SetActive(false);
            if (OffersRootObject != null)
                OffersRootObject.gameObject.SetActive(false);

            SelectTab(Tab.Chests, true);
        }

        private void ScrollToObject(RectTransform selectedObject)
        {
            // Rebuilds the canvas layout so the positions read below match the current layout.
            Canvas.ForceUpdateCanvases();
            // Offset from the section to the content origin in the scroller's local space.
            // Example: content at local y 0 and the section at y -450 give contentOffset.y 450, which becomes
            // the content's target anchored y. Only y is changed.
            Vector2 contentOffset = (Vector2)Scroller.transform.InverseTransformPoint(ContentPanel.position)
                                    - (Vector2)Scroller.transform.InverseTransformPoint(selectedObject.position);

            StartCoroutine(ScrollTowardsTheCard(ContentPanel.anchoredPosition.WithY(contentOffset.y)));
        }

        /// <summary>
        /// Pulls the normalized position back into range first: below 0 becomes 0.1 and above 1
        /// becomes 1. It then moves the content by up to ScrollSpeed times unscaled frame time each
        /// frame until it is within 1 unit of the target. Example: at ScrollSpeed 100 and 50 frames
        /// per second it moves 2 units a frame, so 450 units takes about 225 frames. Unscaled time
        /// keeps the slide running when the time scale is 0.
        /// </summary>
        private IEnumerator ScrollTowardsTheCard(Vector2 to)
        {
            if (Scroller.verticalNormalizedPosition < 0)
            {
                Scroller.verticalNormalizedPosition = 0.1f;
            }
            if (Scroller.verticalNormalizedPosition > 1)
            {
                Scroller.verticalNormalizedPosition = 1;
            }

            while (Vector2.Distance(ContentPanel.anchoredPosition, to) > 1f)
            {
                // StartCoroutine runs the body up to the first yield at once, so the flag is set
                // before SelectTab returns. If the content is already within 1 unit, the loop body
                // never runs and the flag is never set.
                _scrollingToTab = true;
                // Overscrolling past either end stops the slide early; the flag is still cleared
                // after the loop.
                if (Scroller.verticalNormalizedPosition < 0 || Scroller.verticalNormalizedPosition > 1)
                    break;
                ContentPanel.anchoredPosition = Vector2.MoveTowards(
                    ContentPanel.anchoredPosition, to,
                    ScrollSpeed * Time.unscaledDeltaTime);
                yield return null;
            }

            _scrollingToTab = false;
        }
    }
}
