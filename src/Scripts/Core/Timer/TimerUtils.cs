using System;

namespace Assets.Scripts.Core.Timer
{
    public static class TimerUtils
    {
        /// <summary>
        /// Seconds from now until the next time the UTC clock shows utcHour:00; at that very
        /// moment it is a whole day. E.g. at 22:30 UTC, hour 6 gives 7.5 hours.
        /// </summary>
        public static float GetExpirationDurationForUtcHour(int utcHour, DateTime now)
        {
            DateTime utcNow = now.Kind == DateTimeKind.Local ? now.ToUniversalTime() : now;
            DateTime next = utcNow.Date.AddHours(utcHour);

            if (next <= utcNow)
            {
                next = next.AddDays(1);
            }

            return (float)(next - utcNow).TotalSeconds;
        }
    }
}
