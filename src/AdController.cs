using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdController : MonoBehaviour {

    public static AdController adControllerInstance;

    // AD
    private float timeCounter = 0;
    private bool doRevive = false;
    private float startRoundTime = 0;
    private float gamePlayTime = 0;
    private float lastInterstitialTime = 0;
    private int gameOverCount;
    private bool canShowAds = true;
    private bool? _isGdprApplicable = false;

    //modify your ad units here!
    private readonly string[] _bannerAdUnits = { "BANNER_AD_UNIT_ID_1", "BANNER_AD_UNIT_ID_2" };
    private readonly string[] _interstitialAdUnits = { "INTERSTITIAL_AD_UNIT_ID" }; 
    private readonly string[] _rewardedVideoAdUnits = { "REWARDED_VIDEO_AD_UNIT_ID" }; 
    private readonly string[] _rewardedRichMediaAdUnits = { }; 


    void Update() {

    }

    void Awake()
    {
        // If several instances exist, the last one to run Awake is the one stored here.
        adControllerInstance = this;

        // Handlers are subscribed before InitializeSdk so the init callback cannot fire unheard.
        MoPubManager.OnSdkInitializedEvent += OnSdkInitializedEvent;
        MoPubManager.OnAdLoadedEvent += OnAdLoadedEvent;
        MoPubManager.OnAdFailedEvent += OnAdFailedEvent;
        MoPubManager.OnAdClickedEvent += OnAdClickedEvent;
        MoPubManager.OnAdExpandedEvent += OnAdExpandedEvent;
        MoPubManager.OnAdCollapsedEvent += OnAdCollapsedEvent;

        MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
        MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
        MoPubManager.OnInterstitialShownEvent += OnInterstitialShownEvent;
        MoPubManager.OnInterstitialClickedEvent += OnInterstitialClickedEvent;
        MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissedEvent;
        MoPubManager.OnInterstitialExpiredEvent += OnInterstitialExpiredEvent;

        MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
        MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpiredEvent;
        MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoClickedEvent += OnRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;

        // The SDK is initialized even for pro players; canShowAds only gates showing.
        MoPub.InitializeSdk(this._bannerAdUnits[0]);

        if(CryptoPlayerPrefs.GetInt("IsProVersion", 0) == 1)
        {
            canShowAds = false;
        }
    }

    void OnDestroy()
    {
        // These are static events, so each handler must be removed here or it would keep firing on
        // a destroyed object.
        MoPubManager.OnSdkInitializedEvent -= OnSdkInitializedEvent;
        MoPubManager.OnAdLoadedEvent -= OnAdLoadedEvent;
        MoPubManager.OnAdFailedEvent -= OnAdFailedEvent;
        MoPubManager.OnAdClickedEvent -= OnAdClickedEvent;
        MoPubManager.OnAdExpandedEvent -= OnAdExpandedEvent;
        MoPubManager.OnAdCollapsedEvent -= OnAdCollapsedEvent;

        MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
        MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
        MoPubManager.OnInterstitialShownEvent -= OnInterstitialShownEvent;
        MoPubManager.OnInterstitialClickedEvent -= OnInterstitialClickedEvent;
        MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissedEvent;
        MoPubManager.OnInterstitialExpiredEvent -= OnInterstitialExpiredEvent;

        MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
        MoPubManager.OnRewardedVideoExpiredEvent -= OnRewardedVideoExpiredEvent;
        MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoClickedEvent -= OnRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
    }

    public void GDPRConsent(bool consent)
    {
        if (consent)
            MoPub.PartnerApi.GrantConsent();
        else
            MoPub.PartnerApi.RevokeConsent();
    }


    // Use this for initialization
    void Start()
    {

    }

    
    public void ShowInterstitial()
    {
        // Any one of three triggers allows a show: more than 20s of counted round time, at least 3
        // game overs, or 30s since the last shown interstitial. lastInterstitialTime starts at 0,
        // so the 30s rule passes once the app has run 30s.
        if (canShowAds && (timeCounter > 20f || gameOverCount >= 3 || (Time.realtimeSinceStartup - lastInterstitialTime) >= 30f))
        {
            MoPub.ShowInterstitialAd(this._interstitialAdUnits[0]);
            // The next interstitial is requested right after showing, so one is queued for the
            // following call.
            FetchInterstitial();
        }
    }

    public void ShowInterstitial(float waitTime)
    {
        if(canShowAds)
            StartCoroutine(DelayedInterstitial(waitTime));
    }

    IEnumerator DelayedInterstitial(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // The canShowAds check runs again here, so enabling pro during the wait still blocks the
        // ad.
        ShowInterstitial();
    }

    public void ShowBanner()
    {
        if (canShowAds)
        {
            // request_banner
            AppsFlyer.trackEvent("request_banner", "request_banner");
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                // Large screens use the second banner unit. DestroyBanner repeats this exact test,
                // so both thresholds must stay equal or the wrong unit is destroyed.
                if (DeviceDiagonalSizeInInches() > 6.6f) // if device diagonal is > 6.6 inch then its a large phablet device
                {
                    MoPub.CreateBanner(this._bannerAdUnits[1], MoPubBase.AdPosition.BottomCenter);
                    return;
                }
            }
            // Non-mobile platforms always use the first unit.
            MoPub.CreateBanner(this._bannerAdUnits[0], MoPubBase.AdPosition.BottomCenter);
        }
    }

    public void DestroyBanner()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (DeviceDiagonalSizeInInches() > 6.6f) // if device diagonal is > 6.6 inch then its a large phablet device
            {
                MoPub.DestroyBanner(this._bannerAdUnits[1]);
                return;
            }
        }
        MoPub.DestroyBanner(this._bannerAdUnits[0]);
    }

    public void FetchInterstitial()
    {
        // request_interstitial
        AppsFlyer.trackEvent("request_interstitial", "request_interstitial");
        MoPub.RequestInterstitialAd(this._interstitialAdUnits[0], string.Empty, string.Empty);
    }

    public void FetchRewarded()
    {
        // request_rewarded
        AppsFlyer.trackEvent("request_rewarded", "request_rewarded");
        MoPub.RequestRewardedVideo(this._rewardedVideoAdUnits[0], null, null, null, 99999, 99999, null);
    }

    public bool CheckIncentivizedAvailable()
    {
        // When no video is ready, this also starts a fetch, so callers can simply poll again
        // later.
        if (MoPub.HasRewardedVideo(this._rewardedVideoAdUnits[0]))
        {
            return true;
        }
        else
        {
            FetchRewarded();
            return false;
        }
    }

    public void ShowRewardedForRevive()
    {
        MoPub.ShowRewardedVideo(this._rewardedVideoAdUnits[0], null);
    }

    public void ProVersionEnabled()
    {
        DestroyBanner();
        // The banner is destroyed before the flag is set. DestroyBanner does not check canShowAds,
        // so it works in either order.
        canShowAds = false;
    }

    public bool IsPlayerEU()
    {
        string region = String.Empty;
        // The region lookup can throw. In that case region stays empty and the method returns
        // false.
        try
        {
            //For detecting Region
            region = System.Globalization.RegionInfo.CurrentRegion.ThreeLetterISORegionName;
        }
        catch (Exception)
        {
        }
        Debug.Log(region);

        // Only the three-letter codes listed below count as EU; any other value, including an
        // empty one, returns false.
        switch (region) {
            case "AUT":
            case "BEL":
            case "BGR":
            case "HRV":
            case "CYP":
            case "CZE":
            case "DNK":
            case "EST":
            case "FIN":
            case "FRA":
            case "DEU":
            case "GRC":
            case "HUN":
            case "IRL":
            case "ITA":
            case "LVA":
            case "LTU":
            case "LUX":
            case "MLT":
            case "NLD":
            case "POL":
            case "PRT":
            case "ROU":
            case "SVK":
            case "SVN":
            case "ESP":
            case "SWE":
            case "GBR":
                return true;

            default:
                return false;
        }
    }

    // When the SDK has successfully initialized
    void OnSdkInitializedEvent(string adUnitId) {

        // The popup is only requested when the SDK reports GDPR as applicable.
        if (MoPub.IsGdprApplicable == true)
            MenuController.menuCInstance.CheckAndShowGDPRPopup();

        StartCoroutine(WaitAndLoadAds());

    }

    IEnumerator WaitAndLoadAds()
    {

        // Wait for SDK initialization
        // Wait for GDPR modal to be accepted
        while (MoPub.IsGdprApplicable == true && CryptoPlayerPrefs.GetInt("DidShowGDPR", 0) == 0)
        {
            yield return new WaitForSeconds(1.0f);
        }
        while (MoPub.IsSdkInitialized != true)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Plugins are not retained across scene loads, so we need to reload them.
        MoPub.LoadBannerPluginsForAdUnits(this._bannerAdUnits);
        MoPub.LoadInterstitialPluginsForAdUnits(this._interstitialAdUnits);
        MoPub.LoadRewardedVideoPluginsForAdUnits(this._rewardedVideoAdUnits);
        MoPub.LoadRewardedVideoPluginsForAdUnits(this._rewardedRichMediaAdUnits);

        yield return new WaitForSeconds(0.1f);

        // Interstitial and rewarded are fetched before the banner is shown.
        FetchInterstitial();
        FetchRewarded();
        ShowBanner();
    }

    // When an ad has successfully loaded
    void OnAdLoadedEvent(string adUnitId, float height) {

    }

    // When an ad has failed to load
    void OnAdFailedEvent(string adUnitId, string error) {
    }

    // When a banner ad has been clicked
    void OnAdClickedEvent(string adUnitId) {
        AppsFlyer.trackEvent("click_banner", "click_banner");
    }

    // When a banner ad has expanded
    void OnAdExpandedEvent(string adUnitId) {
    }

    // Immediately after a banner ad collapses
    void OnAdCollapsedEvent(string adUnitId) {
    }

    // When an interstitial ad has successfully loaded
    void OnInterstitialLoadedEvent(string adUnitId) {
    }

    // When an interstitial ad has failed to load
    void OnInterstitialFailedEvent(string adUnitId, string error) {
        // The failed interstitial is requested again straight away, with no delay.
        FetchInterstitial();
    }

    void OnInterstitialShownEvent(string adUnitId)
    {
        // The counters reset only when the SDK reports the ad as shown, so a show that never
        // appears keeps the triggers armed.
        timeCounter = 0;
        gameOverCount = 0;
        lastInterstitialTime = Time.realtimeSinceStartup;
        // show_interstitial
        AppsFlyer.trackEvent("show_interstitial", "show_interstitial");
    }

    // When an interstitial ad has been clicked
    void OnInterstitialClickedEvent(string adUnitId) {
        AppsFlyer.trackEvent("click_interstitial", "click_interstitial");
    }
    // Immediately after an interstitial is dismissed
    void OnInterstitialDismissedEvent(string adUnitId) {
        // Another interstitial is requested after each dismissal, so one stays ready.
        FetchInterstitial();
    }

    // If you've set your interstitial to automatically expire, this method informs you that expiration has occurred. It is a destructive method!
    void OnInterstitialExpiredEvent(string adUnitId) {
    }

    // When a rewarded video ad has been loaded.
    void OnRewardedVideoLoadedEvent(string adUnitId) {
    }

    // When a rewarded video tied to the current video ID has failed to load
    void OnRewardedVideoFailedEvent(string adUnitId, string error) {
    }

    // If this video expires - destructive method! 
    void OnRewardedVideoExpiredEvent(string adUnitId) {
    }

    // Callback informing us that the ad successfully displayed onscreen
    void OnRewardedVideoShownEvent(string adUnitId)
    {
        // show_rewarded
        AppsFlyer.trackEvent("show_rewarded", "show_rewarded");
    }

    // Informs us that the ad has been clicked.
    void OnRewardedVideoClickedEvent(string adUnitId) {
        AppsFlyer.trackEvent("click_rewarded", "click_rewarded");
    }

    // Informs us that the video has failed to play after we've processed request and we're ready to play it
    void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error) {
    }

    // Callback informing us that the user has received their reward and you can give it to them.
    void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
    {
        // The reward is only recorded here; the revive is applied when the video closes.
        doRevive = true;
    }

    // Our rewarded video has disappeared and our user's attention has been returned to our game. Use this method to unpause your game, restart sound etc.
    void OnRewardedVideoClosedEvent(string adUnitId)
    {
        // The time scale is restored whether or not a reward was earned.
        Time.timeScale = 1;

        if (doRevive)
        {
            MenuController.menuCInstance.RewardedVideoForReviveSuccess();
            // The flag is cleared so one reward grants exactly one revive.
            doRevive = false;
        }
        // Another video is requested after every close.
        FetchRewarded();
    }

    // This callback is invoked when this video is about to close the current app, typically due to a link being clicked.
    void OnRewardedVideoLeavingApplicationEvent(string adUnitId) {
    }
    // Calculates device
    public static float DeviceDiagonalSizeInInches()
    {
        // A dpi of 0 returns 0, which selects the small-screen banner.
        if (Screen.dpi == 0) // unknown
            return 0;
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        // For example, 1080x2400 px at 400 dpi gives 2.7 and 6.0 inches, and a diagonal of
        // sqrt(43.29) ≈ 6.58, just under the 6.6 threshold.
        return Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
    }

    public void SetStartRoundTime()
    {
        startRoundTime = Time.realtimeSinceStartup;
    }

    public void StopCountingRoundTime()
    {
        // Round time accumulates until an interstitial is shown. Starting at 100s and stopping at
        // 112s adds 12; two such rounds give 24, which passes the 20s rule.
        timeCounter += (Time.realtimeSinceStartup - startRoundTime);
    }

    public void IncreaseGameOverCount()
    {
        gameOverCount++;
    }
}
