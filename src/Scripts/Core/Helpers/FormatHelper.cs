using System.Globalization;

namespace Assets.Scripts.Core.Helpers
{
    /// <summary>
    /// Short texts for amounts shown in the UI.
    /// </summary>
    public static class FormatHelper
    {
        private static readonly string[] _suffixes = { "K", "M", "B", "T" };

        /// <summary>
        /// Amounts below 10000 are written in full ("9999"); larger ones with a suffix and at most
        /// three digits, cut down rather than rounded so the text never shows more than there is:
        /// 12345 gives "12.3K", 999999 gives "999K", 1500000 gives "1.5M".
        /// </summary>
        public static string FormatLargeNumber(long amount)
        {
            if (amount > -10000 && amount < 10000)
            {
                return amount.ToString(CultureInfo.InvariantCulture);
            }

            string sign = amount < 0 ? "-" : string.Empty;
            // Taken as a decimal so that long.MinValue can be turned positive.
            decimal value = amount < 0 ? -(decimal)amount : amount;

            int suffix = -1;
            while (value >= 1000m && suffix < _suffixes.Length - 1)
            {
                value /= 1000m;
                suffix++;
            }

            // Three digits in all: 12.3, 1.23 or 123.
            decimal scale = value >= 100m ? 1m : value >= 10m ? 10m : 100m;
            decimal shown = decimal.Truncate(value * scale) / scale;

            return sign + shown.ToString("0.##", CultureInfo.InvariantCulture) + _suffixes[suffix];
        }
    }
}
