// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): the request and event-argument types that src/GoogleMobileAds/Common/IAdLoaderClient.cs names.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>An ad request; no caller in src/ builds one, so it carries nothing.</summary>
    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
