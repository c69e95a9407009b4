// Stand-in for Google Analytics for Unity (GoogleAnalyticsV3, EventHitBuilder; global namespace): sends nothing, records each event and screen and prints it as "[GA] ...".
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One event hit, built fluently.</summary>
public class EventHitBuilder
{
    public string EventCategory { get; private set; } = "";
    public string EventAction { get; private set; } = "";
    public string EventLabel { get; private set; } = "";

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        EventCategory = eventCategory ?? "";
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        EventAction = eventAction ?? "";
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        EventLabel = eventLabel ?? "";
        return this;
    }

    /// <summary>"category/action" or "category/action/label".</summary>
    public override string ToString()
    {
        return EventLabel.Length == 0
            ? EventCategory + "/" + EventAction
            : EventCategory + "/" + EventAction + "/" + EventLabel;
    }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
    /// <summary>Every event logged by any tracker, oldest first.</summary>
    public static readonly List<EventHitBuilder> LoggedEvents = new List<EventHitBuilder>();

    /// <summary>Every screen logged by any tracker, oldest first.</summary>
    public static readonly List<string> LoggedScreens = new List<string>();

    public string bundleVersion;

    /// <summary>Clears both records (for tests).</summary>
    public static void ClearRecords()
    {
        LoggedEvents.Clear();
        LoggedScreens.Clear();
    }

    public void LogEvent(EventHitBuilder builder)
    {
        if (builder == null)
        {
            return;
        }

        LoggedEvents.Add(builder);
        Console.WriteLine("[GA] event " + builder);
    }

    public void LogScreen(string title)
    {
        LoggedScreens.Add(title);
        Console.WriteLine("[GA] screen " + title);
    }
}
