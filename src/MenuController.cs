using UnityEngine;

public class MenuController : MonoBehaviour
{
    public static MenuController menuCInstance;

    [SerializeField] public GameObject gdprPopup;
    [SerializeField] public GameObject revivePopup;

    void Awake()
    {
        menuCInstance = this;
    }

    public void CheckAndShowGDPRPopup()
    {
        // A player who answered once is not asked again.
        if (CryptoPlayerPrefs.GetInt("DidShowGDPR", 0) == 0)
        {
            gdprPopup.SetActive(true);
        }
    }

    // The GDPR popup's two buttons: true grants consent, false revokes it.
    public void GDPRPopupAnswer(bool consent)
    {
        AdController.adControllerInstance.GDPRConsent(consent);
        CryptoPlayerPrefs.SetInt("DidShowGDPR", 1);
        gdprPopup.SetActive(false);
    }

    public void RewardedVideoForReviveSuccess()
    {
        revivePopup.SetActive(false);
    }
}
