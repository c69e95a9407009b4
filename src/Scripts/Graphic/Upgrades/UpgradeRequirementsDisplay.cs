using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using UnityEngine;

namespace Assets.Scripts.Graphic.Upgrades
{
	/// <summary>
	/// Shows the items an upgrade needs besides its price, one CurrencyDisplay per amount; displays
	/// without an amount are hidden. The amounts are kept, so the buy button checks and spends
	/// exactly what is shown.
	/// </summary>
	public class UpgradeRequirementsDisplay : MonoBehaviour
	{
		public CurrencyDisplay[] RequirementDisplays;

		/// <summary>
		/// The amounts of the last SetAmounts call; null means nothing is required.
		/// </summary>
		public CurrencyAmount[] CurrentAmounts { get; private set; }

		public void SetAmounts(CurrencyAmount[] amounts)
		{
			CurrentAmounts = amounts;

			for (int i = 0; i < RequirementDisplays.Length; i++)
			{
				bool used = amounts != null && i < amounts.Length;
				RequirementDisplays[i].gameObject.SetActive(used);
				if (used)
				{
					RequirementDisplays[i].SetCurrency(amounts[i]);
				}
			}
		}
	}
}
