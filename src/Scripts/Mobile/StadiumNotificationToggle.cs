/*
 * Binds the NotificationToggle base to the stadium notification flag in ApplicationData.
 */
using UnityEngine;
using UnityEngine.UI;
using static Assets.Scripts.Data.GlobalData;

namespace Assets.Scripts.Mobile
{
    public class StadiumNotificationToggle : NotificationToggle
    {
        #region Methods
        protected override bool GetToggleState()
        {
            return ApplicationData.StadiumNotifEnabled;
        }
        protected override void SetToggleState(bool state)
        {
            ApplicationData.StadiumNotifEnabled = state;
            // Saving right after the assignment keeps the stored setting in step with the toggle.
            ApplicationDS.Save();
        }
        #endregion
    }

}
