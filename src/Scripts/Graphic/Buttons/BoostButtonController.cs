/*
 * Boost purchase button view that shows the price through a CurrencyDisplay and the boost count as
 * text. It turns Unity button clicks into a parameterless Signal that other code subscribes to
 * through OnButtonClickedSignal, and the click listener exists only while the component is
 * enabled.
 */
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Buttons
{
	public class BoostButtonController : MonoBehaviour
	{
		public CurrencyDisplay CurrencyDisplay;
		public Text BoostText;
		public Button ButtonComponent;

		private Signal _onBtnClickedSignal = new Signal();

		public Signal OnButtonClickedSignal
		{
			get { return _onBtnClickedSignal; }
		}

		private void OnEnable()
		{
			if (ButtonComponent != null)
			{
				ButtonComponent.onClick.AddListener(OnButtonClick);
			}
		}

		private void OnDisable()
		{
			if (ButtonComponent != null)
			{
				ButtonComponent.onClick.RemoveListener(OnButtonClick);
			}
		}

		public void SetPrice(CurrencyID currecyID, long amount)
		{
			if (CurrencyDisplay != null)
			{
				CurrencyDisplay.SetCurrency(currecyID, amount);
			}
		}

		public void SetBoostAmount(int amount)
		{
			// BoostText is used without a null check, unlike CurrencyDisplay in SetPrice, so it
			// must be assigned before this is called.
			BoostText.text = amount.ToString();
		}

		private void OnButtonClick()
		{
			_onBtnClickedSignal.Dispatch();
		}
	}
}
