/*
 * Renders a currency amount into a UI Text field, with an optional icon, text color and background
 * color taken from the currency's definition. The numeric SetCurrency overloads format the amount
 * with FormatHelper.FormatLargeNumber when UsePresetFormat is set, and with plain ToString
 * otherwise. SetCurrencyText then wraps the result in Prefix and Sufix when UseTextAdditions is
 * set. Overloads that take a CurrencyID redraw the graphic before writing the text. Every graphic
 * update looks the definition up through Currency.Instance, so the singleton must exist by then.
 * One static StringBuilder is shared by all instances.
 */
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Helpers;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Dough.View
{	
	public class CurrencyDisplay : MonoBehaviour
	{
		#region Properties

		public CurrencyID CurrentCurrencyID
		{
			get { return _currentCurrencyID; }
			set
			{
				_currentCurrencyID = value;
				// The icon and colors refresh as soon as this is assigned, so Currency.Instance
				// must be available when the setter runs.
				UpdateGraphic(value);
			}
		}
		#endregion Properties

		#region General Methods

		public virtual void SetCurrency(long amount)
		{
			string text;

			if (UsePresetFormat)
			{
				text = FormatHelper.FormatLargeNumber(amount);
			}
			else
			{
				text = amount.ToString();
			}

			SetCurrencyText(text);
		}

		public void SetCurrencyText(string text)
		{
			if (UseTextAdditions)
			{
				// The builder is static and shared, so it is emptied before each use. For example,
				// Prefix "x", text "1.2K" and an empty Sufix give "x1.2K".
				_stringBuilder.Length = 0;

				if (!string.IsNullOrEmpty(Prefix))
				{
					_stringBuilder.Append(Prefix);
				}

				_stringBuilder.Append(text);

				if (!string.IsNullOrEmpty(Sufix))
				{
					_stringBuilder.Append(Sufix);
				}

				TextField.text = _stringBuilder.ToString();
			}
			else
			{
				TextField.text = text;
			}
		}

		public void SetCurrencyText(CurrencyID currencyID, string text)
		{
			UpdateGraphic(currencyID);
			SetCurrencyText(text);
		}

		public void SetCurrencyText(CurrencyID currencyID, string text, Color overrideTextColor)
		{
			UpdateGraphic(currencyID);
			SetCurrencyText(text);
			// The color is set after UpdateGraphic, so the override wins over the definition's
			// TextColor even when UpdateTextColor is on.
			TextField.color = overrideTextColor;
		}

		public virtual void SetCurrency(CurrencyID currencyID, long amount)
		{
			if (UsePresetFormat)
			{
				SetCurrencyText(currencyID, FormatHelper.FormatLargeNumber(amount));
			}
			else
			{
				SetCurrencyText(currencyID, amount.ToString());
			}
		}

		public virtual void SetCurrency(CurrencyID currencyID, long amount, Color overrideTextColor)
		{
			if (UsePresetFormat)
			{
				SetCurrencyText(currencyID, FormatHelper.FormatLargeNumber(amount), overrideTextColor);
			}
			else
			{
				SetCurrencyText(currencyID, amount.ToString(), overrideTextColor);
			}			
		}

		public void SetCurrency(CurrencyAmount currencyAmount)
		{
			// currencyAmount is dereferenced directly, so it must not be null.
			SetCurrency(currencyAmount.ID, currencyAmount.Value);
		}

		public void SetCurrency(CurrencyAmount currencyAmount, Color overrideTextColor)
		{
			SetCurrency(currencyAmount.ID, currencyAmount.Value, overrideTextColor);
		}

		/// <summary>
		/// Builds the same string that SetCurrency(long) would show, using the same format and
		/// Prefix/Sufix rules, but returns it without touching TextField.
		/// </summary>
		public string GetFormatedValue(long amount)
		{
			string text;

			if (UsePresetFormat)
			{
				text = FormatHelper.FormatLargeNumber(amount);
			}
			else
			{
				text = amount.ToString();
			}

			if (UseTextAdditions)
			{
				_stringBuilder.Length = 0;

				if (!string.IsNullOrEmpty(Prefix))
				{
					_stringBuilder.Append(Prefix);
				}

				_stringBuilder.Append(text);

				if (!string.IsNullOrEmpty(Sufix))
				{
					_stringBuilder.Append(Sufix);
				}

				return _stringBuilder.ToString();
			}

			return text;
		}

		protected virtual void UpdateGraphic(CurrencyID currencyID)
		{
			// The ID is stored before the lookup, so CurrentCurrencyID reflects the request even
			// when no definition is found.
			_currentCurrencyID = currencyID;

			CurrencyDefinition currencyDefinition = Currency.Instance.GetCurrencyDefinition(currencyID);

			if (currencyDefinition != null)
			{
				if (UpdateIcon && CurrencyImage != null)
				{
					Sprite sprite = currencyDefinition.GetSprite(SpriteSize);

					// If the definition has no sprite at SpriteSize, the previous sprite stays,
					// but the image is still enabled.
					if (sprite != null)
					{
						CurrencyImage.sprite = sprite;
					}
					CurrencyImage.enabled = true;
				}

				if (UpdateTextColor)
				{
					// Unlike the images, TextField is not null-checked here, so it must be
					// assigned whenever UpdateTextColor is set.
					TextField.color = currencyDefinition.TextColor;
				}

				if (UpdateBkgColor && Background != null)
				{
					Background.color = currencyDefinition.BackgroundColor;
				}
			}
			else if (CurrencyImage != null)
			{
				//currencyID unspecified, disable image
				CurrencyImage.enabled = false;
			}
		}
		#endregion General Methods

		#region Serialized data

		public bool UpdateTextColor;
		public bool UpdateBkgColor;

		[Space(10f)]
		public bool UseTextAdditions;
		public string Prefix;
		public string Sufix;

		[Space(10f)]
		public Text TextField;
		public Image CurrencyImage;
		public Image Background; 

		#endregion Serialized data

		#region Private data

		protected CurrencyID _currentCurrencyID;
		/// <summary>
		/// This single builder serves every instance. Its text is only valid until the next
		/// formatting call by any display, and its initial capacity of 15 grows as needed.
		/// </summary>
		static System.Text.StringBuilder _stringBuilder = new System.Text.StringBuilder(15);

		#endregion Private data

		#region Obsolete

		/// <summary>
		/// Although grouped under Obsolete, UpdateIcon, SpriteSize and UsePresetFormat are still
		/// read by UpdateGraphic and by every formatting path.
		/// </summary>
		public bool UpdateIcon = true;

		[Space(10f)]
		public CurrencyDefinition.SpriteSize SpriteSize = CurrencyDefinition.SpriteSize.Normal;
		public bool UsePresetFormat = true;

		#endregion Obsolete
	}
}
