/*
 * Builds the Android banner and interstitial ad clients and hands each one the caller's listener.
 * Callers see only the interface types.
 */
using UnityEngine;

using GoogleMobileAds.Common;
using GoogleMobileAds.Api;

namespace GoogleMobileAds
{
    internal class GoogleMobileAdsClientFactory
    {
        internal static IGoogleMobileAdsBannerClient GetGoogleMobileAdsBannerClient(IAdListener listener)
        {
            // Each call makes a new client, and nothing is cached.
            return new GoogleMobileAds.Android.AndroidBannerClient(listener);
        }

        internal static IGoogleMobileAdsInterstitialClient GetGoogleMobileAdsInterstitialClient(IAdListener listener)
        {
            return new GoogleMobileAds.Android.AndroidInterstitialClient(listener);
        }
    }
}
