/*
 * Stand-in for the Google Mobile Ads Android interstitial client that GoogleMobileAdsClientFactory
 * builds. A hidden object, kept across scene loads, drives its frames: a load gives a blank ad on
 * the next frame; a shown ad lies over the game and closes on the next tap, which the game does
 * not see, or after CloseSeconds of real time. Each step is printed and reported to the listener.
 */
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Android
{
	internal class AndroidInterstitialClient : IGoogleMobileAdsInterstitialClient
	{
		private const float CloseSeconds = 5f;

		private IAdListener listener;
		private GameObject view;
		private AdFrames frames;
		private bool loaded;
		private bool tapped;

		public AndroidInterstitialClient(IAdListener listener)
		{
			this.listener = listener;
		}

		public void CreateInterstitialAd(string adUnitId)
		{
			view = new GameObject("Interstitial " + adUnitId);
			Object.DontDestroyOnLoad(view);
			frames = view.AddComponent<AdFrames>();
			Debug.Log("[ads] interstitial created for " + adUnitId);
		}

		public void DestroyInterstitial()
		{
			Object.Destroy(view);
			Debug.Log("[ads] interstitial destroyed");
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("[ads] interstitial loading");
			frames.StartCoroutine(Load());
		}

		public void ShowInterstitial()
		{
			loaded = false;
			tapped = false;
			Player.Overlay = () => tapped = true;
			Debug.Log("[ads] interstitial shown");
			frames.StartCoroutine(Close());
		}

		private IEnumerator Load()
		{
			yield return null;
			loaded = true;
			Debug.Log("[ads] interstitial loaded (blank)");
			listener.FireAdLoaded();
		}

		private IEnumerator Close()
		{
			float closeAt = Time.realtimeSinceStartup + CloseSeconds;
			do {
				yield return null;
			} while (!tapped && Time.realtimeSinceStartup < closeAt);
			Player.Overlay = null;
			Debug.Log("[ads] interstitial closed");
			listener.FireAdClosed();
		}
	}

	internal class AdFrames : MonoBehaviour
	{
	}
}
