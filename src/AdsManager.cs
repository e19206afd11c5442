/*
 * Keeps one interstitial ad requested for interstitialId, which is read at each request.
 * ShowInterstitial shows it only once loaded, then requests the next; Instance is the last
 * AdsManager awakened.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;
    public string interstitialId;
    InterstitialAd interstitial;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        RequestInterstitial();
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialId);
        interstitial.OnAdFailedToLoad += (sender, args) => Debug.Log("interstitial failed to load: " + args.Message);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstitial()
    {
        // While no ad is loaded, nothing is shown or requested.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }
}
