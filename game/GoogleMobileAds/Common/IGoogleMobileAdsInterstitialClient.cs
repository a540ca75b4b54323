/*
 * Platform-side interstitial operations: create, load a request, check readiness, show and
 * destroy.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);

        void DestroyInterstitial();

        bool IsLoaded();

        void LoadAd(AdRequest request);

        void ShowInterstitial();
    }
}
