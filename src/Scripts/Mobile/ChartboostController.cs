/*
 * Initializes the Chartboost SDK with auto-caching on and subscribes this component to the SDK's
 * static ad events. SetupDelegates, called from OnEnable, attaches every handler, and OnDisable
 * detaches the same set, so repeated enabling and disabling does not stack duplicate
 * subscriptions. Three should-display callbacks return fixed flags that decide whether the SDK may
 * show interstitials, the more-apps page and rewarded videos; the other handlers take no action.
 * Initialization happens once in Start, using the Android app id and signature.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ChartboostSDK;

namespace Assets.Scripts.Mobile
{
    public class ChartboostController : MonoBehaviour
    {
        public string AppIdAndroid;
        public string AppSignatureAndroid;
        public string AppIdIOS;
        public string AppSignatureIOS;
        public GameObject inPlayIcon;
        public GameObject inPlayText;
        public Texture2D logo;
        ChartboostSDK.CBInPlay inPlayAd;

        /// <summary>
        /// Passed to setAutoCacheAds in Start; it stays true, as nothing in this class assigns it.
        /// </summary>
        private bool autocache = true;

        // On/Off events flags
        private bool showInterstitial = true;
        /// <summary>
        /// These flags, together with showInterstitial, are what the should-display callbacks
        /// return. None is changed in this class, so all three ad kinds are always allowed.
        /// </summary>
        private bool showMoreApps = true;
        private bool showRewardedVideo = true;

        private List<string> delegateHistory;

        public Vector2 scrollPosition = Vector2.zero;
        private Vector2 beginFinger;
        private float deltaFingerY;
        private Vector2 beginPanel;
        private Vector2 latestPanel;

        private void OnEnable()
        {
            // Sets up the chartboost delagates 
            SetupDelegates();
        }

        /// <summary>
        /// Unity runs OnEnable before Start, so every handler, including DidInitialize, is already
        /// attached when the SDK is created.
        /// </summary>
        void Start()
        {
            // Set the chartboost configuration as autocache = true
            ChartboostSDK.Chartboost.setAutoCacheAds(autocache);

            // Initial Chartboost config
            ChartboostSDK.Chartboost.CreateWithAppId(AppIdAndroid, AppSignatureAndroid);
        }

        #region Delegate setups

        /// <summary>
        /// Adds one handler per event. The events are reached through the type rather than an
        /// instance, so they outlive this component and must be removed in OnDisable.
        /// </summary>
        void SetupDelegates()
        {
            // Listen to all impression-related events
            ChartboostSDK.Chartboost.didInitialize += DidInitialize;
            ChartboostSDK.Chartboost.didFailToLoadInterstitial += DidFailToLoadInterstitial;
            ChartboostSDK.Chartboost.didDismissInterstitial += DidDismissInterstitial;
            ChartboostSDK.Chartboost.didCloseInterstitial += DidCloseInterstitial;
            ChartboostSDK.Chartboost.didClickInterstitial += DidClickInterstitial;
            ChartboostSDK.Chartboost.didCacheInterstitial += DidCacheInterstitial;
            ChartboostSDK.Chartboost.shouldDisplayInterstitial += ShouldDisplayInterstitial;
            ChartboostSDK.Chartboost.didFailToLoadMoreApps += DidFailToLoadMoreApps;
            ChartboostSDK.Chartboost.didDismissMoreApps += DidDismissMoreApps;
            ChartboostSDK.Chartboost.didCloseMoreApps += DidCloseMoreApps;
            ChartboostSDK.Chartboost.didClickMoreApps += DidClickMoreApps;
            ChartboostSDK.Chartboost.didCacheMoreApps += DidCacheMoreApps;
            ChartboostSDK.Chartboost.shouldDisplayMoreApps += ShouldDisplayMoreApps;
            ChartboostSDK.Chartboost.didFailToRecordClick += DidFailToRecordClick;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += DidFailToLoadRewardedVideo;
            ChartboostSDK.Chartboost.didDismissRewardedVideo += DidDismissRewardedVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo += DidCloseRewardedVideo;
            ChartboostSDK.Chartboost.didClickRewardedVideo += DidClickRewardedVideo;
            ChartboostSDK.Chartboost.didCacheRewardedVideo += DidCacheRewardedVideo;
            ChartboostSDK.Chartboost.shouldDisplayRewardedVideo += ShouldDisplayRewardedVideo;
            ChartboostSDK.Chartboost.didCompleteRewardedVideo += DidCompleteRewardedVideo;
            ChartboostSDK.Chartboost.didCacheInPlay += DidCacheInPlay;
            ChartboostSDK.Chartboost.didFailToLoadInPlay += DidFailToLoadInPlay;
            ChartboostSDK.Chartboost.didPauseClickForConfirmation += DidPauseClickForConfirmation;
            ChartboostSDK.Chartboost.willDisplayVideo += WillDisplayVideo;
        }

        /// <summary>
        /// Removes the handlers SetupDelegates added, in the same order. A handler left attached
        /// would keep calling into this component after it is disabled or destroyed.
        /// </summary>
        void OnDisable()
        {
            // Remove event handlers
            ChartboostSDK.Chartboost.didInitialize -= DidInitialize;
            ChartboostSDK.Chartboost.didFailToLoadInterstitial -= DidFailToLoadInterstitial;
            ChartboostSDK.Chartboost.didDismissInterstitial -= DidDismissInterstitial;
            ChartboostSDK.Chartboost.didCloseInterstitial -= DidCloseInterstitial;
            ChartboostSDK.Chartboost.didClickInterstitial -= DidClickInterstitial;
            ChartboostSDK.Chartboost.didCacheInterstitial -= DidCacheInterstitial;
            ChartboostSDK.Chartboost.shouldDisplayInterstitial -= ShouldDisplayInterstitial;
            ChartboostSDK.Chartboost.didFailToLoadMoreApps -= DidFailToLoadMoreApps;
            ChartboostSDK.Chartboost.didDismissMoreApps -= DidDismissMoreApps;
            ChartboostSDK.Chartboost.didCloseMoreApps -= DidCloseMoreApps;
            ChartboostSDK.Chartboost.didClickMoreApps -= DidClickMoreApps;
            ChartboostSDK.Chartboost.didCacheMoreApps -= DidCacheMoreApps;
            ChartboostSDK.Chartboost.shouldDisplayMoreApps -= ShouldDisplayMoreApps;
            ChartboostSDK.Chartboost.didFailToRecordClick -= DidFailToRecordClick;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= DidFailToLoadRewardedVideo;
            ChartboostSDK.Chartboost.didDismissRewardedVideo -= DidDismissRewardedVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo -= DidCloseRewardedVideo;
            ChartboostSDK.Chartboost.didClickRewardedVideo -= DidClickRewardedVideo;
            ChartboostSDK.Chartboost.didCacheRewardedVideo -= DidCacheRewardedVideo;
            ChartboostSDK.Chartboost.shouldDisplayRewardedVideo -= ShouldDisplayRewardedVideo;
            ChartboostSDK.Chartboost.didCompleteRewardedVideo -= DidCompleteRewardedVideo;
            ChartboostSDK.Chartboost.didCacheInPlay -= DidCacheInPlay;
            ChartboostSDK.Chartboost.didFailToLoadInPlay -= DidFailToLoadInPlay;
            ChartboostSDK.Chartboost.didPauseClickForConfirmation -= DidPauseClickForConfirmation;
            ChartboostSDK.Chartboost.willDisplayVideo -= WillDisplayVideo;
        }

        #endregion

        #region Chartboost Delegate methods

        /// <summary>
        /// Receives the SDK's initialization status; the value is not kept.
        /// </summary>
        void DidInitialize(bool status)
        {
        }

        /// <summary>
        /// Of the interstitial events, the load failure carries a CBImpressionError with the
        /// location; the others carry only the location.
        /// </summary>
        void DidFailToLoadInterstitial(CBLocation location, CBImpressionError error)
        {
        }

        void DidDismissInterstitial(CBLocation location)
        {
        }

        void DidCloseInterstitial(CBLocation location)
        {
        }

        void DidClickInterstitial(CBLocation location)
        {
        }

        void DidCacheInterstitial(CBLocation location)
        {
        }

        /// <summary>
        /// The SDK asks this before showing an interstitial. The answer ignores the location and
        /// depends only on showInterstitial.
        /// </summary>
        bool ShouldDisplayInterstitial(CBLocation location)
        {
            // Return true if you want to allow the interstitial to be displayed
            return showInterstitial;
        }

        /// <summary>
        /// The more-apps events follow the same shape as the interstitial ones.
        /// </summary>
        void DidFailToLoadMoreApps(CBLocation location, CBImpressionError error)
        {
        }

        void DidDismissMoreApps(CBLocation location)
        {
        }

        void DidCloseMoreApps(CBLocation location)
        {
        }

        void DidClickMoreApps(CBLocation location)
        {
        }

        void DidCacheMoreApps(CBLocation location)
        {
        }

        /// <summary>
        /// Ignores the location; only showMoreApps decides.
        /// </summary>
        bool ShouldDisplayMoreApps(CBLocation location)
        {
            // Return true if you want to allow the more apps page to be displayed
            return showMoreApps;
        }

        /// <summary>
        /// Click-recording failures carry a CBClickError rather than an impression error.
        /// </summary>
        void DidFailToRecordClick(CBLocation location, CBClickError error)
        {
        }

        /// <summary>
        /// The rewarded-video events mirror the interstitial set, plus a completion event.
        /// </summary>
        void DidFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
        {
        }

        void DidDismissRewardedVideo(CBLocation location)
        {
        }

        void DidCloseRewardedVideo(CBLocation location)
        {
        }

        void DidClickRewardedVideo(CBLocation location)
        {
        }

        void DidCacheRewardedVideo(CBLocation location)
        {
        }
        
        /// <summary>
        /// Same pattern as the other should-display callbacks: the location is ignored and the flag
        /// is returned.
        /// </summary>
        bool ShouldDisplayRewardedVideo(CBLocation location)
        {
            // Return true if you want to allow the rewarded video ad to be displayed
            return showRewardedVideo;
        }

        /// <summary>
        /// The reward amount reported on completion is received but not added to any currency here.
        /// </summary>
        void DidCompleteRewardedVideo(CBLocation location, int reward)
        {
        }

        /// <summary>
        /// In-play caching and load-failure events, each carrying the location.
        /// </summary>
        void DidCacheInPlay(CBLocation location)
        {
        }

        void DidFailToLoadInPlay(CBLocation location, CBImpressionError error)
        {
        }

        /// <summary>
        /// Takes no location, unlike the other events.
        /// </summary>
        void DidPauseClickForConfirmation()
        {
        }

        /// <summary>
        /// Raised before video playback, with the location.
        /// </summary>
        void WillDisplayVideo(CBLocation location)
        {
        }

        #endregion
    }
}
