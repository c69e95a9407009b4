using Assets.Scripts.Core;
using strange.extensions.signal.impl;

namespace DorlaVia.Adverts
{
    /// <summary>
    /// The game's one way to the ad networks: rewarded videos, each shown under a video id that
    /// comes back with its result, and interstitials. A subclass for the network in use is put
    /// in the scene.
    /// </summary>
    public abstract class AAdsManager : Singleton<AAdsManager>
    {
        #region Signals

        private readonly Signal<bool> _onRewardedVideoAvailabilityChangeSignal = new Signal<bool>();
        private readonly Signal<string, bool> _onRewardedVideoResultSignal = new Signal<string, bool>();

        /// <summary>
        /// Raised with true when a rewarded video becomes ready and with false when none is.
        /// </summary>
        public Signal<bool> OnRewardedVideoAvailabilityChangeSignal
        {
            get { return _onRewardedVideoAvailabilityChangeSignal; }
        }

        /// <summary>
        /// Raised when a rewarded video ends: the video id it was shown with, and true when it was
        /// watched to the end (the reward is earned).
        /// </summary>
        public Signal<string, bool> OnRewardedVideoResultSignal
        {
            get { return _onRewardedVideoResultSignal; }
        }

        #endregion Signals

        #region Rewarded video

        public abstract bool IsRewardedVideoReady { get; }

        /// <summary>
        /// Shows a rewarded video under that id if one is ready; false, showing nothing, otherwise.
        /// </summary>
        public abstract bool ShowRewardedVideoIfReady(string videoID);

        #endregion Rewarded video

        #region Interstitial

        /// <summary>
        /// Shows an interstitial ad if one is ready; false, showing nothing, otherwise.
        /// </summary>
        public abstract bool ShowInterstitialIfReady(string adTag);

        #endregion Interstitial
    }
}
