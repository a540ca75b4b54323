/*
 * Job 21 through the Play Games stand-in: an achievement earned in play is reported through
 * Social as it pops up. The pop-up from the almanac and Records' Play Games button keep their
 * tests in MenuScreensTests.
 */
using UnityEngine;
using Xunit;
using static MenuFlow;

public class ServiceAchievementTests
{
	[Fact]
	public void SpendingInTheShopEarnsShopaholicReportedThroughSocial()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 7000, 3);
			ToMainMenu(h);
			ToMap(h);
			Go(h, "buttonshop");
			h.Tap("buttontransparent", 0);
			h.Tap("buttontransparent", 1);
			Assert.False(h.Printed("[achievements] ACHIEVEMENT_ID_34"));
			h.Tap("buttontransparent", 0);
			Assert.True(Until(() => h.Shows("New Achievement!!\nShopaholic"), 2));
			Assert.True(h.Printed("[achievements] ACHIEVEMENT_ID_34 100%"));
			Go(h, "buttonback");
			Go(h, "buttonachievement");
			h.Tap("UI/Achievement/btnPlayService");
			Assert.Contains(h.Output, line => line.StartsWith("[achievements] shown:") && line.Contains("ACHIEVEMENT_ID_34 100%"));
		}
	}
}
