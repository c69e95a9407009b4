using Assets.Scripts.Core;

namespace Assets.Scripts.Mobile
{
	public class MobileManager : Singleton<MobileManager>
    {
        public NotificationsManager NotificationsManager;
        public int MatchesPlayedForInterstitial;
    }
}
