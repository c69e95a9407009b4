using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Client interface for an AdLoader. All methods and properties should be exposed in
    // Unity API: AdLoader.cs
    public interface IAdLoaderClient
    {
        // Registers for AdFailedToLoad Ad events.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Registers for Custom Native Template Ad events.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads an ad.
        void LoadAd(AdRequest request);
    }
}
