/*
 * Keeps a currency label in step with the Currency singleton, using the formatting and graphics
 * inherited from CurrencyDisplay. Assigning CurrencyID reads that currency's current display value
 * and redraws the icon. While auto-update is on, OnEnable subscribes to the display-value change
 * signal and shows the current value once, and later signals only redraw when they concern this
 * component's currency. OnDisable always unsubscribes.
 */
using Assets.Scripts.Core.Dough;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Dough.View
{
	public class CurrencyController : CurrencyDisplay
	{
		#region Properties

		public CurrencyID CurrencyID
		{
			get { return _currencyID; }
			set 
			{ 
				// The field is stored first because UpdateValue reads _currencyID rather than
				// taking the ID as a parameter.
				_currencyID = value;
				UpdateValue();
				UpdateGraphic(_currencyID);
			}
		}

		public bool AutoUpdate
		{
			get { return _autoUpdate; }
			// Goes through SetAutoUpdate, so toggling also adds or removes the signal listener
			// instead of only changing the flag.
			set { SetAutoUpdate(value); }
		}

		#endregion Properties

		#region MonoBehaviour Implementation

		protected virtual void OnEnable()
		{
			// With auto-update off, enabling leaves the label showing whatever it last displayed.
			if (_autoUpdate)
			{
				RegisterCallbacks();
				UpdateValue();
				UpdateGraphic(_currencyID);
			}			
		}

		protected virtual void OnDisable()
		{
			// Runs whether or not auto-update is on, so a listener added through SetAutoUpdate is
			// dropped as well.
			UnregisterCallbacks();
		}

		#endregion MonoBehaviour Implementation 

		#region Signal Callbacks
		void OnCurrencyChange(CurrencyID currencyID, long amount, long delta)
		{
			// The signal fires for every currency, so changes to other IDs are ignored here.
			if (currencyID != _currencyID)
				return;
			
			SetCurrency(amount);
		}
		#endregion Signal Callbacks

		#region General Methods

		protected virtual void UpdateValue()
		{
			// default(CurrencyID) is treated as no currency chosen: the lookup is skipped and the
			// label keeps its previous text.
			if (_currencyID == default(CurrencyID))
				return;

			SetCurrency(Currency.Instance.GetDisplayValue(_currencyID));
		}

		void SetAutoUpdate(bool value)
		{
			_autoUpdate = value;

			if (_autoUpdate)
			{
				RegisterCallbacks();
			}
			else
			{
				UnregisterCallbacks();
			}
		}

		void RegisterCallbacks()
		{
			// If the singleton does not exist yet, no listener is added, and nothing retries until
			// the next OnEnable or AutoUpdate toggle.
			if (Currency.Instance != null)
			{
				Currency.Instance.SignalOnCurrencyDisplayValueChange.AddListener(OnCurrencyChange);
			}
		}

		void UnregisterCallbacks()
		{
			if (Currency.Instance != null)
			{
				Currency.Instance.SignalOnCurrencyDisplayValueChange.RemoveListener(OnCurrencyChange);
			}
		}
		#endregion General Methods

		#region Serialized data

		[SerializeField]
		CurrencyID _currencyID;

		#endregion Serialized data

		#region Private data
		private bool _autoUpdate = true;

		#endregion Private data
	}
}
