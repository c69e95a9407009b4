/*
 * Turns a remaining time into skip costs: a diamond price, from whole hours plus a tier for the
 * leftover minutes, and a capped time value for a video skip.
 */
using UnityEngine;

namespace Assets.Scripts.Timers
{
	public class TimerConstants
	{
		/// <summary>
		/// Rounds seconds up to whole minutes and charges 10 per full hour, then adds 1 to 8 by
		/// tier of leftover minutes. Example: 3725 s is 63 minutes, giving 10 for the hour plus 1
		/// for 3 minutes = 11. 0 s still costs 1, and exactly 3600 s costs 11.
		/// </summary>
		public static int DiamondPriceForTimeSkip(int timeInSeconds)
		{
			int diamondPrice = 0;
			int minutes = Mathf.CeilToInt(timeInSeconds / 60f);

			//hours
			if (minutes >= 60)
			{
				int hours = minutes / 60;
				minutes = minutes - hours * 60;
				diamondPrice += hours * 10;
			}

			//minutes
			if (minutes >= 50)
			{
				diamondPrice += 8;
			}
			else if (minutes >= 40)
			{
				diamondPrice += 6;
			}
			else if (minutes >= 30)
			{
				diamondPrice += 5;
			}
			else if (minutes >= 20)
			{
				diamondPrice += 4;
			}
			else if (minutes >= 10)
			{
				diamondPrice += 3;
			}
			else if (minutes >= 5)
			{
				diamondPrice += 2;
			}
			else
			{
				diamondPrice += 1;
			}

			return diamondPrice;
		}

		public static int DiamondPriceForTimeSkip(double timeInSeconds)
		{
			// Truncates to whole seconds before the minute rounding, so 59.9 s counts as 59 s,
			// which still rounds up to 1 minute and costs 1.
			return DiamondPriceForTimeSkip((int)timeInSeconds);
		}


		/// <summary>
		/// Up to 60 whole minutes the full time is returned. Beyond that a fixed value is picked by
		/// whole hours: over 18 gives 2 h, over 13 gives 1.5 h, over 10 gives 1 h, over 5 gives 45
		/// min, otherwise 30 min. Example: 8 h 20 min is 8 whole hours, so 2700 s, and 61 minutes
		/// gives 1800 s.
		/// </summary>
		public static double TimeValueForVideoSkip(double timeInSeconds)
		{
			int minutes = (int)(timeInSeconds / 60);
			if (minutes <= 60)
			{
				//less than hour
				return timeInSeconds;
			}

			int hours = minutes / 60;
			if (hours > 18)
			{
				return 60 * 60 * 2; //2h
			}
			if (hours > 13)
			{
				return 60 * 60 * 1.5d; //1.5h
			}

			if (hours > 10)
			{
				return 60 * 60 * 1; //1h
			}

			if (hours > 5)
			{
				return 30 * 60 * 1.5d; //45'
			}

			return 30 * 60 * 1; //30'
		}
	}
}
