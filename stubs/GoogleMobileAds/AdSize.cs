/*
 * Stand-in for the Google Mobile Ads banner size, named by the banner client interface in
 * game/GoogleMobileAds/Common. No script makes a banner, so it has no members.
 */
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}
}
