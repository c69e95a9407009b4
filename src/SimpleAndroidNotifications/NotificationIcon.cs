/*
 * Notification icons with explicit int values 0 through 19, so each member's number stays fixed
 * even if the list is reordered.
 */
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon : int
    {
        Bell = 0,
        Biohazard = 1,
        Clock = 2,
        Cloud = 3,
        Coin = 4,
        Crown = 5,
        Diamond = 6,
        Dollar = 7,
        Event = 8,
        Gear = 9,
        Heart = 10,
        Message = 11,
        Power = 12,
        Return = 13,
        Save = 14,
        Search = 15,
        Skull = 16,
        Star = 17,
        Sync = 18,
        Wrench = 19,
    }
}
