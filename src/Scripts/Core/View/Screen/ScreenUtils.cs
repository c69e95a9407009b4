using System;

namespace Assets.Scripts.Core.View.Screen
{
    /// <summary>
    /// Maps ScreenID enum values to string ids. The order of ScreenIDStrings must follow the
    /// ScreenID enum order, because both directions use the array index.
    /// </summary>
    public class ScreenUtils
    {
        /// <summary>
        /// Screen string id's used for mapping the 
        /// controller names in general and view names
        /// used for identifying the prefabs.
        /// This way you can swap a screen against 
        /// a customized one.
        /// </summary>
        public static string Menu = ScreenIDs.MENU_SCREEN;

        public static string Level = ScreenIDs.LEVEL_SCREEN;

        public static string Campaign = ScreenIDs.CAMPAIGN_SCREEN;

        public static string Album = ScreenIDs.ALBUM_SCREEN;

        public static string Stadium = ScreenIDs.STADIUM_SCREEN;

        public static string Rewards = ScreenIDs.REWARDS_SCREEN;

        public static string Championship = ScreenIDs.CHAMPIONSHIP_SCREEN;

        public static string Undefined = "UNDEF";


        /// <summary>
        /// Returns null for an index past the end of the array. A negative value from a cast would
        /// throw rather than return null.
        /// </summary>
        public static string ToStringID(ScreenID screenEnumID)
        {
            int index = (int)screenEnumID;
            if (index < ScreenIDStrings.Length)
            {
                return ScreenIDStrings[index];
            }
            return null;
        }

        /// <summary>
        /// The static fields are declared above this array, so they are already set when the array
        /// is filled.
        /// </summary>
        private static readonly string[] ScreenIDStrings =
        {
            Menu,
            Level,
            Campaign,
            Album,
            Stadium,
            Rewards,
            Championship,
            Undefined
        };

        /// <summary>
        /// An unknown string, or null, maps to ScreenID.Undefined.
        /// </summary>
        public static ScreenID ScreenIDToEnum(string screenStringID)
        {
            int index = Array.IndexOf(ScreenIDStrings, screenStringID);
            if (index < 0)
            {
                return ScreenID.Undefined;
            }
            return (ScreenID)index;
        }
    }
}
