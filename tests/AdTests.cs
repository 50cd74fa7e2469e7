using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class AdTests : SceneTest
{
    AdController Ads => AdController.adControllerInstance;

    [Fact]
    public void StartUpLoadsTheAdsAndPutsUpTheFirstBanner()
    {
        // InitializeSdk answers only on a frame, and none has run yet after the build.
        Assert.False(MoPub.IsSdkInitialized);
        Player.Run(1);
        Assert.Equal(new[] { "request_interstitial", "request_rewarded", "request_banner" }, AppsFlyer.TrackedEvents);
        Assert.Equal(new[] { "BANNER_AD_UNIT_ID_1" }, MoPub.Banners);
        Assert.True(Ads.CheckIncentivizedAvailable());

        // Unload and Build leave AppsFlyer's list alone, so a second launch adds its requests to
        // the first and the count reaches 2.
        Player.Unload();
        Scene.Build();
        Player.Run(1);
        Assert.Equal(2, Reported("request_interstitial"));
    }

    [Fact]
    public void GdprPopupHoldsTheAdsUntilAnsweredAndIsNotAskedAgain()
    {
        // Set after the constructor cleared the variable; IsGdprApplicable reads it on every call.
        Environment.SetEnvironmentVariable("GDPR_APPLIES", "1");
        Player.Run(3);
        Assert.True(MenuController.menuCInstance.gdprPopup.activeSelf);
        Assert.Empty(MoPub.Banners);

        MenuController.menuCInstance.GDPRPopupAnswer(true);
        Player.Run(2);
        Assert.True(MoPub.PartnerApi.Consent);
        Assert.False(MenuController.menuCInstance.gdprPopup.activeSelf);
        Assert.Single(MoPub.Banners);

        // A later launch keeps CryptoPlayerPrefs, so the stored DidShowGDPR of 1 keeps the popup
        // closed.
        Launch(true);
        Player.Run(3);
        Assert.False(MenuController.menuCInstance.gdprPopup.activeSelf);
        Assert.Single(MoPub.Banners);
    }

    [Fact]
    public void LargeAndroidScreenGetsTheSecondBanner()
    {
        Launch(false, "Android", "1440", "3040", "420");
        Player.Run(1);
        Assert.Equal(new[] { "BANNER_AD_UNIT_ID_2" }, MoPub.Banners);
        Ads.DestroyBanner();
        Assert.Empty(MoPub.Banners);
    }

    void ShowInterstitialAndCount(int shown)
    {
        Ads.ShowInterstitial();
        Player.Run(0.1f);
        Assert.Equal(shown, Reported("show_interstitial"));
    }

    [Fact]
    public void InterstitialShowsOnlyAfterGameOversRoundTimeOrThirtySeconds()
    {
        Player.Run(1);
        ShowInterstitialAndCount(0);
        // Three game overs make the next interstitial show once; the repeat call right after shows
        // nothing more.
        for (var i = 0; i < 3; i++) Ads.IncreaseGameOverCount();
        ShowInterstitialAndCount(1);
        ShowInterstitialAndCount(1);

        Ads.SetStartRoundTime();
        Player.Run(21);
        Ads.StopCountingRoundTime();
        ShowInterstitialAndCount(2);

        // The delayed show reports between 1.5 and 2.5 seconds after the call.
        Player.Run(31);
        Ads.ShowInterstitial(2);
        Player.Run(1.5f);
        Assert.Equal(2, Reported("show_interstitial"));
        Player.Run(1);
        Assert.Equal(3, Reported("show_interstitial"));
    }

    [Fact]
    public void RewardedVideoRevivesThePlayerAndFetchesTheNext()
    {
        Player.Run(1);
        // A paused game, which the reward must resume.
        Time.timeScale = 0;
        Ads.ShowRewardedForRevive();
        // Showing consumes the loaded video, so none is available until the next request is
        // answered.
        Assert.False(Ads.CheckIncentivizedAvailable());
        Player.Run(0.1f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(MenuController.menuCInstance.revivePopup.activeSelf);
        Assert.Equal(1, Reported("show_rewarded"));
        Assert.True(Ads.CheckIncentivizedAvailable());
    }

    [Fact]
    public void ClicksAreReported()
    {
        Player.Run(1);
        MoPub.ClickAd("BANNER_AD_UNIT_ID_1");
        MoPub.ClickAd("INTERSTITIAL_AD_UNIT_ID");
        MoPub.ClickAd("REWARDED_VIDEO_AD_UNIT_ID");
        Player.Run(0.1f);
        // Index 3 skips the three startup requests checked in the first test.
        Assert.Equal(new[] { "click_banner", "click_interstitial", "click_rewarded" }, AppsFlyer.TrackedEvents.GetRange(3, 3));
    }

    [Fact]
    public void PlayerIsEuByTheDeviceRegion()
    {
        Assert.True(IsPlayerEUIn("de-DE"));
        Assert.False(IsPlayerEUIn("en-US"));
    }

    // The region is cached until this is cleared.
    bool IsPlayerEUIn(string cultureName)
    {
        // Sets the current thread's culture; the tests run one at a time, so others are not
        // affected.
        CultureInfo.CurrentCulture = new CultureInfo(cultureName);
        CultureInfo.CurrentCulture.ClearCachedData();
        return Ads.IsPlayerEU();
    }
}
