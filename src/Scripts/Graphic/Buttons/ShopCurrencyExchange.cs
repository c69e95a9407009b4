/*
 * Shop button that exchanges one currency for another at fixed inspector amounts. On click it
 * checks the balance of the price currency; if it is enough, the purchase is logged to analytics,
 * the bought currency is added, the price is spent, the result is saved, and an animation and
 * sound play; otherwise the shop opens on its diamonds tab. Both displays are refreshed on start,
 * on enable, after each click and on each currency change signal.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Data;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Graphic.Buttons
{
	[RequireComponent(typeof(Button))]
	public class ShopCurrencyExchange : MonoBehaviour
	{
		#region Fields

		public CurrencyAmount ExchangePrice;
		public CurrencyAmount BoughtCurrency;

		public CurrencyDisplay ExchangePriceDisplay;
		public CurrencyDisplay BoughtCurrencyDisplay;
		public OneShotAnimInstantiator AnimInstantiator;

		private Button _button;

		#endregion

		#region Interface

		void Awake()
		{
			_button = GetComponent<Button>();
		}

		void Start()
		{
			UpdateGraphic();
		}

        void OnEnable()
        {
            if (_button != null)
            {
                _button.onClick.AddListener(OnButtonClicked);
            }

            Currency.Instance.SignalOnCurrencyChange.AddListener(OnCurrencyChanged);

            UpdateGraphic();
        }

        void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(OnButtonClicked);
            }

			if (Currency.Instance != null) {
				Currency.Instance.SignalOnCurrencyChange.RemoveListener (OnCurrencyChanged);
			}
        }

        void OnButtonClicked()
		{
			Currency currency = Currency.Instance;
			// A balance equal to the price is enough, e.g. 100 available for a price of 100 goes
			// through.
			if (currency.GetCurrency(ExchangePrice.ID) >= ExchangePrice.Value)
			{
			    // Coins use the coins purchase string; any other bought currency uses the shields
			    // string.
			    var analyticsString = BoughtCurrency.ID == CurrencyID.Coins ? Singleton<GAWrapper>.Instance.CoinsPurchaseString : Singleton<GAWrapper>.Instance.ShieldsPurchaseString;
			    Singleton<GAWrapper>.Instance.LogVirtualMoneyPurchase(analyticsString, CurrencyUtils.IDToSaveID(BoughtCurrency.ID), (int)BoughtCurrency.Value);

                // Both the add and the spend are applied before the single Save call.
                currency.AddCurrency(BoughtCurrency);
				currency.SpendCurrency(ExchangePrice);
				currency.Save();

				if (AnimInstantiator != null)
				{
					AnimInstantiator.CreateOneShotAnim();
				}

				SoundManager.PlaySFX(SoundModel.Instance.Coins);
			}
			else
			{
				// Not enough of the price currency sends the player to the diamonds tab instead of
				// changing any balance.
				WindowExt.ShowShop(NewShopWindowController.Tab.Diamonds);
			}
			UpdateGraphic();
		}

		void OnCurrencyChanged(CurrencyID currencyID, long amount, long difference, Vector3 position)
		{
			UpdateGraphic();
		}

		void UpdateGraphic()
		{
			if (ExchangePriceDisplay != null)
			{
				ExchangePriceDisplay.SetCurrency(ExchangePrice);
			}

			if (BoughtCurrencyDisplay != null)
			{
				BoughtCurrencyDisplay.SetCurrency(BoughtCurrency);
			}
		}

		#endregion
	}
}
