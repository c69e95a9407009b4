/*
 * Shows only a currency's icon. SetCurrency looks the ID up through Currency.Instance and applies
 * the definition's sprite at SpriteSize to CurrencyImage, or hides the image when no definition
 * exists. No ID is stored, and no text or color is touched.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Dough.View
{	
	public class CurrencyIconDisplay : MonoBehaviour
	{
		public void SetCurrency(CurrencyID currencyID)
		{
			UpdateGraphic(currencyID);
		}

		protected void UpdateGraphic(CurrencyID currencyID)
		{
			CurrencyDefinition currencyDefinition = Currency.Instance.GetCurrencyDefinition(currencyID);

			if (currencyDefinition != null)
			{
				if (CurrencyImage != null)
				{
					Sprite sprite = currencyDefinition.GetSprite(SpriteSize);

					// When no sprite exists for SpriteSize, the previous sprite is kept while the
					// image is still enabled.
					if (sprite != null)
					{
						CurrencyImage.sprite = sprite;
					}
					CurrencyImage.enabled = true;
				}
			}
			else if (CurrencyImage != null)
			{
				//currencyID unspecified, disable image
				CurrencyImage.enabled = false;
			}
		}

		#region Serialized data

		[Space(10f)]
		public Image CurrencyImage;
		public CurrencyDefinition.SpriteSize SpriteSize = CurrencyDefinition.SpriteSize.Normal;

		#endregion Serialized data
	}
}
