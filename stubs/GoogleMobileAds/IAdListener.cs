/*
 * Stand-in for the Google Mobile Ads listener that a platform ad client reports to: the events
 * AdManager handles on an interstitial (loaded and closed; the blank ads never fail to load).
 */
namespace GoogleMobileAds.Common
{
	internal interface IAdListener
	{
		void FireAdLoaded();

		void FireAdClosed();
	}
}
