/*
 * Jobs 17 and 18 through the billing stand-in: the store's prices shown and, with the stand-in
 * made to pay for the test, the hero, the full version and the crystal packs granted and saved;
 * then IAPShopMenu's fulfilment rules. The unpaid answers keep their tests in MenuMapTests and
 * MenuScreensTests.
 */
using UnityEngine;
using Xunit;
using static MenuFlow;
using static ServiceFlow;

public class ServicePurchaseTests
{
	[Fact]
	public void APaidHeroAndFullVersionAreGrantedAtTheStoresPriceAndSaved()
	{
		// The usings dispose in reverse order, so StorePays stops paying and clears the owned
		// inventory before the harness is disposed.
		using (Harness h = new Harness())
		using (new StorePays()) {
			// Four three-star Proud levels go into slot 1 with the knight chosen, so the map has
			// the hero room and a fourth completed-level button.
			SeedWithHero(Slot1, GameEnum.GameplayMode.PROUD, 0, 3, 3, 3, 3);
			ToMainMenu(h);
			ToMap(h);
			h.Tap("buttonheroknight");
			Assert.True(Until(() => h.Shows("Select Hero"), 1));
			h.Tap("buttonheroarcher");
			Assert.True(h.Shows("Axxa Poho") && h.Shows(OnePF.OpenIAB.PriceText));
			h.Tap("Buy");
			Paid(h);
			Assert.True(h.Printed("[analytics] event Proud / IAP Purchase / heroArcher = 1"));
			h.Tap("buttonheroarcher");
			h.Tap("Select");
			h.Tap("buttonclose");
			Player.Frame();
			h.Find("buttonheroarcher");
			// Index 3 is the fourth completed-level button. Before the full version is bought, it
			// opens the offer instead of the level.
			h.Tap("buttonlevelcompleted", 3);
			Assert.True(Until(() => h.Shows("Enjoy the game?"), 1));
			Assert.True(h.Shows("Play ALL") && Player.Drawn.Exists(item => item.Text != null && item.Text.EndsWith("only for " + OnePF.OpenIAB.PriceText)));
			h.Tap("Buy");
			Paid(h);
			Player.Frame();
			h.Tap("buttonlevelcompleted", 3);
			Assert.True(h.Shows("Edge of the Forest") && h.Shows("Go"));
			// Reading the slot back from its save file shows that the grants were written there,
			// not only held in memory.
			PersonalManager pm = Saved(Slot1);
			Assert.True(pm.IsHeroUnlocked(1) && pm.FullVersion);
		}
	}

	[Fact]
	public void TheThreeCrystalPacksShowTheStoresPricesAndWhenPaidAreAddedAndSaved()
	{
		using (Harness h = new Harness())
		using (new StorePays()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 3);
			ToMainMenu(h);
			ToMap(h);
			ToCrystalStore(h);
			foreach (string pack in new[] { "Sack", "Bag", "Chest" }) {
				Assert.True(h.Shows(pack + " of Diamonds\n\nonly " + OnePF.OpenIAB.PriceText));
			}
			for (int i = 0; i < 3; i++) {
				h.Tap("Buy", i);
				Paid(h);
			}
			// Diamond3 adds 60,000. With Diamond2's 20,000 from the last test below, the 85,000
			// total leaves 5,000 for the remaining pack.
			Assert.True(h.Printed("[analytics] event Classic / IAP Purchase / Diamond3 = 60000"));
			h.Tap("buttonclose");
			Player.Frame();
			Assert.True(h.Shows("85,000"));
			Go(h, "buttonback");
			Assert.Equal(85000, Saved(Slot1).Crystals);
		}
	}

	// IAPShopMenu's fulfilment rules: what the store's inventory holds is granted once to the slot in play.

	[Fact]
	public void AHeroTheStoreOwnsIsFoundAtAnotherSlotsFirstListing()
	{
		using (Harness h = new Harness())
		using (new StorePays()) {
			// Both slots start with only the knight. The mage is bought through ToMap(h), and the
			// grant is checked through ToMap(h, 1), whose save is slot 2.
			SeedWithHero(PersonalManager.SaveSlot.SLOT2, GameEnum.GameplayMode.CLASSIC, 0, 3);
			SeedWithHero(Slot1, GameEnum.GameplayMode.CLASSIC, 0, 3);
			ToMainMenu(h);
			ToMap(h);
			h.Tap("buttonheroknight");
			Assert.True(Until(() => h.Shows("Select Hero"), 1));
			h.Tap("buttonheromage");
			h.Tap("Buy");
			Paid(h);
			h.Restart();
			Player.Wait(8);
			ToMap(h, 1);
			h.Tap("buttonheroknight");
			Assert.True(Until(() => h.Shows("Select Hero"), 1) && h.Printed("owned: heroMage"));
			h.Tap("buttonheromage");
			h.Find("Select");
			// The mage is granted from that inventory, with no new purchase event.
			Assert.False(h.Printed("IAP Purchase"));
			Assert.True(Saved(PersonalManager.SaveSlot.SLOT2).IsHeroUnlocked(2));
		}
	}

	[Fact]
	public void AFullVersionTheStoreOwnsIsFoundAtTheFirstListingOfANewRun()
	{
		using (Harness h = new Harness())
		using (new StorePays()) {
			SeedWithHero(PersonalManager.SaveSlot.SLOT2, GameEnum.GameplayMode.PROUD, 0, 3, 3, 3, 3);
			Seed(GameEnum.GameplayMode.PROUD, 0, 3, 3, 3, 3);
			ToMainMenu(h);
			ToMap(h);
			h.Tap("buttonlevelcompleted", 3);
			Assert.True(Until(() => h.Shows("Enjoy the game?"), 1));
			h.Tap("Buy");
			Paid(h);
			h.Restart();
			Player.Wait(8);
			ToMap(h, 1);
			h.Tap("buttonheroknight");
			Assert.True(Until(() => h.Shows("Select Hero"), 1) && h.Printed("owned: OKFULL"));
			h.Tap("buttonclose");
			Player.Frame();
			h.Tap("buttonlevelcompleted", 3);
			// With the full version found in the inventory, the fourth level opens straight to Go
			// instead of the offer.
			Assert.False(h.Shows("Enjoy the game?"));
			Assert.True(h.Shows("Go"));
			Assert.True(Saved(PersonalManager.SaveSlot.SLOT2).FullVersion);
		}
	}

	[Fact]
	public void APaidCrystalPackIsConsumedAndCountedOnce()
	{
		using (Harness h = new Harness())
		using (new StorePays()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 3);
			ToMainMenu(h);
			ToMap(h);
			ToCrystalStore(h);
			h.Tap("Buy", 1);
			Paid(h);
			// There is exactly one consume line: a consumed pack leaves the inventory, so it
			// cannot be granted twice.
			Assert.Single(h.Output.FindAll(line => line == "[billing] consume sku Diamond2"));
			// Running the fulfilment check again by hand must not add the pack a second time, so
			// the crystals stay at 20,000.
			IAPShopMenu.Instance.CheckProductFulfillment();
			Assert.Equal(20000, PersonalManager.Instance.Crystals);
			h.Tap("buttonclose");
			Player.Frame();
			Go(h, "buttonback");
			h.Restart();
			Player.Wait(8);
			ToMap(h);
			Go(h, "buttonshop");
			h.Tap("buttonplus");
			// After the restart the inventory is empty, so nothing is fulfilled again and the save
			// still holds 20,000.
			Assert.True(Until(() => h.Shows("More Diamonds?"), 1) && h.Printed("owned: nothing"));
			Assert.Equal(20000, Saved(Slot1).Crystals);
		}
	}
}
