// A plain stand-in for the AppsFlyer analytics SDK: trackEvent prints the event and keeps its name.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static readonly List<string> TrackedEvents = new List<string>();

    public static void trackEvent(string eventName, string eventValue)
    {
        Console.WriteLine($"[AppsFlyer] {eventName}: {eventValue}");
        TrackedEvents.Add(eventName);
    }
}
