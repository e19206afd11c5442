// Stand-in for the Google Mobile Ads SDK, with no network: a non-empty ad unit id loads, a shown ad is printed.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            // Settled at once here; the SDK loads asynchronously.
            loaded = adUnitId != "";
            if (!loaded) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "no ad unit id" });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            UnityEngine.Debug.Log("interstitial shown: " + adUnitId);
            loaded = false;
        }
    }
}
