/*
 * Drives a three-tab shop window in which each tab pairs a content root object with a toggle-style
 * tab button. Opening the window first switches the diamonds tab off. It then picks the tab from
 * the context when that is a Tab value, otherwise DefaultTab. SelectTab activates the chosen tab
 * and deactivates the other two. Tab-button clicks route through SelectTab while the component is
 * enabled. Every game event is reported as stopping propagation, and the single-reward event
 * restarts the free-offer timer.
 */
namespace Assets.Scripts.Windows
{
    using System;
    using Assets.Scripts.Graphic.Buttons;
    using Assets.Scripts.Timers;
    using Assets.Scripts.Windows.Extensions;
    using UnityEngine;

    public class ShopWindowController : PuppetBaseWindowController
    {
        public enum Tab
        {
            Diamonds,
            Coins,
            Shields
        }

        [Space(10)]
        public ShopTabButton DiamondTabButton;
        public ShopTabButton CoinTabButton;
        public ShopTabButton ShieldTabButton;
        public GameObject DiamondsRootObject;
        public GameObject CoinsRootObject;
        public GameObject ShieldsRootObject;
        public FreeOfferTimerController FreeOfferTimer;

        [Space(10)]
        public Tab DefaultTab;

        /// <summary>
        /// stopPropagation is set to true for every event ID, not only the single-reward one, so
        /// every event reaching this window is reported as handled here.
        /// </summary>
        public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
        {
            stopPropagation = true;

            if (eventID == SingleRewardWindowController.GameEventID)
            {
                // FreeOfferTimer is used without a null check, so it must be assigned before a
                // single-reward event arrives.
                this.FreeOfferTimer.ResetTimer();
            }
        }

        /// <summary>
        /// Tab buttons are optional. Each += here is matched by a -= in OnDisable, so re-enabling
        /// the window does not subscribe a handler twice.
        /// </summary>
        private void OnEnable()
        {
            if (this.DiamondTabButton != null)
            {
                this.DiamondTabButton.OnClickEvent += this.OnDiamondTabClicked;
            }

            if (this.CoinTabButton != null)
            {
                this.CoinTabButton.OnClickEvent += this.OnCoinTabClicked;
            }

            if (this.ShieldTabButton != null)
            {
                this.ShieldTabButton.OnClickEvent += this.OnShieldTabClicked;
            }
        }

        private void OnDisable()
        {
            if (this.DiamondTabButton != null)
            {
                this.DiamondTabButton.OnClickEvent -= this.OnDiamondTabClicked;
            }

            if (this.CoinTabButton != null)
            {
                this.CoinTabButton.OnClickEvent -= this.OnCoinTabClicked;
            }

            if (this.ShieldTabButton != null)
            {
                this.ShieldTabButton.OnClickEvent -= this.OnShieldTabClicked;
            }
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            // SelectTab turns the chosen tab on and the other two off. For example, with a Coins
            // context, Diamonds goes off, Coins goes on, and Diamonds and Shields go off. With
            // Diamonds chosen, it is switched straight back on.
            this.SetTabState(Tab.Diamonds, false);

            Tab tab = this.DefaultTab;
            // Only a boxed Tab value overrides the default. A null context or a context of any
            // other type leaves DefaultTab in place.
            if (context is Tab)
            {
                tab = (Tab)context;
            }

            this.SelectTab(tab);
        }

        /// <summary>
        /// The chosen tab is turned on before the other two are turned off. An undefined value such
        /// as (Tab)3 throws ArgumentOutOfRangeException inside SetTabState before any tab changes.
        /// </summary>
        public void SelectTab(Tab tab)
        {
            this.SetTabState(tab, true);

            switch (tab)
            {
                case Tab.Diamonds:
                    this.SetTabState(Tab.Coins, false);
                    this.SetTabState(Tab.Shields, false);
                    break;
                case Tab.Coins:
                    this.SetTabState(Tab.Diamonds, false);
                    this.SetTabState(Tab.Shields, false);
                    break;
                case Tab.Shields:
                    this.SetTabState(Tab.Diamonds, false);
                    this.SetTabState(Tab.Coins, false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("tab");
            }
        }

        /// <summary>
        /// The root objects are required because they are used without null checks, while the tab
        /// buttons may be missing. When a button is present, its State mirrors whether its root
        /// object is active.
        /// </summary>
        private void SetTabState(Tab tab, bool state)
        {
            switch (tab)
            {
                case Tab.Diamonds:
                    this.DiamondsRootObject.SetActive(state);
                    if (this.DiamondTabButton != null)
                    {
                        this.DiamondTabButton.State = state;
                    }
                    break;
                case Tab.Coins:
                    this.CoinsRootObject.SetActive(state);
                    if (this.CoinTabButton != null)
                    {
                        this.CoinTabButton.State = state;
                    }
                    break;
                case Tab.Shields:
                    this.ShieldsRootObject.SetActive(state);
                    if (this.ShieldTabButton != null)
                    {
                        this.ShieldTabButton.State = state;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("tab");
            }
        }

        private void OnDiamondTabClicked()
        {
            this.SelectTab(Tab.Diamonds);
        }

        private void OnCoinTabClicked()
        {
            this.SelectTab(Tab.Coins);
        }

        private void OnShieldTabClicked()
        {
            this.SelectTab(Tab.Shields);
        }
    }
}
