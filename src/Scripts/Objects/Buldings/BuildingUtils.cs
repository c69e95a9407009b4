using System;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Data;
using Assets.Scripts.Screens.StadiumScreen;
using UnityEngine;

namespace Assets.Scripts.Objects.Buldings
{
	/// <summary>
	/// Building levels from the save, daily income per level, and the string form of a BuildingID
	/// that the build timer carries as its param.
	/// </summary>
	public static class BuildingUtils
	{
		public const string BuildingRewardsPath = "Buildings/BuildingRewards";

		private static BuildingRewardsSO _rewards;

		/// <summary>
		/// The timer param of a building: the enum name, e.g. "Brickyard".
		/// </summary>
		public static string ToStringID(BuildingID buildingId)
		{
			return buildingId.ToString();
		}

		/// <summary>
		/// Null, unknown or numeric strings give Undefined.
		/// </summary>
		public static BuildingID ToEnum(string buildingStringId)
		{
			BuildingID buildingId;
			if (string.IsNullOrEmpty(buildingStringId) || char.IsDigit(buildingStringId[0])
			    || !Enum.TryParse(buildingStringId, out buildingId))
			{
				return BuildingID.Undefined;
			}
			return buildingId;
		}

		/// <summary>
		/// 0 means not built yet; Undefined reads as 0.
		/// </summary>
		public static int GetBuildingLevel(BuildingID buildingId)
		{
			BuildingsDataSO data = GlobalData.BuildingsData;
			switch (buildingId)
			{
				case BuildingID.Stadium:
					return data.StadiumLevel;
				case BuildingID.Hospital:
					return data.HospitalLevel;
				case BuildingID.Marketplace:
					return data.MarketplaceLevel;
				case BuildingID.Academy:
					return data.AcademyLevel;
				case BuildingID.Factory:
					return data.FactoryLevel;
				case BuildingID.Hotel:
					return data.HotelLevel;
				case BuildingID.Brickyard:
					return data.BrickyardLevel;
				case BuildingID.Cinema:
					return data.CinemaLevel;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Writes the level into the save object; the caller saves it.
		/// </summary>
		public static void SetBuildingLevel(BuildingID buildingId, int level)
		{
			BuildingsDataSO data = GlobalData.BuildingsData;
			switch (buildingId)
			{
				case BuildingID.Stadium:
					data.StadiumLevel = level;
					break;
				case BuildingID.Hospital:
					data.HospitalLevel = level;
					break;
				case BuildingID.Marketplace:
					data.MarketplaceLevel = level;
					break;
				case BuildingID.Academy:
					data.AcademyLevel = level;
					break;
				case BuildingID.Factory:
					data.FactoryLevel = level;
					break;
				case BuildingID.Hotel:
					data.HotelLevel = level;
					break;
				case BuildingID.Brickyard:
					data.BrickyardLevel = level;
					break;
				case BuildingID.Cinema:
					data.CinemaLevel = level;
					break;
			}
		}

		public static int GetMaxLevel(BuildingID buildingId)
		{
			switch (buildingId)
			{
				case BuildingID.Hospital:
					return BuildingUpgradeConstant.MaxHospitalLevel;
				case BuildingID.Marketplace:
					return BuildingUpgradeConstant.MaxMarketplaceLevel;
				case BuildingID.Academy:
					return BuildingUpgradeConstant.MaxAcademyLevel;
				case BuildingID.Factory:
					return BuildingUpgradeConstant.MaxFactoryLevel;
				case BuildingID.Hotel:
					return BuildingUpgradeConstant.MaxHotelLevel;
				case BuildingID.Brickyard:
					return BuildingUpgradeConstant.MaxBrickyardLevel;
				case BuildingID.Cinema:
					return BuildingUpgradeConstant.MaxCinemaLevel;
				default:
					return BuildingUpgradeConstant.MaxStadiumLevel;
			}
		}

		/// <summary>
		/// The full income of one day at the given level, in the building's currency.
		/// </summary>
		public static CurrencyAmount GetDailyReward(BuildingID buildingId, int level)
		{
			return new CurrencyAmount(GetRewardCurrency(buildingId), BuildingUpgradeConstant.GetDailyRevenue(buildingId, level));
		}

		private static CurrencyID GetRewardCurrency(BuildingID buildingId)
		{
			// Loaded again after an engine reset has destroyed the previous instance.
			if (!_rewards)
			{
				_rewards = Resources.Load<BuildingRewardsSO>(BuildingRewardsPath);
			}

			switch (buildingId)
			{
				case BuildingID.Hospital:
					return _rewards.HospitalCurrency;
				case BuildingID.Marketplace:
					return _rewards.MarketplaceCurrency;
				case BuildingID.Academy:
					return _rewards.AcademyCurrency;
				case BuildingID.Factory:
					return _rewards.FactoryCurrency;
				case BuildingID.Hotel:
					return _rewards.HotelCurrency;
				case BuildingID.Brickyard:
					return _rewards.BrickyardCurrency;
				case BuildingID.Cinema:
					return _rewards.CinemaCurrency;
				default:
					return _rewards.StadiumCurrency;
			}
		}
	}
}
