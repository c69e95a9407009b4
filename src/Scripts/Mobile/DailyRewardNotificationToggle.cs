/*
 * Binds the base toggle's button to the DailyRewNotifEnabled flag in application data and saves
 * that data on each change.
 */
using Assets.Scripts.Data;

namespace Assets.Scripts.Mobile
{
    public class DailyRewardNotificationToggle : NotificationToggle 
    {
        protected override bool GetToggleState()
        {
            return GlobalData.ApplicationData.DailyRewNotifEnabled;
        }

        protected override void SetToggleState(bool state)
        {
            GlobalData.ApplicationData.DailyRewNotifEnabled = state;
            GlobalData.ApplicationDS.Save();
        }
    }
}
