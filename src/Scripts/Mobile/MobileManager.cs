/*
 * Singleton entry point for mobile services. It holds the scene's NotificationsManager and a match
 * count for interstitial ads. It forwards rewarded-video readiness, the result signal and show
 * requests to the AAdsManager singleton, so callers never reach the ads manager directly.
 */
using Assets.Scripts.Core;
using DorlaVia.Adverts;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Mobile
{
	public class MobileManager : Singleton<MobileManager>
    {
        public NotificationsManager NotificationsManager;
        public int MatchesPlayedForInterstitial;

        /// <summary>
        /// The rewarded videos of the ads manager: ready state, result (video id, completed) and
        /// showing.
        /// </summary>
        public bool IsRewardedVideoReady
        {
            get { return Singleton<AAdsManager>.Instance.IsRewardedVideoReady; }
        }

        public Signal<string, bool> OnRewardedVideoCompletedSignal
        {
            get { return Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal; }
        }

        public bool ShowRewardedVideoIfReady(string videoID)
        {
            return Singleton<AAdsManager>.Instance.ShowRewardedVideoIfReady(videoID);
        }
    }
}
