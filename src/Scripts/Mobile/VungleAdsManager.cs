/*
 * Wraps the Vungle SDK for rewarded videos: it initializes the SDK, forwards pause and resume, and
 * relays SDK events through two lazily created signals. Enabled gates initialization, event
 * subscription and pause handling, but IsRewardedVideoAvailable and ShowRewardedVideoIfReady call
 * the SDK without checking it. Listeners get a signal through its property. SDK events that arrive
 * before any caller has read that property are dropped, because the backing field is still null.
 */
using UnityEngine;


namespace Assets.Scripts.Mobile
{
    public class VungleAdsManager : MonoBehaviour
    {
        public bool Enabled;

        public string AndroidAppID;
        public string IosAppID = string.Empty;

        public bool RestrictOrientation;
        public VungleAdOrientation IOSOrientation;

        [Header("Additional Settings")]
        public bool EnableSound = true;
        
        private strange.extensions.signal.impl.Signal<bool> _onRewardedVideoLoadedSignal;
        public strange.extensions.signal.impl.Signal<bool> OnRewardedVideoLoadedSignal
        {
            get
            {
                if (_onRewardedVideoLoadedSignal == null)
                {
                    _onRewardedVideoLoadedSignal = new strange.extensions.signal.impl.Signal<bool>();
                }

                return _onRewardedVideoLoadedSignal;
            }
        }

        private strange.extensions.signal.impl.Signal<bool> _onRewardedVideoCompletedSignal;
        public strange.extensions.signal.impl.Signal<bool> OnRewardedVideoCompletedSignal
        {
            get
            {
                if (_onRewardedVideoCompletedSignal == null)
                {
                    _onRewardedVideoCompletedSignal = new strange.extensions.signal.impl.Signal<bool>();
                }

                return _onRewardedVideoCompletedSignal;
            }
        }

        private void Start()
        {
            if (!Enabled)
            {
                return;
            }

            Vungle.init(AndroidAppID, IosAppID, string.Empty);
        }

        private void OnEnable()
        {
            if (!Enabled)
            {
                return;
            }

            // The Vungle events are static, so they are removed again in OnDisable to keep a
            // disabled component from receiving them.
            Vungle.onAdStartedEvent += onAdStartedEvent;
            Vungle.onAdFinishedEvent += OnAdFinishedEvent;
            Vungle.adPlayableEvent += AdPlayableEvent;
        }

        private void OnDisable()
        {
            if (!Enabled)
            {
                return; 
            }

            Vungle.onAdStartedEvent -= onAdStartedEvent;
            Vungle.onAdFinishedEvent -= OnAdFinishedEvent;
            Vungle.adPlayableEvent -= AdPlayableEvent; 
        }

        /// <summary>
        /// Unity calls this with true when the app pauses and false when it resumes; each value
        /// goes to the matching SDK call.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!Enabled)
            {
                return; 
            }

            if (pauseStatus)
            {
                Vungle.onPause();
            }
            else
            {
                Vungle.onResume();
            }
        }

        public bool IsRewardedVideoAvailable()
        {
            return Vungle.isAdvertAvailable();
        }

        /// <summary>
        /// Returns false without playing when no ad is ready. Otherwise it starts playback with the
        /// options below and returns true before the ad has finished.
        /// </summary>
        public bool ShowRewardedVideoIfReady(string placement = null)
        {
            if (!IsRewardedVideoAvailable())
            {
                return false;
            }
            var options = new System.Collections.Generic.Dictionary<string, object>();
            // Every ad played through this method is marked as incentivized.
            options["incentivized"] = true;

            // With RestrictOrientation set, matchVideo is turned on and autoRotate off.
            if (RestrictOrientation)
            {
                options["matchVideo"] = true;
                options["autoRotate"] = false;
            }

            // A null or empty placement leaves the key out of the options.
            if (!string.IsNullOrEmpty(placement))
            {
                options["placement"] = placement;
            }

            Vungle.playAdWithOptions(options);

            return true;
        }

        void onAdStartedEvent()
        {
        }

        private void OnAdFinishedEvent(AdFinishedEventArgs arg)
        {
            if (_onRewardedVideoCompletedSignal != null)
            {
                // Subscribers receive whether the view was completed.
                _onRewardedVideoCompletedSignal.Dispatch(arg.IsCompletedView);
            }
        }

        private void AdPlayableEvent(bool playable)
        {
            if (_onRewardedVideoLoadedSignal != null)
            {
                // Subscribers receive whether an ad is playable.
                _onRewardedVideoLoadedSignal.Dispatch(playable);
            }
        }
    }
}
