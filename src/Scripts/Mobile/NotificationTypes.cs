/*
 * Declares two serializable notification settings classes that can be edited in the inspector:
 * integer and string IDs, I2 term selectors for title and message, sound, vibration, light colour,
 * small and large icons, execution mode and a ClickReward. BaseNotification adds DelayInSeconds,
 * and DynamicNotification has the same fields without it.
 */
using System;
using Assets.Scripts.Data.ConditionalReward;
using Assets.Scripts.Utils.I2Utils;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

namespace Assets.Scripts.Mobile
{
    [Serializable]
    public class BaseNotification
    {        
        public int UniqueID;
        public string UniqueStringID;
        public int DelayInSeconds;

        public I2TermSelector TitleTerm;
        public I2TermSelector MessageTerm;

        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
        public Color LightColor = Color.red;
        public NotificationIcon SmallIcon = NotificationIcon.Dollar;
        public string LargeIcon = "app_icon";
        public NotificationExecuteMode ExecuteMode = NotificationExecuteMode.Exact;        

        public MultiReward ClickReward;
    }

    [Serializable]
    public class DynamicNotification
    {        
        public int UniqueID;
        public string UniqueStringID;

        public I2TermSelector TitleTerm;
        public I2TermSelector MessageTerm;

        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
        public Color LightColor = Color.red;
        public NotificationIcon SmallIcon = NotificationIcon.Dollar;
        public string LargeIcon = "app_icon";
        public NotificationExecuteMode ExecuteMode = NotificationExecuteMode.Exact;

        public MultiReward ClickReward;
    }
}
