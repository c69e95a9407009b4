using strange.extensions.signal.impl;

namespace DorlaVia.Adverts
{
    /// <summary>
    /// Defines methods for loading and showing rewarded video ads.
    /// </summary>
    public interface IRewardedVideoAds
    {
        /// <summary>
        /// Load only requests an ad and returns nothing. Callers learn of readiness from IsLoaded
        /// or OnAvailabilityChangeSignal, while ShowIfReady returns false and shows nothing when no
        /// ad is ready.
        /// </summary>
        void Load(string adTag = null);

        /// <summary>
        /// If rewarded video ad is ready to be shown, show it otherwise do nothing.
        /// </summary>
        /// <param name="uniqueVideoID">Unique ID (per source) of the video that is shown.</param>
        /// <param name="adTag">An optional tag that is attached to ad, it can be used to triger removal of ads from bought packs.</param>
        /// <returns>True if video is shown, false otherwise.</returns>
        bool ShowIfReady(string uniqueVideoID, string adTag = null);

        /// Returns true if video ad is ready for showing
        bool IsLoaded(string adTag = null);

        /// This signal is fired when availability of video ad changes.
        Signal<bool> OnAvailabilityChangeSignal { get; }

        /// <summary>
        /// This signal is fired when watching of some tagged video ends.
        /// First parameter of the signal is ad tag that was attached when showing video ad,
        /// null if no ad tag is attached.
        /// Second parameter is user reward state for this video,
        /// true means user has fully watched the video and awarded, false means user skipped watching video.
        /// </summary>
        Signal<string, bool> OnWatchResultSignal { get; }
    }
}
