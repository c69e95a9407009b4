/*
 * Claim button for a building's accumulated currency. It shows the amount in short form, fills a
 * background by amount over maxValue, and shows a filled currency icon whose fill is set
 * separately as progress.
 */
using Assets.Scripts.Core.Dough;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

namespace Assets.Scripts.Objects.Buldings
{
	public class BuildingClaimBtn : MonoBehaviour
	{
		public Text Amount;
		public Button Claim;
		public Image FillBG;
		public Image Icon;
		private CurrencyID current;

		private bool activeSeted = true;

		public void Start()
		{
			Icon.type = Image.Type.Filled;
		}

		public void SetActiveClaim(bool active)
		{
			activeSeted = active;
			// Disabling hides the button at once; enabling only allows the next Updatevalue call
			// to show it.
			if (!activeSeted)
			{
				Claim.gameObject.SetActive(activeSeted);
			}
		}

		public void Updatevalue(long amount, long maxValue, CurrencyID currency = CurrencyID.Undefined)
		{
			if (currency != CurrencyID.Undefined && current != currency)
			{
				UpdateIcon(currency);
			}

			if (amount <= 0 || !activeSeted)
			{
				Claim.gameObject.SetActive(false);
			}
			else
			{
				Claim.gameObject.SetActive(true);

				string claimAmount;
					 
				if (amount > 10000)
				{
					// Amounts above 10000 are shortened with one decimal: 12345 / 100 = 123 in
					// integer division, then 12.3k; 10000 itself prints in full.
					claimAmount = (Mathf.Floor(amount / 100) / 10).ToString() + "k";
				}
				else
				{
					claimAmount = amount.ToString();
				}

				Amount.text = $"{claimAmount}";
				FillBG.fillAmount = (float)amount / maxValue;
			}
		}

		private void UpdateIcon(CurrencyID currency)
		{

			CurrencyDefinition Cdef = Currency.Instance.Definitions.List.Find(x => x.ID == currency);
			if (Cdef != null)
			{
				Icon.sprite = Cdef.SmallSprite;
			}
		}

		public void UpdateProggress(float progress)
		{
			Icon.fillAmount = progress;
		}
	}

}
