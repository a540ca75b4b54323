/*
 * Platform-side banner operations: create a view with a size and position, load a request, show,
 * hide and destroy it.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IGoogleMobileAdsBannerClient
    {
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        void DestroyBannerView();

        void HideBannerView();

        void LoadAd(AdRequest request);

        void ShowBannerView();
    }
}
