/*
 * Stand-in for the Google Mobile Ads request: AdManager builds an empty one with
 * new AdRequest.Builder().Build(). The blank ads ask nothing of it.
 */
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
