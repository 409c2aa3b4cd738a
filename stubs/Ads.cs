// Stand-ins for the ad services (Ad: interstitial and banner; Ad_Test: rewarded video) and the billing
// service (OpenIABTest), which are not rebuilt. Not their code. They print what they would show and show
// nothing while "Purchase_No_Ads" is 1. Billing answers unpaid: no purchase is made and nothing changes;
// only a test's own call (Paid, internal to the tests) can make it answer paid.
using UnityEngine;

public static class Ad
{
    static bool NoAds => PlayerPrefs.GetInt("Purchase_No_Ads", 0) == 1;
    public static void ShowInterstitial() { if (!NoAds) Engine.Log("[Ad] interstitial shown"); }
    public static void Show_Banner() { if (!NoAds) Engine.Log("[Ad] banner shown"); }
    public static void Hide_Banner() { if (!NoAds) Engine.Log("[Ad] banner hidden"); }
}

public class Ad_Test : MonoBehaviour
{
    public GameObject Video_Prompt;
    public bool IsVideoReady = true;

    // The prompt's Yes: the rewarded video is shown and counts as watched; extra time follows.
    public void On_Video_Yes()
    {
        Engine.Log("[Ad] rewarded video shown and watched");
        Video_Prompt.SetActive(false);
        PlayerPrefs.SetInt("IsExtraTime", 1);
        PlayerPrefs.Save();
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevelName);
    }
}

public class OpenIABTest : MonoBehaviour
{
    internal static bool Paid;

    public void BuyNoAds()
    {
        if (!Paid) { Engine.Log("[Billing] Remove Ads: not paid, no purchase was made"); return; }
        PlayerPrefs.SetInt("Purchase_No_Ads", 1);
        PlayerPrefs.Save();
    }

    public void BuyAllUnlocks()
    {
        if (!Paid) { Engine.Log("[Billing] Purchase All: not paid, no purchase was made"); return; }
        Engine.Broadcast("On_Unlock_All");
    }
}
