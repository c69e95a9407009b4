using Assets.Scripts.Core.Dough;
using UnityEngine;

namespace Assets.Scripts.Objects.Buldings
{
	/// <summary>
	/// The currency each building pays as daily income (the amounts come from
	/// BuildingUpgradeConstant); loaded from Resources by BuildingUtils.
	/// </summary>
	public class BuildingRewardsSO : ScriptableObject
	{
		public CurrencyID StadiumCurrency;
		public CurrencyID HospitalCurrency;
		public CurrencyID MarketplaceCurrency;
		public CurrencyID AcademyCurrency;
		public CurrencyID FactoryCurrency;
		public CurrencyID HotelCurrency;
		public CurrencyID BrickyardCurrency;
		public CurrencyID CinemaCurrency;
	}
}
