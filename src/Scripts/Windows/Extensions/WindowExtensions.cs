/*
 * Holds scene references to the navigation bar and the currency overlay and forwards calls to
 * them, doing nothing when a reference is unset. On each screen-change signal it hides or shows
 * navigation by the new screen's ShowNavigation flag. It also tracks the shop window it opened:
 * the first ShowShop call opens it and keeps its WindowDetail, later calls only switch the tab,
 * and the close callback clears the reference so the next call opens a new window.
 */
using System;
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Graphic.Navigation;
using Assets.Scripts.Screens;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Windows.Extensions {
	/// <summary>
	/// Extension points for PuppetMaster systems.
	/// </summary>
	public class WindowExtensions:MonoBehaviour {
	#region Private Instance Fields

        [SerializeField] private GameObject _navigation;

        [SerializeField] private CurrencyOverlay _currencyOverlay;

	    /// <summary>
	    /// Non-null while a shop window opened through ShowShop is open. OnShopClosed resets it.
	    /// </summary>
	    private WindowDetail _shopWindowDetail;

	#endregion

	#region Private Instance Methods

		private void Start () {
			// Registered in Start, so navigation visibility follows every later screen change.
			ScreenMgr.OnScreenStartChangingSignal.AddListener(OnScreenStartChanging);
		}

        public void SetWindowCurrencies(CurrencyID[] currencies)
        {
            if (_currencyOverlay != null)
            {
                _currencyOverlay.SetWindowCurrencies(currencies);
            }
        }

		public void SetNavigationVisibility (bool visible) {
			if (_navigation != null) {
			    _navigation.SetActive(visible);
			}
		}

        public void UpdateNavigationButtons()
        {
            if(_navigation != null)
            {
                // The NavigationBarController is fetched on each call. If the component is
                // missing, the call does nothing.
                var bar = _navigation.GetComponent<NavigationBarController>();
                if(bar != null)
                {
                    bar.UpdateSelection();
                }
            }
        }

        public GameObject GetNavigationButton(NavigationBarController.NavigationButtons button)
        {
            if (_navigation != null)
            {
                var bar = _navigation.GetComponent<NavigationBarController>();
                if(bar != null)
                {
                    return bar.GetNavigationButton(button);
                }
            }

            // Returns null when navigation or its bar component is absent, so callers must check
            // the result.
            return null;
        }

        public void CheckSpecialOfferButtonState()
        {
            if (_navigation != null)
            {
                var bar = _navigation.GetComponent<NavigationBarController>();
                if(bar != null)
                {
                    bar.CheckSpecialOfferButtonState();
                }
            }
        }

        public void ShowShop(WindowDetail parentWindow, NewShopWindowController.Tab tab = NewShopWindowController.Tab.Chests)
        {
            if (_shopWindowDetail == null)
            {
                // The tab is passed as the window context, and parentWindow may be null.
                _shopWindowDetail = WindowMgr.OpenWindow(WindowID.ShopWindow, parentWindow, tab);
                // This close handler is what clears the cached detail. Without it, later calls
                // would keep retargeting a closed window instead of opening a new one.
                _shopWindowDetail.OnClosed += OnShopClosed;
            }
            else
            {
                // If the open window's controller is not a NewShopWindowController, the tab
                // request is ignored.
                var shop = _shopWindowDetail.WindowController as NewShopWindowController;
                if (shop != null)
                {
                    shop.SelectTab(tab, true);
                }
            }
        }

        public void ShowShop(NewShopWindowController.Tab tab = NewShopWindowController.Tab.Chests)
        {
            // Opens the shop with no parent window.
            ShowShop(null, tab);
        }
        
        #endregion

        #region Event Reactions

		/// <summary>
		/// Action event that will be called when changing a screen.
		/// Will hide/show navigation according to the new screen controller state.
		/// </summary>
		/// <param name = "newScreen">New screen.</param>
		/// <param name = "oldScreen">Old screen.</param>
		private void OnScreenStartChanging (IScreenController newScreen, IScreenController oldScreen) {
			PuppetBaseScreenController psc = null;
			// A null screen, or one that does not derive from PuppetBaseScreenController, hides
			// navigation.
			if (newScreen != null && newScreen is PuppetBaseScreenController) {
				psc = (PuppetBaseScreenController)newScreen;
			}

			if (psc == null) {
				SetNavigationVisibility(false);
			} else {
				SetNavigationVisibility(psc.ShowNavigation);
			}
		}

        private void OnShopClosed(WindowDetail wndDetail, object result)
        {
            // Unsubscribes before clearing the field, so the next opened window gets exactly one
            // handler.
            _shopWindowDetail.OnClosed -= OnShopClosed;
            _shopWindowDetail = null;
        }
		#endregion
	}
}
