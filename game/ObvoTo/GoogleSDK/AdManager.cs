using UnityEngine;
using GoogleMobileAds.Api;

namespace ObvoTo.GoogleSDK
{
	public static class AdManager
	{
		private static InterstitialAd interstitial;
		private static bool loadingAd = false;
		private static bool adShown = false;

		internal static bool LoadingAd { get { return loadingAd; } }
		internal static bool AdShown { get { return adShown; } }
		internal static bool IsLoaded() { return interstitial.IsLoaded(); }
		internal static void RequestInterstitial() { HandleRequestInterstitial (); }
		internal static void ShowAd() { ShowInterstitial (); }

		/// <summary>
		/// 광고 불러오기
		/// </summary>
		private static void HandleRequestInterstitial()
		{	
			if (LoadingAd) {
				return;
			}

			if (interstitial != null && IsLoaded ()) {
				return;
			}

			if (interstitial == null) {
				#if UNITY_ANDROID
				string adUnitId = "ca-app-pub-0000000000000000/0000000000";
				#elif UNITY_IPHONE
				string adUnitId = "ca-app-pub-0000000000000000/1111111111";
				#else
				string adUnitId = "unexpected_platform";
				#endif
				interstitial = new InterstitialAd(adUnitId);
				interstitial.AdLoaded += OnAdLoaded;
				interstitial.AdFailedToLoad += OnAdFailedToLoad;
				interstitial.AdClosed += OnAdClosed;
			}
				
			loadingAd = true;
			interstitial.LoadAd (createAdRequest ());
		}

		private static AdRequest createAdRequest()
		{
			// Create an empty ad request.
			return new AdRequest.Builder().Build();
		}

		/// <summary>
		/// 광고 보여주기
		/// </summary>
		private static void ShowInterstitial()
		{
			if (LoadingAd) {
				return;
			}

			if (interstitial != null && IsLoaded ()) {
				interstitial.Show ();
				adShown = true;
			} else {
				RequestInterstitial ();
			}
		}

		private static void OnAdLoaded(object sender, System.EventArgs args) {
			loadingAd = false;
		}

		private static void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
			loadingAd = false;
		}

		private static void OnAdClosed(object sender, System.EventArgs args) {
			adShown = false;
			interstitial.Destroy ();
			interstitial = null;
			RequestInterstitial ();
		}
	}
}
