/*
 * Notification scheduling modes with fixed int values 0, 1 and 2.
 */
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationExecuteMode : int
    {
        Inexact = 0,
        Exact = 1,
        ExactAndAllowWhileIdle = 2
    }
}
