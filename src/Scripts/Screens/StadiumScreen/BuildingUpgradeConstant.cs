/*
 * Computes building upgrade coin prices, brick prices, durations and daily revenue from
 * per-building base values, level caps and time multipliers. Each public method first copies one
 * building's values into shared static fields (_usedBaseVal, _maxLevel, _usedTimeMultiplier) and
 * then runs a Compute method that reads them. The set and compute steps must therefore stay
 * paired, and calls from several threads would mix values. Prices grow as a sum of the base times
 * each level, times grow linearly with level, and revenue is level times a base that may be scaled
 * by the coin multiplier.
 */
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Screens.StadiumScreen
{
	/// <summary>
	/// All values are public static fields, so changing one at runtime affects every later call.
	/// </summary>
	public class BuildingUpgradeConstant
	{
		// From BALANCING
		public static int BaseStadiumRevenue = 500;
		public static int BaseCinemaRevenue = 250;
		public static int BaseHospitalRevenue = 1;
		public static int BaseBrickyardRevenue = 4;
		public static int BaseMarketplaceRevenue = 500;
		public static int BaseAcademyRevenue = 250;
		public static int BaseFactoryRevenue = 250;
		public static int BaseHotelRevenue = 1;

		public static int BaseStadiumPrice = 500;
		public static int BaseCinemaPrice = 500;
		public static int BaseHospitalPrice = 500;
		public static int BaseBrickyardPrice = 500;
		public static int BaseMarketplacePrice = 500;
		public static int BaseAcademyPrice = 500;
		public static int BaseFactoryPrice = 500;
		public static int BaseHotelPrice = 500;

		/// <summary>
		/// Base values for GetBrickPrice; with 1, the brick cost at level n is 1 + 2 + … + n.
		/// </summary>
		public static int BaseStadiumBrickPrice = 1;
		public static int BaseCinemaBrickPrice = 1;
		public static int BaseHospitalBrickPrice = 1;
		public static int BaseBrickyardBrickPrice = 1;
		public static int BaseMarketplaceBrickPrice = 1;
		public static int BaseAcademyBrickPrice = 1;
		public static int BaseFactoryBrickPrice = 1;
		public static int BaseHotelBrickPrice = 1;

		public static int BaseStadiumTime = 900; // sec = 15 min
		public static int BaseCinemaTime = 900; // sec = 15 min
		public static int BaseHospitalTime = 900; // sec = 15 min
		public static int BaseBrickyardTime = 900; // sec = 15 min
		public static int BaseMarketplaceTime = 900; // sec = 15 min
		public static int BaseAcademyTime = 900; // sec = 15 min
		public static int BaseFactoryTime = 900; // sec = 15 min
		public static int BaseHotelTime = 900; // sec = 15 min

		/// <summary>
		/// Level caps bound the price sum and the level used for time.
		/// </summary>
		public static int MaxStadiumLevel = 50;
		public static int MaxCinemaLevel = 30;
		public static int MaxHospitalLevel = 30;
		public static int MaxBrickyardLevel = 50;
		public static int MaxMarketplaceLevel = 30;
		public static int MaxAcademyLevel = 30;
		public static int MaxFactoryLevel = 30;
		public static int MaxHotelLevel = 30;

		/// <summary>
		/// Applied to every upgrade time except level 1.
		/// </summary>
		public static int StadiumTimeMultiplier = 2;
		public static int CinemaTimeMultiplier = 2;
		public static int HospitalTimeMultiplier = 2;
		public static int BrickyardTimeMultiplier = 2;
		public static int MarketplaceTimeMultiplier = 2;
		public static int AcademyTimeMultiplier = 2;
		public static int FactoryTimeMultiplier = 2;
		public static int HotelTimeMultiplier = 2;

		#region Enums

		/// <summary>
		/// Selects which base value SetImportantVars copies into _usedBaseVal.
		/// </summary>
		private enum PriceMode
		{
			CoinPrice,
			BrickPrice,
			TimePrice
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// These fields are shared between the Set and Compute methods and hold only the values of
		/// the building set last.
		/// </summary>
		private static int _maxLevel;
		private static int _usedBaseVal;
		/// <summary>
		/// Written only in time mode and by ComputeTime for level 1, so outside time calls it keeps
		/// the last time call's value.
		/// </summary>
		private static int _usedTimeMultiplier;

		#endregion

		#region Public Methods

		/// <summary>
		/// Example: Stadium at level 3 gives 3 * 900 * 2 = 5400 seconds; level 1 gives 900.
		/// </summary>
		public static int GetUpgradeTime(BuildingID buildingID, int newLevel)
		{
			SetBasePrice(buildingID, PriceMode.TimePrice);

			return ComputeTime(newLevel);
		}

		/// <summary>
		/// Example: a base of 500 at level 3 gives 500 + 1000 + 1500 = 3000 coins.
		/// </summary>
		public static int GetUpgradePrice(BuildingID buildingID, int newLevel)
		{
			SetBasePrice(buildingID, PriceMode.CoinPrice);

			return ComputePrice(newLevel);
		}

		public static int GetBrickPrice(BuildingID buildingID, int newLevel)
		{
			SetBasePrice(buildingID, PriceMode.BrickPrice);

			return ComputePrice(newLevel);
		}

		/// <summary>
		/// Uses SetBaseRevenue rather than SetBasePrice, so _maxLevel and the time multiplier are
		/// left untouched.
		/// </summary>
		public static int GetDailyRevenue(BuildingID buildingID, int newLevel)
		{
			SetBaseRevenue(buildingID);

			return ComputeDailyRevenue(newLevel);
		}
		#endregion

		#region Private Methods

		private static void SetBasePrice(BuildingID buildingID, PriceMode mode)
		{
			switch (buildingID)
			{
				case BuildingID.Stadium:
					SetImportantVars(mode, BaseStadiumPrice, BaseStadiumBrickPrice, BaseStadiumTime, MaxStadiumLevel, StadiumTimeMultiplier);
					break;
				case BuildingID.Cinema:
					SetImportantVars(mode, BaseCinemaPrice, BaseCinemaBrickPrice, BaseCinemaTime, MaxCinemaLevel, CinemaTimeMultiplier);
					break;
				case BuildingID.Hospital:
					SetImportantVars(mode, BaseHospitalPrice, BaseHospitalBrickPrice, BaseHospitalTime, MaxHospitalLevel, HospitalTimeMultiplier);
					break;
				case BuildingID.Hotel:
					SetImportantVars(mode, BaseHotelPrice, BaseHotelBrickPrice, BaseHotelTime, MaxHotelLevel, HotelTimeMultiplier);
					break;
				case BuildingID.Factory:
					SetImportantVars(mode, BaseFactoryPrice, BaseFactoryBrickPrice, BaseFactoryTime, MaxFactoryLevel, FactoryTimeMultiplier);
					break;
				case BuildingID.Academy:
					SetImportantVars(mode, BaseAcademyPrice, BaseAcademyBrickPrice, BaseAcademyTime, MaxAcademyLevel, AcademyTimeMultiplier);
					break;
				case BuildingID.Brickyard:
					SetImportantVars(mode, BaseBrickyardPrice, BaseBrickyardBrickPrice, BaseBrickyardTime, MaxBrickyardLevel, BrickyardTimeMultiplier);
					break;
				case BuildingID.Marketplace:
					SetImportantVars(mode, BaseMarketplacePrice, BaseMarketplaceBrickPrice, BaseMarketplaceTime, MaxMarketplaceLevel, MarketplaceTimeMultiplier);
					break;
				// Any other building ID falls back to the stadium values.
				default:
					SetImportantVars(mode, BaseStadiumPrice, BaseStadiumBrickPrice, BaseStadiumTime, MaxStadiumLevel, StadiumTimeMultiplier);
					break;
			}
		}

		private static void SetImportantVars(PriceMode mode, int basePrice, int baseBrickPrice, int baseTime, int maxLevel, int timeMultiplier)
		{
			// Time mode is the last branch of the conditional, so any mode other than coin or
			// brick gets baseTime.
			_usedBaseVal = mode == PriceMode.CoinPrice ? basePrice : mode == PriceMode.BrickPrice ? baseBrickPrice : baseTime;
			_maxLevel = maxLevel;
            // Only time mode updates the multiplier, so price calls leave the last time multiplier
            // in place.
            if (mode == PriceMode.TimePrice)
            {
                _usedTimeMultiplier = timeMultiplier;
            }
		}

		private static void SetBaseRevenue(BuildingID buildingID)
		{
			switch (buildingID)
			{
				case BuildingID.Stadium:
					_usedBaseVal = BaseStadiumRevenue;
					// The coin multiplier scales the coin-earning bases only when it is above 1;
					// with 2, Stadium's 500 becomes 1000. Hospital, Hotel, Brickyard and the
					// default stay unscaled.
					if (GlobalData.ApplicationData.CoinsMultiplier > 1)
					{
						_usedBaseVal *= GlobalData.ApplicationData.CoinsMultiplier;
					}
					break;
				case BuildingID.Hospital:
					_usedBaseVal = BaseHospitalRevenue;
					break;
				case BuildingID.Marketplace:
					_usedBaseVal = BaseMarketplaceRevenue;
					if (GlobalData.ApplicationData.CoinsMultiplier > 1)
					{
						_usedBaseVal *= GlobalData.ApplicationData.CoinsMultiplier;
					}
					break;
				case BuildingID.Academy:
					_usedBaseVal = BaseAcademyRevenue;
					if (GlobalData.ApplicationData.CoinsMultiplier > 1)
					{
						_usedBaseVal *= GlobalData.ApplicationData.CoinsMultiplier;
					}
					break;
				case BuildingID.Factory:
					_usedBaseVal = BaseFactoryRevenue;
					if (GlobalData.ApplicationData.CoinsMultiplier > 1)
					{
						_usedBaseVal *= GlobalData.ApplicationData.CoinsMultiplier;
					}
					break;
				case BuildingID.Hotel:
					_usedBaseVal = BaseHotelRevenue;
					break;
				case BuildingID.Brickyard:
					_usedBaseVal = BaseBrickyardRevenue;
					break;
				case BuildingID.Cinema:
					_usedBaseVal = BaseCinemaRevenue;
					if (GlobalData.ApplicationData.CoinsMultiplier > 1)
					{
						_usedBaseVal *= GlobalData.ApplicationData.CoinsMultiplier;
					}
					break;
				// Unknown IDs use the stadium base without the coin multiplier.
				default:
					_usedBaseVal = BaseStadiumRevenue;
					break;
			}
		}

		/// <summary>
		/// Computes the actual price of the upgrade
		/// </summary>
		/// <param name="level">Level.</param>
		private static int ComputePrice (int level)
		{
			int price = 0;

			// Sums base * i from i = 1 and stops when i equals level. A level that never matches
			// (0, negative or above the cap) sums through the limit: for Stadium that is 500 * (1
			// + … + 50) = 637500.
			int limit = MathHelper.Limit(_maxLevel, 1, _maxLevel);
			for (int i = 1; i <= limit; i++)
			{
				price += (_usedBaseVal * i);
				if (level == i)
				{
					break;
				}
			}		
			return price;
		}

		/// <summary>
		/// Computes the time necessary to upgrade a building
		/// </summary>
		/// <returns>The time.</returns>
		/// <param name="level">Level.</param>
		private static int ComputeTime(int level)
		{
			// The level is passed through MathHelper.Limit with 1 and _maxLevel before use, so
			// levels above the cap take the cap's time.
			level = MathHelper.Limit(level, 1, _maxLevel);
			// Writing 1 into the shared multiplier lasts only until the next GetUpgradeTime, which
			// reloads it through SetImportantVars.
			if (level == 1)
			{
				_usedTimeMultiplier = 1;	// the initial upgrade takes only the base time
			}
			return level * _usedBaseVal * _usedTimeMultiplier;
		}

		/// <summary>
		/// Computes the daily revenue
		/// </summary>
		/// <returns>The daily revenue.</returns>
		/// <param name="level">Level.</param>
		private static int ComputeDailyRevenue(int level)
		{
			// Revenue is linear in level and the level is not limited: Cinema at level 4 with a
			// coin multiplier of 2 earns 4 * 500 = 2000.
			return level * _usedBaseVal;
		}
		#endregion
	}
}
