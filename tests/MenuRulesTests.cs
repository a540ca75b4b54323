/*
 * Calls PersonalManager directly, without any menu, to pin the rules the screens rely on: what
 * UseSlot returns and loads, when Proud mode unlocks, how stars add up along the level branches,
 * and what crystals and upgrades cost. Win records a story result with only the level and the
 * stars set, every other count zero.
 */
using Xunit;
using static MenuFlow;

/// <summary>The rules the menus rest on: save slots, the unlock chain, spending crystals, upgrade costs.</summary>
public class MenuRulesTests
{
	private static void Win(PersonalManager pm, int level, int stars)
	{
		pm.CompleteStory(level, stars, 0, 0, 0, 0, 0, pm.Inventory, 0, 0, 0);
	}

	[Fact]
	public void ASlotIsCreatedOnlyWhenAskedContinuedWithItsOwnProgressAndDeleted()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = PersonalManager.Instance;
			// UseSlot returns true only when it loads an existing save; with create set it still
			// returns false but starts a new slot.
			Assert.False(pm.UseSlot(Slot1, GameEnum.GameplayMode.CLASSIC, false));
			Assert.Null(pm.GetSavePreview(Slot1));
			Assert.False(pm.UseSlot(Slot1, GameEnum.GameplayMode.CLASSIC, true));
			pm.AddCrystals(50);
			Win(pm, 0, 3);
			// No SaveData is called, yet slot 1 later keeps its win and SLOT2 has a preview, so
			// the test relies on UseSlot writing the slots out; level 0 of the new slot reads -1,
			// not won.
			Assert.False(pm.UseSlot(PersonalManager.SaveSlot.SLOT2, GameEnum.GameplayMode.PROUD, true));
			Assert.Equal(-1, pm.GetLevel(0));
			// Loading keeps the slot's own Classic mode whatever mode is passed, along with its 3
			// stars and 50 crystals.
			Assert.True(pm.UseSlot(Slot1, GameEnum.GameplayMode.PROUD, false));
			Assert.False(pm.ProudMode);
			Assert.Equal(3, pm.GetLevel(0));
			Assert.Equal(50, pm.Crystals);
			PersonalManager.SavePreview preview = pm.GetSavePreview(Slot1);
			Assert.Equal(1, preview.lvCompleted);
			Assert.Equal(3, preview.starCollected);
			pm.DeleteSlot(Slot1);
			Assert.Null(pm.GetSavePreview(Slot1));
			Assert.NotNull(pm.GetSavePreview(PersonalManager.SaveSlot.SLOT2));
		}
	}

	[Fact]
	public void ProudUnlocksForAllSlotsOnceASavedSlotIsProudOrHasSixCompletions()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = Seed(GameEnum.GameplayMode.CLASSIC, 0, 1, 1, 1, 1, 1);
			// IsProudUnlocked is checked only after GetSavePreview has read the slot; five
			// completions are not enough and a sixth unlocks Proud mode.
			pm.GetSavePreview(Slot1);
			Assert.False(pm.IsProudUnlocked());
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 1, 1, 1, 1, 1, 1);
			pm.GetSavePreview(Slot1);
			Assert.True(pm.IsProudUnlocked());
		}
	}

	[Fact]
	public void CompleteStoryKeepsTheBestStarsAndUnlocksAlongEachBranch()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = Seed(GameEnum.GameplayMode.CLASSIC, 0, 2, 3, 3, 3, 3, 3, 3, 3, 3);
			Assert.Equal(-1, pm.GetLevel(9));
			Win(pm, 0, 1);
			Win(pm, 0, 3);
			Assert.Equal(3, pm.GetLevel(0));
			// Nine levels seeded at 2 + 8 × 3 = 26 stars; the 1-star win keeps the better 2, and
			// the 3-star win raises it, giving 27.
			Assert.Equal(27, pm.TotalStar);
			Win(pm, 9, 3);
			// In Classic mode winning level 9 opens neither branch after it.
			Assert.False(pm.IsLevelUnlocked(10) || pm.IsLevelUnlocked(12));

			pm = Seed(PersonalManager.SaveSlot.SLOT2, GameEnum.GameplayMode.PROUD, 0, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3);
			Assert.Equal(-1, pm.GetLevel(10));
			Assert.Equal(-1, pm.GetLevel(12));
			Win(pm, 10, 3);
			Win(pm, 11, 3);
			// With 11 won, 12 is open but not won (-1) and 13 still reads -2, so 13 waits for 12.
			Assert.Equal(new[] { 3, -1, -2 }, new[] { pm.GetLevel(11), pm.GetLevel(12), pm.GetLevel(13) });
			Win(pm, 12, 3);
			Win(pm, 13, 3);
			Assert.Equal(-1, pm.GetLevel(14));
			pm.CompleteKingChallenge(0, 0, 0, 0, 0, 0, pm.Inventory, 0, 0, 0);
			pm.CompleteKingChallenge(0, 0, 0, 0, 0, 0, pm.Inventory, 0, 0, 0);
			// Fourteen Proud levels at 3 stars make 42; the two King's challenge completions of
			// level 0 add a single star between them, giving 43.
			Assert.Equal(43, pm.TotalStar);
		}
	}

	[Fact]
	public void SpendingCrystalsNeedsEnoughOfThemAndAPositiveAmount()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = Seed(GameEnum.GameplayMode.CLASSIC, 5000);
			// More than the 5000 held, zero and a negative amount are all refused; spending
			// exactly 5000 leaves 0 and is added to CrystalsSpent.
			Assert.False(pm.UseCrystals(6000));
			Assert.False(pm.UseCrystals(0));
			Assert.False(pm.UseCrystals(-5));
			Assert.True(pm.UseCrystals(5000));
			Assert.Equal(0, pm.Crystals);
			Assert.Equal(5000, pm.CrystalsSpent);
			pm.AddItem(GameEnum.ShopItem.RABBIT);
			Assert.Equal(1, pm.GetItemCount(GameEnum.ShopItem.RABBIT));
		}
	}

	[Fact]
	public void UpgradesCostThreeFiveSevenTenFromFreeStarsAndResetRefundsThemAll()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = Seed(GameEnum.GameplayMode.PROUD, 0, 3, 3, 3, 3, 3);
			// Five levels at 3 stars give 15 free stars; princess tier 1 costs 3, and asking for
			// it again is refused.
			Assert.True(pm.UnlockUpgrade(PersonalManager.UPGRADE_PRINCESS, 1));
			Assert.False(pm.UnlockUpgrade(PersonalManager.UPGRADE_PRINCESS, 1));
			Assert.True(pm.UnlockUpgrade(PersonalManager.UPGRADE_TOWER, 2));
			// Tower tier 2 at 5 brings the total to 8, so mage tier 4 at 10 would need 18 and is
			// refused, while tier 3 at 7 uses the last stars, 15 in all.
			Assert.False(pm.UnlockUpgrade(PersonalManager.UPGRADE_MAGE, 4));
			Assert.True(pm.UnlockUpgrade(PersonalManager.UPGRADE_MAGE, 3));
			Assert.Equal(15, pm.StarUsed);
			Assert.False(pm.UnlockUpgrade(PersonalManager.UPGRADE_ARCHER, 1));
			pm.SaveData();
			pm.UseSlot(Slot1, GameEnum.GameplayMode.PROUD, false);
			Assert.Equal(15, pm.StarUsed);
			pm.ResetUpgrade();
			Assert.Equal(0, pm.StarUsed);
			// Reset clears all four tier states and gives back all 15 stars, so archer tier 4 at
			// 10 then fits.
			Assert.Equal(new bool[4], pm.GetUpgradeStates(PersonalManager.UPGRADE_MAGE));
			Assert.True(pm.UnlockUpgrade(PersonalManager.UPGRADE_ARCHER, 4));
			Assert.Equal(10, pm.StarUsed);
		}
	}
}
