/*
 * Stand-in for the Google Mobile Ads Android banner client that GoogleMobileAdsClientFactory
 * builds. No script makes a banner; each call only prints what the banner would do.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Android
{
	internal class AndroidBannerClient : IGoogleMobileAdsBannerClient
	{
		public AndroidBannerClient(IAdListener listener)
		{
		}

		public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			Debug.Log("[ads] banner created for " + adUnitId + " at " + position);
		}

		public void DestroyBannerView()
		{
			Debug.Log("[ads] banner destroyed");
		}

		public void HideBannerView()
		{
			Debug.Log("[ads] banner hidden");
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("[ads] banner loading");
		}

		public void ShowBannerView()
		{
			Debug.Log("[ads] banner shown");
		}
	}
}
