/*
 * Walks from the map into the shop, upgrade, records and almanac scenes, tapping items found by
 * their text or by one word of their style, which for the image buttons is the texture path, and
 * checks what gets drawn. What a scene saved is read back afterwards by calling UseSlot on the
 * slot, so the assertions only pass if leaving the scene wrote it.
 */
using UnityEngine;
using Xunit;
using static MenuFlow;

/// <summary>Jobs 18 to 22: the shop, the upgrades, the records, the achievement pop-up and the almanac.</summary>
public class MenuScreensTests
{
	[Fact]
	public void ShopSellsForCrystalsRefusesWithoutAndSavesOnLeaving()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 7000, 3);
			ToMainMenu(h);
			ToMap(h);
			Go(h, "buttonshop");
			Assert.True(h.Shows("Do you want to buy anything?"));
			h.Tap("buttontransparent", 0);
			// Buying the first item takes 7000 down to 5,000; the fifth item costs more than that
			// and is refused without changing the count.
			Assert.True(h.Shows("Thank you. Anything else?") && h.Shows("5,000"));
			h.Tap("buttontransparent", 4);
			Assert.True(h.Shows("You don't have enough diamonds.") && h.Shows("5,000"));
			h.Tap("buttonplus");
			// The plus button offers more diamonds, and that purchase fails, leaving the count
			// unchanged.
			Assert.True(Until(() => h.Shows("More Diamonds?"), 1));
			h.Tap("Buy");
			Assert.True(Until(() => h.Shows("Purchase failed!"), 1));
			h.Tap("OK");
			h.Tap("buttonclose");
			Player.Frame();
			Go(h, "buttonback");
			Assert.Equal("LevelSelection", Application.loadedLevelName);
			PersonalManager pm = PersonalManager.Instance;
			pm.UseSlot(Slot1, GameEnum.GameplayMode.CLASSIC, false);
			// Reloading Slot1 after back shows the shop saved on leaving: 5000 crystals and the
			// one GOLD item bought.
			Assert.Equal(5000, pm.Crystals);
			Assert.Equal(1, pm.GetItemCount(GameEnum.ShopItem.GOLD));
		}
	}

	[Fact]
	public void UpgradesUnlockWithFreeStarsAreRefusedWithoutAndResetRefundsAll()
	{
		using (Harness h = new Harness()) {
			// SLOT2 is seeded first so a second slot exists to continue later; Slot1's three
			// 3-star levels give 9 free stars.
			Seed(PersonalManager.SaveSlot.SLOT2, GameEnum.GameplayMode.PROUD, 0, 3);
			Seed(GameEnum.GameplayMode.PROUD, 0, 3, 3, 3);
			ToMainMenu(h);
			ToMap(h);
			Go(h, "buttonupgrade");
			h.Tap("UI/upgrade/princess/bw/princess1");
			// Princess tier 1 costs 3, so upgrading shows 3 of 9 used and swaps the greyed image
			// for the coloured one.
			Assert.True(h.Shows("Meteor") && h.Shows("3"));
			h.Tap("Upgrade");
			Assert.True(h.Shows("3 / 9"));
			h.Find("UI/upgrade/princess/PNG/princess1");
			h.Tap("UI/upgrade/princess/bw/princess2");
			h.Tap("Upgrade");
			h.Tap("UI/upgrade/princess/bw/princess3");
			h.Tap("Upgrade");
			// Tier 2 at 5 brings the total to 8; tier 3 at 7 is more than the 1 left, so it plays
			// the failed sound and the count stays at 8 of 9.
			Assert.True(h.Printed("plays 'Sounds/SFX/failed'") && h.Shows("8 / 9"));
			h.Tap("Reset");
			// Reset frees all nine stars and greys princess tier 2 again.
			Assert.True(h.Shows("0 / 9"));
			h.Find("UI/upgrade/princess/bw/princess2");
			h.Tap("UI/upgrade/tower/bw/tower1");
			h.Tap("Upgrade");
			Go(h, "buttonback");
			PersonalManager pm = PersonalManager.Instance;
			pm.UseSlot(Slot1, GameEnum.GameplayMode.PROUD, false);
			// After back, the slot holds only tower tier 1 and 3 stars used.
			Assert.Equal(new[] { true, false, false, false }, pm.GetUpgradeStates(PersonalManager.UPGRADE_TOWER));
			Assert.Equal(3, pm.StarUsed);
			Go(h, "buttonhome");
			Player.Wait(5);
			// Home, five seconds for the main menu, then the second slot's Continue: that slot
			// keeps its own upgrades, so tower tier 1 still offers Upgrade.
			ToMap(h, 1);
			Go(h, "buttonupgrade");
			h.Tap("UI/upgrade/tower/bw/tower1");
			h.Find("Upgrade");
		}
	}

	[Fact]
	public void RecordsListTheAchievementsAndOpenPlayGames()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 3);
			ToMainMenu(h);
			ToMap(h);
			Go(h, "buttonachievement");
			Assert.Equal("AchievementMenu", Application.loadedLevelName);
			// Fifty-two achievements are listed; earned ones show their text, the others "?????".
			Assert.Equal(52, AchievementManager.Instance.GetAchievements().Length);
			Assert.True(h.Shows("?????") && h.Shows("Build 50 Barracks"));
			// Flings stop at either end of the list.
			for (int i = 0; i < 4; i++) {
				// Four upward drags carry the list to its last entries; two downward drags bring
				// it back to the top.
				Player.Drag(400, 450, 400, 100);
			}
			Player.Wait(3);
			Assert.True(h.Shows("Defeat Harpie with no tower destroyed"));
			for (int i = 0; i < 2; i++) {
				Player.Drag(400, 10, 400, 340);
			}
			Player.Wait(3);
			Assert.True(h.Shows("Build 50 Barracks"));
			// The Play Games button prints that the achievements were shown.
			h.Tap("UI/Achievement/btnPlayService");
			Assert.True(h.Printed("[achievements] shown"));
			Go(h, "buttonback");
			Assert.Equal("LevelSelection", Application.loadedLevelName);
		}
	}

	[Fact]
	public void AnAchievementEarnedPopsUpAndIsThenListed()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 3);
			ToMainMenu(h);
			ToMap(h);
			Go(h, "buttonalmanac");
			// Opening the almanac earns "Bright Future", whose pop-up has gone after 3.5 seconds.
			Assert.True(h.Shows("New Achievement!!\nBright Future"));
			Player.Wait(3.5f);
			Assert.False(h.Shows("New Achievement!!"));
			Player.Key(KeyCode.Escape);
			Player.Wait(1.2f);
			Go(h, "buttonachievement");
			Assert.Equal("Bright Future", AchievementManager.Instance.GetAchievements()[37].title);
			// Entry 37 now has its title while entry 36, not earned, has a null title.
			Assert.Null(AchievementManager.Instance.GetAchievements()[36].title);
		}
	}

	[Fact]
	public void AlmanacEntriesStayLockedUntilHiredOrMet()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = Seed(GameEnum.GameplayMode.CLASSIC, 0, 3);
			// Army 0 is marked hired and enemy 5 met; the pages then show the archer and the ogre
			// open and the rest as locked markers, 9 on the guards page and 15 then 7 on the two
			// enemy pages.
			pm.SetArmyHired(0);
			pm.SetEnemyEncounter(5);
			pm.SaveData();
			ToMainMenu(h);
			ToMap(h);
			Go(h, "buttonalmanac");
			h.Tap("Guards");
			Assert.Equal(9, Player.Drawn.FindAll(item => item.Style == " Sprites/PlayUI/btnBuletLocked").Count);
			h.Tap("UI/Almanac/Guard/Button/eBtnArcher");
			Assert.True(h.Shows("Archer"));
			Player.Key(KeyCode.Escape);
			h.Tap("Enemies");
			Assert.Equal(15, Player.Drawn.FindAll(item => item.Style == " Sprites/PlayUI/btnBuletLocked").Count);
			h.Tap("UI/Almanac/Enemy/Button/eBtnOgre");
			Assert.True(h.Shows("Ogre"));
			h.Tap("Next");
			Assert.Equal(7, Player.Drawn.FindAll(item => item.Style == " Sprites/PlayUI/btnBuletLocked").Count);
		}
	}
}
