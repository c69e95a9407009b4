/*
 * Adapts the VungleAdsManager on the same object to the AAdsManager interface: rewarded video
 * readiness, showing and results go through Vungle, while interstitials are asked of Chartboost by
 * location. OnEnable subscribes through _vungle, which only Initialize sets. The video ID given to
 * ShowRewardedVideoIfReady is held until Vungle reports completion, then dispatched with the
 * result.
 */
using ChartboostSDK;
using DorlaVia.Adverts;
using UnityEngine;

namespace Assets.Scripts.Mobile
{
    /// <summary>
    /// The AAdsManager of the game, on Vungle through the VungleAdsManager beside it. Vungle
    /// offers rewarded videos only; interstitials come from Chartboost, which ChartboostController
    /// starts and answers.
    /// </summary>
    [RequireComponent(typeof(VungleAdsManager))]
    public class VungleAdverts : AAdsManager
    {
        private VungleAdsManager _vungle;

        /// <summary>
        /// The id of the video being watched, given back with its result.
        /// </summary>
        private string _currentVideoID;

        protected VungleAdverts()
        {
        }

        #region MonoBehaviour Implementation

        protected override void Initialize()
        {
            base.Initialize();
            _vungle = GetComponent<VungleAdsManager>();
        }

        private void OnEnable()
        {
            _vungle.OnRewardedVideoLoadedSignal.AddListener(OnVideoLoaded);
            _vungle.OnRewardedVideoCompletedSignal.AddListener(OnVideoCompleted);
        }

        private void OnDisable()
        {
            // Mirrors OnEnable, so a disabled manager forwards no Vungle signals.
            _vungle.OnRewardedVideoLoadedSignal.RemoveListener(OnVideoLoaded);
            _vungle.OnRewardedVideoCompletedSignal.RemoveListener(OnVideoCompleted);
        }

        #endregion MonoBehaviour Implementation

        #region AAdsManager Implementation

        public override bool IsRewardedVideoReady
        {
            get { return _vungle.IsRewardedVideoAvailable(); }
        }

        public override bool ShowRewardedVideoIfReady(string videoID)
        {
            // Stored before showing so that OnVideoCompleted can report it; a second call before
            // completion overwrites it.
            _currentVideoID = videoID;
            return _vungle.ShowRewardedVideoIfReady();
        }

        public override bool ShowInterstitialIfReady(string adTag)
        {
            // The ad tag is used as the Chartboost location name; with no interstitial ready
            // there, nothing is shown and false is returned.
            CBLocation location = CBLocation.locationFromName(adTag);
            if (!Chartboost.hasInterstitial(location))
            {
                return false;
            }

            Chartboost.showInterstitial(location);
            return true;
        }

        #endregion AAdsManager Implementation

        #region Signal Callbacks

        private void OnVideoLoaded(bool available)
        {
            OnRewardedVideoAvailabilityChangeSignal.Dispatch(available);
        }

        private void OnVideoCompleted(bool completed)
        {
            // Carries the ID of the last ShowRewardedVideoIfReady call, whether or not that show
            // succeeded.
            OnRewardedVideoResultSignal.Dispatch(_currentVideoID, completed);
        }

        #endregion Signal Callbacks
    }
}
