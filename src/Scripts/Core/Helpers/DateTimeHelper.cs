using System;

namespace Assets.Scripts.Core.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// A time span in its two highest units: "2d 05h", "1h 05m", "4m 09s"; under a minute
        /// only seconds, "9s". Parts of a second count as a whole one, so a countdown never
        /// shows 0s while time is left; a negative time shows as "0s".
        /// </summary>
        public static string TimeToStringHighest2(double seconds)
        {
            long total = (long)Math.Ceiling(Math.Max(0, seconds));

            long days = total / 86400;
            long hours = (total % 86400) / 3600;
            long minutes = (total % 3600) / 60;
            long secs = total % 60;

            if (days > 0)
            {
                return string.Format("{0}d {1:00}h", days, hours);
            }

            if (hours > 0)
            {
                return string.Format("{0}h {1:00}m", hours, minutes);
            }

            if (minutes > 0)
            {
                return string.Format("{0}m {1:00}s", minutes, secs);
            }

            return string.Format("{0}s", secs);
        }
    }
}
