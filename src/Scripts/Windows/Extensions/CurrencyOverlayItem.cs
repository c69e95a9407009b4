/*
 * Shows one currency in the overlay. Clicking it opens the shop on the tab that matches its
 * currency. When the displayed amount of that currency changes, it fires one animator trigger for
 * a gain and another for spending. The button listener and the currency display-value signal are
 * hooked in OnEnable and unhooked in OnDisable. The Clickable property adds or removes the click
 * listener at run time.
 */
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using static Assets.Scripts.Core.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows.Extensions
{
    /// <summary>
    /// Handles a single currency display for the <see cref="CurrencyOverlay"/>
    /// </summary>
    public class CurrencyOverlayItem : MonoBehaviour
    {
        # region Public Instance Fields

        /// <summary>
        /// The reference to the <see cref="CurrencyController"/>.
        /// </summary>
        public CurrencyController CurrencyController;

        /// <summary>
        /// The attached <see cref="Button"/>.
        /// </summary>
        public Button Button;
        /// <summary>
        /// Optional: when it is null, value changes play no animation.
        /// </summary>
        public Animator animator;

        #endregion

        #region Private Instance Fields

        /// <summary>
        /// Serialized so a prefab can start non-clickable. OnEnable and OnDisable read it to decide
        /// whether to touch the button listener, so it has to match whether OnClick is currently
        /// registered.
        /// </summary>
        [SerializeField] private bool _clickable = true;
        /// <summary>
        /// The trigger names are hashed once per instance, so SetTrigger never rehashes a string on
        /// each value change.
        /// </summary>
        private readonly int _animatorHashFlash = Animator.StringToHash("Flash");
        private readonly int _animatorHashSpent = Animator.StringToHash("Spent");

        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="CurrencyOverlayItem"/> is clickable.
        /// </summary>
        /// <value><c>true</c>, if <see cref="CurrencyOverlayItem"/> is clickable, <c>false</c> otherwise.</value>
        public bool Clickable
        {
            get { return _clickable; }
            // Setting the value goes through SetClickable, so the flag and the button listener
            // change together.
            set { SetClickable(value); }
        }

        #endregion

        #region Private Instance Methods

        private void OnEnable()
        {
            if (_clickable)
            {
                Button.onClick.AddListener(OnClick);
            }

            // Subscribed whether or not the item is clickable, since OnDisplayValueChanged filters
            // by this item's own currency.
            Currency.Instance.SignalOnCurrencyDisplayValueChange.AddListener(OnDisplayValueChanged);
        }

        private void OnDisable()
        {
            if (_clickable)
            {
                Button.onClick.RemoveListener(OnClick);
            }

            // When no Currency instance exists at disable time, the unsubscribe is skipped.
            if (Currency.Instance != null)
            {
                Currency.Instance.SignalOnCurrencyDisplayValueChange.RemoveListener(OnDisplayValueChanged);
            }
        }

        private void OnClick()
        {
            // Diamonds, Coins and Shields each open their own tab. Any other currency falls
            // through to the Chests tab.
            if (CurrencyController.CurrencyID == CurrencyID.Diamonds)
            {
                WindowExt.ShowShop(NewShopWindowController.Tab.Diamonds);
            }
            else if (CurrencyController.CurrencyID == CurrencyID.Coins)
            {
                WindowExt.ShowShop(NewShopWindowController.Tab.Coins);
            }else if (CurrencyController.CurrencyID == CurrencyID.Shields)
            {
                WindowExt.ShowShop(NewShopWindowController.Tab.Shields);
            }
            else
            {
                WindowExt.ShowShop(NewShopWindowController.Tab.Chests);
            }
        }

        private void OnDisplayValueChanged(CurrencyID currencyID, long newValue, long diff)
        {
            // Only this item's currency animates, and a zero diff plays nothing. Example: diff +50
            // fires Flash and diff -10 fires Spent.
            if(currencyID == CurrencyController.CurrencyID && animator != null && diff != 0)
            {
                animator.SetTrigger(diff > 0  ? _animatorHashFlash:_animatorHashSpent);
            }
        }

        /// <summary>
        /// Keeps the listener in step with the flag, which OnEnable and OnDisable rely on.
        /// </summary>
        private void SetClickable(bool value)
        {
            _clickable = value;

            if (_clickable)
            {
                Button.onClick.AddListener(OnClick);
            }
            else
            {
                Button.onClick.RemoveListener(OnClick);
            }
        }

        #endregion
    }
}
