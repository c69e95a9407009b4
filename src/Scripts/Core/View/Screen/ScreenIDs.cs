/*
 * Scene names used as screen identifiers. They are static fields rather than const, so code can
 * reassign them at runtime.
 */
namespace Assets.Scripts.Core.View.Screen
{
    public class ScreenIDs
    {
        //SCREENS
        public static string MENU_SCREEN = "Menu";
        public static string LEVEL_SCREEN = "Level";
        public static string CAMPAIGN_SCREEN = "Campaign";
        public static string ALBUM_SCREEN = "Album";
        public static string STADIUM_SCREEN = "Stadium";
        public static string REWARDS_SCREEN = "Rewards";
        public static string CHAMPIONSHIP_SCREEN = "Championship";
    }
}
