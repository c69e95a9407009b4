using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.Core.Helpers
{
    public static class ColorHelper
    {
        /// <summary>
        /// A colour from hex digits "RRGGBB" or "RRGGBBAA" (a leading '#' is allowed); without
        /// alpha the colour is opaque. Text that is no such colour gives white.
        /// </summary>
        public static Color ConvertStringToColor(string hex)
        {
            if (hex == null)
            {
                return Color.white;
            }

            hex = hex.TrimStart('#');
            uint value;

            if ((hex.Length != 6 && hex.Length != 8)
                || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return Color.white;
            }

            if (hex.Length == 6)
            {
                value = (value << 8) | 0xFF;
            }

            return new Color(
                ((value >> 24) & 0xFF) / 255f,
                ((value >> 16) & 0xFF) / 255f,
                ((value >> 8) & 0xFF) / 255f,
                (value & 0xFF) / 255f);
        }
    }
}
