/*
 * Top-bar currency display that shows a set of currency items and animates currency gains flying
 * into them. Positive changes reported by Currency spawn a fly-in animator at the change's
 * position, while negative changes go straight to the displayed value. The shown items are the
 * window's own currencies joined with temporary ones, meaning currencies of fly-ins still in
 * flight that the window does not list. Items are pooled and added on demand. When the last active
 * fly-in reaches its destination, all display values are refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.View.Window;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Windows.Extensions
{
    public class CurrencyOverlay : MonoBehaviour
    {
        public GameObject CurrecnyItemPrefab;
        public GameObject CurrencyFlyInPrefab;
        public Transform ItemParentTransform;
        public List<CurrencyOverlayItem> CurrencyItems;
        /// <summary>
        /// Currencies the current window asks to show; SetWindowCurrencies replaces a null argument
        /// with an empty array.
        /// </summary>
        public CurrencyID[] WindowCurrencies = new CurrencyID[0];
        /// <summary>
        /// Fly-ins that have been added and not yet finished; they drive TemporaryCurrencies and
        /// the staggered start delays.
        /// </summary>
        private List<CurrencyFlyInAnimator> _activeFlyInAnimators = new List<CurrencyFlyInAnimator>();

        public CurrencyID[] TemporaryCurrencies
        {
            get
            {
                if (WindowCurrencies == null)
                {
                    // Without window currencies, every animating currency is temporary.
                    return CurrenciesWithActiveFlyInAnimation;
                }
                // Except already yields distinct values; for example, fly-ins for Brick, Brick and
                // Shields with window currency Brick give only Shields.
                return CurrenciesWithActiveFlyInAnimation.Except(WindowCurrencies).Distinct().ToArray();
            }
        }

        private CurrencyID[] CurrenciesWithActiveFlyInAnimation
        {
            get { return _activeFlyInAnimators.Select(flyIn => flyIn.CurrencyID).ToArray(); }
        }

        private void Start()
        {
            // Replaces any list assigned in the inspector with a new one holding a single item;
            // ShowCurrencies does nothing until this has run.
            CurrencyItems = new List<CurrencyOverlayItem>();
            AddCurrencyOverlayItem();
        }

        private void OnEnable()
        {
            Currency.Instance.SignalOnCurrencyChange.AddListener(OnCurrencyChange);
        }

        private void OnDisable()
        {
            if (Currency.Instance)
            {
                Currency.Instance.SignalOnCurrencyChange.RemoveListener(OnCurrencyChange);
            }
        }

        public void AddCurrencyFlyInAnimatorToActiveList(CurrencyFlyInAnimator flyIn)
        {
            if (!_activeFlyInAnimators.Contains(flyIn))
            {
                // Staggers starts by half a second per fly-in still travelling: with two not yet
                // arrived, the new one waits 1.0 s.
                flyIn.Delay = _activeFlyInAnimators.Count(fia => !fia.DestinationReached)*0.5f;
                _activeFlyInAnimators.Add(flyIn);
                ShowCurrencies();
            }
        }

        public void OnCurrencyFlyInReachedDestination(CurrencyFlyInAnimator flyIn)
        {
            // Detaches this handler so a finished animator no longer calls back into the overlay.
            flyIn.SignalOnFinished.RemoveListener(OnCurrencyFlyInReachedDestination);

            if (_activeFlyInAnimators.Remove(flyIn))
            {
                ShowCurrencies();
            }

            // Checked even when the animator was not in the list, so the refresh also happens for
            // a stray finish while the list is empty.
            if (_activeFlyInAnimators.Count == 0)
            {
                Currency.Instance.RefreshAllDisplayValues();
            }
        }

        public void SetWindowCurrencies(CurrencyID[] windowCurrencies)
        {
            WindowCurrencies = windowCurrencies ?? new CurrencyID[0];
            ShowCurrencies();
        }

        public void ShowCurrencies()
        {
            if (CurrencyItems == null)
            {
                return;
            }

            // Union removes duplicates, giving one item per currency, with window currencies
            // first.
            CurrencyID[] currencies = WindowCurrencies.Union(TemporaryCurrencies).ToArray();

            if (currencies.Length == 0)
            {
                for (int i = 0; i < CurrencyItems.Count; i++)
                {
                    CurrencyItems[i].gameObject.SetActive(false);
                }
                return;
            }

            if (ItemParentTransform == null)
            {
                ItemParentTransform = transform;
            }

            // Adds to the pool until there is an item for each shown currency; surplus items are
            // hidden below, not destroyed.
            while (CurrencyItems.Count < currencies.Length)
            {
                AddCurrencyOverlayItem();
            }

            for (int i = 0; i < CurrencyItems.Count; i++)
            {
                CurrencyOverlayItem currencyOverlayItem = CurrencyItems[i];
                if (i < currencies.Length)
                {
                    currencyOverlayItem.gameObject.SetActive(true);

                    currencyOverlayItem.CurrencyController.CurrencyID = currencies[i];
                    // Temporary currencies get items that cannot be clicked.
                    currencyOverlayItem.Clickable = !TemporaryCurrencies.Contains(currencies[i]);

                    // Each in-flight animator for this currency is pointed at the item it should
                    // fly to, since the item showing a given currency can change between calls.
                    foreach(CurrencyFlyInAnimator flyIn in _activeFlyInAnimators.Where(f => f.CurrencyID == currencies[i]))
                    {
                        flyIn.TargetCurrencyOverlayItem = currencyOverlayItem;
                    }
                }
                else
                {
                    currencyOverlayItem.gameObject.SetActive(false);
                }
            }


        }

        /// <summary>
        /// Reuses the first hidden item, or instantiates a new one when all items are active.
        /// </summary>
        public CurrencyOverlayItem GetFirstDisabledCurrencyOverlayItem()
        {
            CurrencyOverlayItem result = CurrencyItems.Find(ci => !ci.gameObject.activeSelf);

            if (result != null)
            {
                return result;
            }

            return AddCurrencyOverlayItem();
        }

        /// <summary>
        /// Falls back to a hidden item and retags it with the id, without activating it.
        /// </summary>
        public CurrencyOverlayItem GetCurrencyOverlayItemByCurrencyID(CurrencyID id)
        {
            CurrencyOverlayItem result = CurrencyItems.Find(ci => ci.CurrencyController.CurrencyID == id);

            if (result == null)
            {
                result = GetFirstDisabledCurrencyOverlayItem();
                result.CurrencyController.CurrencyID = id;
            }

            return result;
        }

        /// <summary>
        /// Throws if the prefab cannot be instantiated or lacks a CurrencyOverlayItem, so a
        /// misconfigured prefab fails loudly instead of adding a null entry.
        /// </summary>
        private CurrencyOverlayItem AddCurrencyOverlayItem()
        {
            if (ItemParentTransform == null)
            {
                ItemParentTransform = transform;
            }

            GameObject currecnyItem = Instantiate(CurrecnyItemPrefab, ItemParentTransform, false);

            if (currecnyItem == null)
            {
                throw new Exception("Unable to instantiate CurrecnyItemPrefab!");
            }

            CurrencyOverlayItem currencyOverlayItem = currecnyItem.GetComponent<CurrencyOverlayItem>();

            if (currencyOverlayItem == null)
            {
                throw new Exception("CurrecnyItemPrefab does not contain CurrencyOverlayItem component!");
            }

            CurrencyItems.Add(currencyOverlayItem);

            return currencyOverlayItem;
        }

        private void OnCurrencyChange(CurrencyID currencyID, long newValue, long difference, Vector3 position)
        {
            if (difference == 0 || currencyID == CurrencyID.Undefined)
            {
                return;
            }

            // Spending is not animated: the loss is applied to the display value at once.
            if (difference < 0)
            {
                Currency.Instance.AddCurrencyDisplayValue(currencyID, difference);
                return;
            }

            if (ItemParentTransform == null)
            {
                ItemParentTransform = transform;
            }

            // Parented to the item container's parent. Only the x and y of the event position are
            // used, with z taken from the window manager's TopUI.
            GameObject currencyFlyIn = Instantiate(CurrencyFlyInPrefab, ItemParentTransform.parent, false);

            if (currencyFlyIn == null)
            {
                throw new Exception("Unable to instantiate CurrencyFlyInPrefab!");
            }

            RectTransform rectTransform = currencyFlyIn.GetComponent<RectTransform>();

            if (rectTransform == null)
            {
                throw new Exception("CurrencyFlyInPrefab does not contain a RectTransform component!");
            }

            rectTransform.position = new Vector3(position.x, position.y, Singleton<WindowManager>.Instance.TopUI.position.z);

            CurrencyFlyInAnimator flyInController = currencyFlyIn.GetComponent<CurrencyFlyInAnimator>();

            if (flyInController == null)
            {
                throw new Exception("CurrencyFlyInPrefab does not contain a CurrencyFlyInAnimator component!");
            }

            flyInController.CarriedAmount = difference;
            flyInController.CurrencyID = currencyID;

            // Adding to the list sets the start delay and runs ShowCurrencies, which assigns the
            // animator's target item before the finish listener is attached.
            AddCurrencyFlyInAnimatorToActiveList(flyInController);

            flyInController.SignalOnFinished.AddListener(OnCurrencyFlyInReachedDestination);
        }
    }
}
