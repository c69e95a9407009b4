/*
 * Opens Link on pointer down rather than on click. When SendAnalyticsOnClick is set, it logs the
 * click to GAWrapper under LinkID, or under Link when LinkID is null or empty.
 */
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Utils.Analytics;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Core.Utils.WebGLOpenLink
{
    public class OpenLinkCrossPlatformButton : OpenLinkCrossPlatform, IPointerDownHandler
    {
        public bool SendAnalyticsOnClick;

        [ConditionalHide("SendAnalyticsOnClick")]
        public string LinkID;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            OpenLink();
            if (SendAnalyticsOnClick) GALog(string.IsNullOrEmpty(LinkID) ? Link : LinkID);
        }

        protected virtual void GALog(string linkOrID)
        {
            GAWrapper.Instance.LogLinkClick(linkOrID, false);
        }
    }
}
