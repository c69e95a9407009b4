/*
 * Decides whether to open the rate-app window. It returns false when the prompt is switched off,
 * when fewer than MatchesPlayedLimit matches have been played, or when the last showing is too
 * recent. Otherwise it opens RateAppWindow and returns true.
 */
using System;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Core;
using Assets.Scripts.Core.View.Window;

namespace Assets.Scripts.Mobile
{
    public class RateAppUtils
    {
        public static double HoursBetweenDisplay = 0.12;
        public static int MatchesPlayedLimit = 12;

        public static bool OpenWindowIfAppropriate()
        {
            //see if disabled:
            if (ApplicationData.RateAppOff)
                return false;

            //not enough matches played:
            if (StatsData.MatchesPlayed < MatchesPlayedLimit)
                return false;

            //check last date rate app is shown
            long shown = ApplicationData.RateAppLastShown;
            long hoursTicks = TimeSpan.FromHours(HoursBetweenDisplay).Ticks;
            long now = DateTime.UtcNow.Ticks;

            // The check compares raw UTC tick counts. The 0.12-hour default is 432 seconds, or
            // 4,320,000,000 ticks at 100 ns each.
            bool intervalPassed = now - shown > hoursTicks;

            if (!intervalPassed)
                return false;

            Singleton<WindowManager>.Instance.OpenWindow(WindowID.RateAppWindow);

            return true;
        }
    }
}
