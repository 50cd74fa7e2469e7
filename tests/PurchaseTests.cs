using EasyMobile;
using UnityEngine;
using Xunit;

public class PurchaseTests : SceneTest
{
    public PurchaseTests() => Player.Run(1);

    void AssertPro(bool pro)
    {
        Assert.Equal(pro ? "Pro" : "No-Ads", Scene.Shop.noAdsSprite.sprite.name);
        Assert.Equal(pro ? 0 : 1, MoPub.Banners.Count);
        Assert.Equal(pro ? 1 : 0, CryptoPlayerPrefs.GetInt("IsProVersion", 0));
        Assert.Equal(pro ? 1 : 0, Reported("PurchasedProVersion"));
        // Three game overs would make the next interstitial show for a player who is not Pro.
        for (var i = 0; i < 3; i++) AdController.adControllerInstance.IncreaseGameOverCount();
        AdController.adControllerInstance.ShowInterstitial();
        Player.Run(0.1f);
        Assert.Equal(pro ? 0 : 1, Reported("show_interstitial"));
    }

    [Fact]
    public void PaidPurchaseTurnsProAndAdsOff()
    {
        InAppPurchasing.Owned.Add("Pro Version");
        Scene.Shop.PurchaseNoAds();
        AssertPro(true);
    }

    [Fact]
    public void UnpaidPurchaseChangesNothing()
    {
        Scene.Shop.PurchaseNoAds();
        Scene.Shop.RestorePurchases();
        AssertPro(false);
    }

    [Fact]
    public void RestoredProVersionDoesWhatAPurchaseDoes()
    {
        InAppPurchasing.Owned.Add("Pro Version");
        Scene.Shop.RestorePurchases();
        AssertPro(true);
    }

    [Fact]
    public void SavedUpgradeShowsProAtLaunchWithNoBanner()
    {
        CryptoPlayerPrefs.SetInt("IsProVersion", 1);
        Launch(true);
        Player.Run(1);
        Assert.Equal("Pro", Scene.Shop.noAdsSprite.sprite.name);
        Assert.Empty(MoPub.Banners);
    }

    [Fact]
    public void DisabledShopIgnoresACompletedPurchase()
    {
        // While hidden, the shop's purchase handlers are not expected to take effect.
        Scene.Shop.gameObject.SetActive(false);
        InAppPurchasing.Owned.Add("Pro Version");
        Scene.Shop.PurchaseNoAds();
        AssertPro(false);
    }
}
