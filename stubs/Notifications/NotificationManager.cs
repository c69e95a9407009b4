// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): schedules nothing on a device, keeps a list of what is scheduled and prints each as "[Notification] ...".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>What a scheduled notification shows and when.</summary>
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
        public Color LightColor = Color.white;

        /// <summary>
        /// A NotificationIcon. Its enum (like NotificationExecuteMode) is defined in src/, which this
        /// assembly cannot see, so the field holds it boxed: read it back with (NotificationIcon).
        /// </summary>
        public Enum SmallIcon;

        public string LargeIcon;

        /// <summary>A NotificationExecuteMode, boxed (see SmallIcon).</summary>
        public Enum ExecuteMode;
        public string CallbackData;
    }

    /// <summary>The notification that launched the app: its id and its callback data.</summary>
    public class NotificationCallback
    {
        public int Id;
        public string Data;
    }

    public static class NotificationManager
    {
        /// <summary>Notifications scheduled since the last CancelAll, oldest first.</summary>
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        /// <summary>
        /// What GetNotificationCallback returns: null (the app was not opened from a notification)
        /// unless a test sets one.
        /// </summary>
        public static NotificationCallback LaunchCallback { get; set; }

        /// <summary>Schedules the notification (replacing one with the same Id) and returns its Id.</summary>
        public static int SendCustom(NotificationParams notificationParams)
        {
            if (notificationParams == null)
            {
                throw new ArgumentNullException(nameof(notificationParams));
            }

            Scheduled.RemoveAll(p => p.Id == notificationParams.Id);
            Scheduled.Add(notificationParams);
            Console.WriteLine("[Notification] in " + (long)notificationParams.Delay.TotalSeconds + " s: " + notificationParams.Title + " / " + notificationParams.Message);
            return notificationParams.Id;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }

        public static NotificationCallback GetNotificationCallback()
        {
            return LaunchCallback;
        }
    }
}
