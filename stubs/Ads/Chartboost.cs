// Stand-in for the Chartboost SDK (namespace ChartboostSDK): static events and calls as Mobile/ChartboostController.cs and Mobile/VungleAdverts.cs use them; a rewarded video is always cached and, when shown, completes; an interstitial is cached once the SDK starts with auto-caching on and, when shown, is closed.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    /// <summary>A named ad placement.</summary>
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string _name;

        private CBLocation(string name)
        {
            _name = name;
        }

        public static CBLocation locationFromName(string name)
        {
            return new CBLocation(string.IsNullOrEmpty(name) ? "Default" : name);
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public enum CBImpressionError
    {
        Internal = 0,
        NoAdFound,
    }

    public enum CBClickError
    {
        Internal = 0,
    }

    /// <summary>An in-play ad; the stand-in never loads one.</summary>
    public class CBInPlay
    {
        public string appName;
    }

    public static class Chartboost
    {
        /// <summary>Every ad shown through the stand-in, as "rewarded:LOCATION" or "interstitial:LOCATION".</summary>
        public static readonly List<string> ShownAds = new List<string>();

        /// <summary>The reward reported with didCompleteRewardedVideo.</summary>
        public const int RewardAmount = 1;

        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
        public static event Action<CBLocation> didDismissMoreApps;
        public static event Action<CBLocation> didCloseMoreApps;
        public static event Action<CBLocation> didClickMoreApps;
        public static event Action<CBLocation> didCacheMoreApps;
        public static event Func<CBLocation, bool> shouldDisplayMoreApps;
        public static event Action<CBLocation, CBClickError> didFailToRecordClick;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didCacheInPlay;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;
        public static event Action didPauseClickForConfirmation;
        public static event Action<CBLocation> willDisplayVideo;

        public static bool IsInitialized { get; private set; }
        public static bool AutoCacheAds { get; private set; }

        public static void setAutoCacheAds(bool autoCacheAds)
        {
            AutoCacheAds = autoCacheAds;
        }

        /// <summary>
        /// Starts the SDK; reports success through didInitialize. With auto-caching on, an
        /// interstitial is cached (didCacheInterstitial).
        /// </summary>
        public static void CreateWithAppId(string appId, string appSignature)
        {
            IsInitialized = true;
            didInitialize?.Invoke(true);
            if (AutoCacheAds)
            {
                didCacheInterstitial?.Invoke(CBLocation.Default);
            }
        }

        /// <summary>An interstitial is cached, for any location, once the SDK started with auto-caching on.</summary>
        public static bool hasInterstitial(CBLocation location)
        {
            return IsInitialized && AutoCacheAds;
        }

        /// <summary>
        /// Shows the cached interstitial unless a shouldDisplayInterstitial handler declines:
        /// records it (and prints it), then raises didCloseInterstitial and didDismissInterstitial.
        /// </summary>
        public static void showInterstitial(CBLocation location)
        {
            location = location ?? CBLocation.Default;
            if (!hasInterstitial(location) || !Allowed(shouldDisplayInterstitial, location))
            {
                return;
            }

            ShownAds.Add("interstitial:" + location);
            Console.WriteLine("[Chartboost] interstitial " + location);
            didCloseInterstitial?.Invoke(location);
            didDismissInterstitial?.Invoke(location);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return true;
        }

        /// <summary>
        /// Shows a rewarded video unless a shouldDisplayRewardedVideo handler declines: raises
        /// willDisplayVideo, didCompleteRewardedVideo, then didCloseRewardedVideo and
        /// didDismissRewardedVideo.
        /// </summary>
        public static void showRewardedVideo(CBLocation location)
        {
            location = location ?? CBLocation.Default;
            if (!Allowed(shouldDisplayRewardedVideo, location))
            {
                return;
            }

            ShownAds.Add("rewarded:" + location);
            willDisplayVideo?.Invoke(location);
            didCompleteRewardedVideo?.Invoke(location, RewardAmount);
            didCloseRewardedVideo?.Invoke(location);
            didDismissRewardedVideo?.Invoke(location);
        }

        private static bool Allowed(Func<CBLocation, bool> ask, CBLocation location)
        {
            if (ask == null)
            {
                return true;
            }

            foreach (Func<CBLocation, bool> handler in ask.GetInvocationList())
            {
                if (!handler(location))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
