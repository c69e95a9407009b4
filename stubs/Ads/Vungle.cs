// Stand-in for the Vungle SDK (global namespace) as Mobile/VungleAdsManager.cs uses it: an ad is always available and, when played, is watched to the end.
using System;
using System.Collections.Generic;

public enum VungleAdOrientation
{
    All = 0,
    Portrait,
    Landscape,
}

public class AdFinishedEventArgs : EventArgs
{
    /// <summary>True when the viewer watched the ad to the end.</summary>
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    /// <summary>The options of every ad played, oldest first.</summary>
    public static readonly List<Dictionary<string, object>> ShownAds = new List<Dictionary<string, object>>();

    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<bool> adPlayableEvent;

    public static bool IsInitialized { get; private set; }
    public static bool IsPaused { get; private set; }

    /// <summary>Starts the SDK; an ad becomes playable at once (adPlayableEvent(true)).</summary>
    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        IsInitialized = true;
        adPlayableEvent?.Invoke(true);
    }

    public static void onPause()
    {
        IsPaused = true;
    }

    public static void onResume()
    {
        IsPaused = false;
    }

    public static bool isAdvertAvailable()
    {
        return true;
    }

    /// <summary>Records the ad, then raises onAdStartedEvent and onAdFinishedEvent (completed view).</summary>
    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        ShownAds.Add(options != null ? new Dictionary<string, object>(options) : new Dictionary<string, object>());
        onAdStartedEvent?.Invoke();
        onAdFinishedEvent?.Invoke(new AdFinishedEventArgs
        {
            IsCompletedView = true,
        });
    }
}
