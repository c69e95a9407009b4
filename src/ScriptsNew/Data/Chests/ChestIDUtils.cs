/*
 * Converts chest IDs and secondary IDs to and from their string names through two lookup arrays
 * indexed by the enums' integer values. The enum-to-string methods index the arrays directly, and
 * the string-to-enum methods search them with Array.IndexOf and fall back to Undefined for unknown
 * strings.
 */
using System;
using Assets.Scripts.Objects.Chests;

namespace Assets.ScriptsNew.Data.Chests
{
    public class ChestIDUtils
    {
        public static string Undefined = "UNDEF";

        public static string Wooden = "Wooden";
        public static string Silver = "Silver";
        public static string Gold = "Gold";
        public static string Diamond = "Diamond";

        public static string Base = "Base";
        public static string Free = "Free";
        public static string Better = "Better";
        public static string Best = "Best";
        public static string Worse = "Worse";
        public static string Worst = "Worst";
        public static string Shop = "Shop";
        public static string Special_1 = "Special_1";
        public static string Special_2 = "Special_2";
        public static string Special_3 = "Special_3";

        /// <summary>
        /// The array order must match the enum values, since an index and an enum value are used in
        /// place of each other. Static initializers run in text order, so these arrays must stay
        /// below the strings. They copy the string values once, so later assignments to the public
        /// fields don't change lookups.
        /// </summary>
        private static readonly string[] ChestIDStrings = { Undefined, Wooden, Silver, Gold, Diamond };
        private static readonly string[] ChestSecondaryIDStrings = { Undefined, Base, Free, Better, Best, Worse, Worst, Shop, Special_1, Special_2, Special_3 };

        /// <summary>
        /// An enum value outside the array's range throws IndexOutOfRangeException.
        /// </summary>
        public static string ChestIDToString(ChestID chestID)
        {
            return ChestIDStrings[(int)chestID];
        }

        public static string ChestSecondaryIDToString(ChestSecondaryID chestSecondaryID)
        {
            return ChestSecondaryIDStrings[(int)chestSecondaryID];
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "wooden" or null returns Undefined. Example:
        /// "Gold" sits at index 3 and returns (ChestID)3.
        /// </summary>
        public static ChestID ChestStringToID(string chest)
        {
            int index = Array.IndexOf(ChestIDStrings, chest);

            if (index < 0)
                return ChestID.Undefined;

            return (ChestID)index;
        }

        public static ChestSecondaryID ChestSecondaryStringToID(string chestSecondary)
        {
            int index = Array.IndexOf(ChestSecondaryIDStrings, chestSecondary);

            if (index < 0)
                return ChestSecondaryID.Undefined;

            return (ChestSecondaryID)index;
        }
    }
}
