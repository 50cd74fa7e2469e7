// A plain stand-in for the MoPub ads SDK, with no network: it answers through MoPubManager's events on a
// later frame. IsGdprApplicable is true where the environment variable GDPR_APPLIES is 1.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubBase
{
    public enum AdPosition { BottomCenter }
}

public class MoPub : MoPubBase
{
    const string NoPlugin = "no plugin is loaded for this ad unit";

    // Each ad unit with a loaded plugin, and the clicked event of its kind.
    static readonly Dictionary<string, Func<Action<string>>> plugins = new Dictionary<string, Func<Action<string>>>();
    static readonly HashSet<string> loaded = new HashSet<string>();
    public static readonly HashSet<string> Banners = new HashSet<string>();

    public static bool IsSdkInitialized { get; private set; }

    public static bool IsGdprApplicable => Environment.GetEnvironmentVariable("GDPR_APPLIES") == "1";

    public static class PartnerApi
    {
        // The player's answer, for a test to read.
        public static bool? Consent;

        public static void GrantConsent() => Consent = true;

        public static void RevokeConsent() => Consent = false;
    }

    public static void InitializeSdk(string adUnitId) => Player.Later(() =>
    {
        IsSdkInitialized = true;
        MoPubManager.OnSdkInitializedEvent?.Invoke(adUnitId);
    });

    static void LoadPlugins(string[] adUnitIds, Func<Action<string>> clickedEvent)
    {
        foreach (var adUnitId in adUnitIds) plugins[adUnitId] = clickedEvent;
    }

    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) => LoadPlugins(adUnitIds, () => MoPubManager.OnAdClickedEvent);

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) => LoadPlugins(adUnitIds, () => MoPubManager.OnInterstitialClickedEvent);

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) => LoadPlugins(adUnitIds, () => MoPubManager.OnRewardedVideoClickedEvent);

    // A unit with no plugin loaded fails; any other has an ad loaded.
    static void Load(string adUnitId, Action loadedAnswer, Action failedAnswer) => Player.Later(() =>
    {
        if (!plugins.ContainsKey(adUnitId))
        {
            failedAnswer();
            return;
        }
        loaded.Add(adUnitId);
        loadedAnswer();
    });

    public static void CreateBanner(string adUnitId, AdPosition position) => Load(adUnitId, () =>
    {
        Banners.Add(adUnitId);
        Console.WriteLine($"[MoPub] banner {adUnitId} up at {position}");
        MoPubManager.OnAdLoadedEvent?.Invoke(adUnitId, 50);
    }, () => MoPubManager.OnAdFailedEvent?.Invoke(adUnitId, NoPlugin));

    public static void DestroyBanner(string adUnitId)
    {
        if (Banners.Remove(adUnitId)) Console.WriteLine($"[MoPub] banner {adUnitId} down");
    }

    public static void RequestInterstitialAd(string adUnitId, string keywords, string userDataKeywords) => Load(adUnitId,
        () => MoPubManager.OnInterstitialLoadedEvent?.Invoke(adUnitId), () => MoPubManager.OnInterstitialFailedEvent?.Invoke(adUnitId, NoPlugin));

    public static void RequestRewardedVideo(string adUnitId, object mediationSettings, string keywords, string userDataKeywords,
        double latitude, double longitude, string customerId) => Load(adUnitId,
        () => MoPubManager.OnRewardedVideoLoadedEvent?.Invoke(adUnitId), () => MoPubManager.OnRewardedVideoFailedEvent?.Invoke(adUnitId, NoPlugin));

    public static bool HasRewardedVideo(string adUnitId) => loaded.Contains(adUnitId);

    // The player closes the interstitial.
    public static void ShowInterstitialAd(string adUnitId)
    {
        if (loaded.Remove(adUnitId)) Player.Later(() =>
        {
            Console.WriteLine($"[MoPub] interstitial {adUnitId} shown, then closed");
            MoPubManager.OnInterstitialShownEvent?.Invoke(adUnitId);
            MoPubManager.OnInterstitialDismissedEvent?.Invoke(adUnitId);
        });
    }

    // The player watches the video to the end.
    public static void ShowRewardedVideo(string adUnitId, string customData)
    {
        if (loaded.Remove(adUnitId)) Player.Later(() =>
        {
            Console.WriteLine($"[MoPub] rewarded video {adUnitId} played to the end");
            MoPubManager.OnRewardedVideoShownEvent?.Invoke(adUnitId);
            // The reward is always labelled "revive" with amount 1 here, whereas MoPub reports the
            // reward configured for the ad unit.
            MoPubManager.OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, "revive", 1);
            MoPubManager.OnRewardedVideoClosedEvent?.Invoke(adUnitId);
        });
    }

    // The player taps the ad that this unit shows.
    public static void ClickAd(string adUnitId) => Player.Later(() =>
    {
        if (plugins.TryGetValue(adUnitId, out var clickedEvent)) clickedEvent()?.Invoke(adUnitId);
    });
}

public static class MoPubManager
{
    public static Action<string> OnSdkInitializedEvent, OnAdClickedEvent, OnAdExpandedEvent, OnAdCollapsedEvent,
        OnInterstitialLoadedEvent, OnInterstitialShownEvent, OnInterstitialClickedEvent, OnInterstitialDismissedEvent,
        OnInterstitialExpiredEvent, OnRewardedVideoLoadedEvent, OnRewardedVideoExpiredEvent, OnRewardedVideoShownEvent,
        OnRewardedVideoClickedEvent, OnRewardedVideoClosedEvent;
    public static Action<string, float> OnAdLoadedEvent;
    public static Action<string, string> OnAdFailedEvent, OnInterstitialFailedEvent, OnRewardedVideoFailedEvent, OnRewardedVideoFailedToPlayEvent;
    public static Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
}
