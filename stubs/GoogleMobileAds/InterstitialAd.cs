/*
 * Stand-in for the Google Mobile Ads interstitial as AdManager uses it: it hands each call to the
 * platform client from GoogleMobileAdsClientFactory and turns the client's reports into the
 * AdLoaded and AdClosed events. The blank ads always load, so AdFailedToLoad is never raised.
 */
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd : IAdListener
	{
		private IGoogleMobileAdsInterstitialClient client;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId)
		{
			client = GoogleMobileAdsClientFactory.GetGoogleMobileAdsInterstitialClient(this);
			client.CreateInterstitialAd(adUnitId);
		}

		public void LoadAd(AdRequest request)
		{
			client.LoadAd(request);
		}

		public bool IsLoaded()
		{
			return client.IsLoaded();
		}

		public void Show()
		{
			client.ShowInterstitial();
		}

		public void Destroy()
		{
			client.DestroyInterstitial();
		}

		void IAdListener.FireAdLoaded()
		{
			if (AdLoaded != null) {
				AdLoaded(this, EventArgs.Empty);
			}
		}

		void IAdListener.FireAdClosed()
		{
			if (AdClosed != null) {
				AdClosed(this, EventArgs.Empty);
			}
		}
	}
}
