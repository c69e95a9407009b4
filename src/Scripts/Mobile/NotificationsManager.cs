/*
 * Schedules local notifications while the app is in the background and cancels them when it
 * returns. When the app is paused, each base notification is sent with its configured delay.
 * Dynamic notifications are sent only if the player enabled them, with delays taken from running
 * game timers. On start or resume, Awake cancels all pending notifications and reads the callback
 * of any notification the app was opened through. It matches that callback's id against the
 * configured notifications to pick ClickReward, and logs the callback to analytics.
 */
using System;
using Assets.Scripts.Core;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Data;
using Assets.Scripts.Data.ConditionalReward;
using Assets.Scripts.Localization;
using Assets.Scripts.Objects.Buldings;
using Assets.Scripts.Screens.StadiumScreen;
using Assets.Scripts.Timers;
using Assets.Scripts.Utils.Analytics;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

namespace Assets.Scripts.Mobile
{
	public class NotificationsManager : MonoBehaviour
	{
	    /// <summary>
	    /// Notifications with a fixed delay, all sent on every pause. Their ids are also matched
	    /// against an incoming callback to choose ClickReward.
	    /// </summary>
	    public BaseNotification[] BaseNotifications;

        [Space(10)]
        public DynamicNotification StadiumUpdateNotification;

	    [Header("Daily Reward")] 
        public long DailyRewardOpenedTicks;
	    public DynamicNotification DailyRewardNotification;
		
		[Header("Free Chest")]
		public string FreeChestFirstTimerID;
	    public string FreeChestSecondTimerID;
        public DynamicNotification FreeChestFirstNotification;
        public DynamicNotification FreeChestSecondNotification;

		[Header("Chest Opening")]
		public string ChestOpeningTimerID;
        public DynamicNotification ChestOpeningNotification;
		
		[Header("Free Shop Coins")]
        public DynamicNotification FreeShopCoinsNotification;

	    [Space(10)]
	    public MultiReward ClickReward;
        private NotificationCallback _notificationCallback;

	    public NotificationCallback NotificationCallback
	    {
	        get { return _notificationCallback; }
	    }

	    /// <summary>
	    /// Also called on resume from OnApplicationPause, so cancelling and reading the callback
	    /// happen at both launch and return.
	    /// </summary>
	    public void Awake()
		{
	        ReInit();
	        
	        // A callback is present only when the notification library reports one. Without one,
	        // nothing is matched or logged.
	        if (_notificationCallback != null)
	        {
	            for (int i = 0; i < BaseNotifications.Length; i++)
	            {
	                BaseNotification notification = BaseNotifications[i];
	                if (notification.UniqueID == _notificationCallback.Id)
	                {
	                    ClickReward = notification.ClickReward;
	                    break;
	                }
	            }

	            // Base notifications are searched first; the daily reward notification is the only
	            // dynamic one checked as a fallback.
	            if (ClickReward == null)
	            {
                    if (DailyRewardNotification.UniqueID == _notificationCallback.Id)
                    {
                        ClickReward = DailyRewardNotification.ClickReward;
                    }
                }
	            // Reads the callback through the MobileManager singleton's reference rather than
	            // this instance.
	            Singleton<GAWrapper>.Instance.LogNotificationCallback(Singleton<MobileManager>.Instance.NotificationsManager.NotificationCallback.Data);
	        }
	    }

        public void OnApplicationPause(bool paused)
        {
            // Pending notifications live only while the app is paused, because resuming calls
            // Awake, which cancels them all.
            if (paused)
            {
                ReapplyNotifications();
            }
            else
            {
                Awake();
            }
        }

        private void ReInit()
        {
            // Cancelling comes before reading the callback. The callback read afterwards belongs
            // to the notification that opened the app.
            NotificationManager.CancelAll();

            _notificationCallback = NotificationManager.GetNotificationCallback();
        }

        private void ReapplyNotifications()
        {
            if (BaseNotifications != null)
            {
                for (int i = 0; i < BaseNotifications.Length; i++)
                {
                    NotificationManager.SendCustom(GetNotificationParams(BaseNotifications[i]));
                }
            }

            // Sent only while the daily timer is running. Its delay is the timer's remaining time,
            // so 3600 seconds left fires one hour after pausing.
            if (GlobalData.ApplicationData.DailyRewNotifEnabled)
            {
                TimerController timerController = DailyRewardsMgr.DailyTimer;
                if (timerController.State == TimerController.TimerState.Running)
                {
                    NotificationParams np = GetNotificationParams(DailyRewardNotification);

                    np.Delay = TimeSpan.FromSeconds(timerController.GetRemainingTimeInSeconds());

                    NotificationManager.SendCustom(np);
                }
            }
			if (GlobalData.ApplicationData.StadiumNotifEnabled)
			{
				// A running stadium timer's Param names a building. Its translated name is
				// prepended directly to the translated message, with no separator added here.
				TimerInfoSO timerInfo = TimerManager.Instance.tm.GetRunningTimerInfo(StadiumController.StadiumTimerID);
                if (timerInfo != null)
                {
                    NotificationParams stadiumUpdateNp = GetNotificationParams(StadiumUpdateNotification);
                    stadiumUpdateNp.Delay = TimeSpan.FromSeconds(TimerManager.Instance.tm.GetTimerExpirationDuration(timerInfo));

                    var building = TownManager.Instance.GetBuilding(BuildingUtils.ToEnum(timerInfo.Param));
                    var buildingName = building.Name.GetTranslation();
                    stadiumUpdateNp.Message = buildingName + stadiumUpdateNp.Message;

                    NotificationManager.SendCustom(stadiumUpdateNp);
                }
	        }
			if (GlobalData.ApplicationData.FreeChestNotifEnabled)
			{
				// The two free-chest timers are checked independently, so zero, one or two
				// notifications may be scheduled.
				TimerInfoSO timerInfo;
				if (!string.IsNullOrEmpty(FreeChestFirstTimerID))
				{
					timerInfo = TimerManager.Instance.tm.GetRunningTimerInfo(FreeChestFirstTimerID);
					if (timerInfo != null)
					{
						NotificationParams freeChestNp = GetNotificationParams(FreeChestFirstNotification);
						freeChestNp.Delay = TimeSpan.FromSeconds(TimerManager.Instance.tm.GetTimerExpirationDuration(timerInfo));

						NotificationManager.SendCustom(freeChestNp);
					}
				}
                
				if (!string.IsNullOrEmpty(FreeChestSecondTimerID))
				{
					timerInfo = TimerManager.Instance.tm.GetRunningTimerInfo(FreeChestSecondTimerID);
					if (timerInfo != null)
					{
						NotificationParams freeChestNp = GetNotificationParams(FreeChestSecondNotification);
						freeChestNp.Delay = TimeSpan.FromSeconds(TimerManager.Instance.tm.GetTimerExpirationDuration(timerInfo));

						NotificationManager.SendCustom(freeChestNp);
					}
				}
			}
			if (GlobalData.ApplicationData.ChestOpeningNotifEnabled && !string.IsNullOrEmpty(ChestOpeningTimerID))
			{
				TimerInfoSO timerInfo = TimerManager.Instance.tm.GetRunningTimerInfo(ChestOpeningTimerID);
				if (timerInfo != null)
				{
					NotificationParams chestOpeningNp = GetNotificationParams(ChestOpeningNotification);
					chestOpeningNp.Delay = TimeSpan.FromSeconds(TimerManager.Instance.tm.GetTimerExpirationDuration(timerInfo));

					NotificationManager.SendCustom(chestOpeningNp);
				}
			}
			// Uses the timer id defined on FreeOfferTimerController instead of a field on this
			// component.
			if (GlobalData.ApplicationData.FreeShopCoinsNotifEnabled && !string.IsNullOrEmpty(FreeOfferTimerController.FreeOfferTimerID))
			{
				TimerInfoSO timerInfo = TimerManager.Instance.tm.GetRunningTimerInfo(FreeOfferTimerController.FreeOfferTimerID);
				if (timerInfo != null)
				{
					NotificationParams freeShopCoinsNp = GetNotificationParams(FreeShopCoinsNotification);
					freeShopCoinsNp.Delay = TimeSpan.FromSeconds(TimerManager.Instance.tm.GetTimerExpirationDuration(timerInfo));

					NotificationManager.SendCustom(freeShopCoinsNp);
				}
			}
        }
        
        /// <summary>
        /// Builds parameters from a base notification, using its configured DelayInSeconds as the
        /// delay and its string id as callback data.
        /// </summary>
        private NotificationParams GetNotificationParams(BaseNotification baseNotification)
        {
            return new NotificationParams
            {
                Id = baseNotification.UniqueID,
                Delay = TimeSpan.FromSeconds(baseNotification.DelayInSeconds),
                Title = baseNotification.TitleTerm.GetTranslation(),
                Message = baseNotification.MessageTerm.GetTranslation(),
                Sound = baseNotification.Sound,
                Vibrate = baseNotification.Vibrate,
                Light = baseNotification.Light,
                LightColor = baseNotification.LightColor,
                SmallIcon = baseNotification.SmallIcon,
                LargeIcon = baseNotification.LargeIcon,
                ExecuteMode = baseNotification.ExecuteMode,
                CallbackData = baseNotification.UniqueStringID,
            };
        }

        /// <summary>
        /// Same mapping as the base overload but without a delay, which each caller in
        /// ReapplyNotifications sets afterwards.
        /// </summary>
        private NotificationParams GetNotificationParams(DynamicNotification dynamicNotification)
        {
            return new NotificationParams
            {
                Id = dynamicNotification.UniqueID,
                Title = dynamicNotification.TitleTerm.GetTranslation(),
                Message = dynamicNotification.MessageTerm.GetTranslation(),
                Sound = dynamicNotification.Sound,
                Vibrate = dynamicNotification.Vibrate,
                Light = dynamicNotification.Light,
                LightColor = dynamicNotification.LightColor,
                SmallIcon = dynamicNotification.SmallIcon,
                LargeIcon = dynamicNotification.LargeIcon,
                ExecuteMode = dynamicNotification.ExecuteMode,
                CallbackData = dynamicNotification.UniqueStringID,
            };
        }

        private static bool ButtonPressed(string message)
        {
            // Draws an immediate-mode button as wide as the screen and a fifth of its height,
            // returning true when clicked.
            return GUILayout.Button(message, GUILayout.Height(Screen.height * 0.2f), GUILayout.Width(Screen.width));
        }
    }
}
