/*
 * Keeps a saved pro flag and reacts to in-app purchase events. Handlers are attached in OnEnable
 * and detached in OnDisable, so they run only while the component is active. A completed "Pro
 * Version" purchase swaps the sprite, notifies the ad controller, saves the flag and logs the
 * purchase for analytics. A restore only starts a coroutine that waits for native alerts to close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EasyMobile;
using Facebook.Unity;

public class IAPController : MonoBehaviour
{
    [SerializeField] public SpriteRenderer noAdsSprite;
    [SerializeField] public Sprite proSprite;

    // Use this for initialization
    void Start ()
    {
        // Default 0 means a missing key counts as not pro, and only a stored 1 enables it.
        if (CryptoPlayerPrefs.GetInt("IsProVersion", 0) == 1)
        {
            SetPro();
        }
    }

    void OnEnable()
    {
        // Subscribe to purchasing events
        InAppPurchasing.PurchaseCompleted += OnPurchaseCompleted;
        InAppPurchasing.PurchaseFailed += OnPurchaseFailed;

        // Subscribe to restore event
        InAppPurchasing.RestoreCompleted += OnRestoreCompleted;
    }

    void OnDisable()
    {
        // Unsusbcribe to purchasing events
        InAppPurchasing.PurchaseCompleted -= OnPurchaseCompleted;
        InAppPurchasing.PurchaseFailed -= OnPurchaseFailed;

        // Unsusbcribe to restore event
        InAppPurchasing.RestoreCompleted -= OnRestoreCompleted;
    }

    void OnPurchaseCompleted(IAPProduct product)
    {
        // Other product names are ignored, and this name must match the one passed to Purchase
        // below.
        if (product.Name == "Pro Version")
        {
            SetPro();

            AdController.adControllerInstance.ProVersionEnabled();
            // Saving the flag lets Start restore the pro sprite on the next launch.
            CryptoPlayerPrefs.SetInt("IsProVersion", 1);

            var parameters = new Dictionary<string, object>();
            parameters["com.cysadex.speedball.proversion"] = "Pro Version";
            // Price and currency are fixed here, not read from the product.
            FB.LogPurchase(2.99f, "USD", parameters);

            AppsFlyer.trackEvent("PurchasedProVersion", "2.99");            
        }
    }

    void OnPurchaseFailed(IAPProduct product)
    {
    }

    void OnRestoreCompleted()
    {
        StartCoroutine(CROnRestoreCompleted());
    }

    IEnumerator CROnRestoreCompleted()
    {
        while (NativeUI.IsShowingAlert())
        {
            // Checks every half second until no alert is showing, then ends without further
            // action.
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void PurchaseNoAds() => InAppPurchasing.Purchase("Pro Version"); 

    public void RestorePurchases() => InAppPurchasing.RestorePurchases();

    private void SetPro()
    {
        noAdsSprite.sprite = proSprite;
    }
}
