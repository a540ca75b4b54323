/*
 * Drives the LevelSelection map: each test seeds a slot, reaches the map through MenuFlow, then
 * checks what the map draws, prints and asks to load. Progress changed while the map is showing
 * only appears after Revisit leaves for the records scene and comes back, which is how the tests
 * replay the return from a battle. The LevelSelection static flags, set before ToMap, pick the
 * notices the map pops up, and these tests show one notice per visit.
 */
using UnityEngine;
using Xunit;
using static MenuFlow;

/// <summary>Jobs 14 to 17: the level map, its levels and offers, its settings and the hero room.</summary>
public class MenuMapTests
{
	/// <summary>Leaves the map for the records and comes back, as after a battle.</summary>
	private static void Revisit(Harness h)
	{
		// Escape on the records scene goes back to the map, and 1.2 seconds wait out that scene
		// change in the same way Go does.
		Go(h, "buttonachievement");
		Player.Key(KeyCode.Escape);
		Player.Wait(1.2f);
	}

	[Fact]
	public void AWonLevelOpensTheNextAlongItsPathThenTheShopNotice()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = Seed(GameEnum.GameplayMode.CLASSIC, 0);
			ToMainMenu(h);
			ToMap(h);
			// With no level won, two levels on the map are drawn as "Locked".
			Assert.Equal(2, Player.Drawn.FindAll(item => item.Text == "Locked").Count);
			// The map is already up, so this win only shows after Revisit.
			pm.CompleteStory(0, 3, 120, 0, 0, 0, 0, pm.Inventory, 0, 0, 0);
			Revisit(h);
			// While the new-level effect plays, no plain buttonlevel is drawn yet; it appears
			// after the Tako dialog and the shop notice have been dismissed.
			Assert.DoesNotContain(Player.Drawn, item => item.Style == "buttonlevel");
			Assert.True(Until(() => h.Printed("plays 'Sounds/SFX/suara level unlocked'"), 2));
			Assert.True(GameObject.Find("NewLevelFX(Clone)").GetComponent<ParticleSystem>().isPlaying);
			// Once the next level opens, four path pieces whose textures start with
			// UI/Level/mapway0 are drawn.
			Assert.Equal(4, Player.Drawn.FindAll(item => item.Texture != null && item.Texture.StartsWith("UI/Level/mapway0")).Count);
			Assert.True(Until(() => h.Shows("Tako"), 3));
			BattleFlow.SkipDialog();
			Assert.True(Until(() => h.Shows("Shop is OPEN!"), 1));
			// "0 / 3" and "120" come from this win's 3 stars and the 120 passed to CompleteStory.
			Assert.True(h.Shows("0 / 3") && h.Shows("120"));
			h.Tap("OK");
			h.Find("buttonlevel");
			h.Find("buttonshop");
		}
	}

	[Fact]
	public void TheClassicEndHeroRoomAndProudNoticesShowOneAVisit()
	{
		using (Harness h = new Harness()) {
			// Ten levels won at 3 stars each finish Classic mode; hero 0 is unlocked and selected
			// before the save so the hero room has a hero to show.
			PersonalManager pm = Seed(GameEnum.GameplayMode.CLASSIC, 0, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3);
			pm.UnlockHero(0);
			pm.SelectHero(0);
			pm.SaveData();
			ToMainMenu(h);
			// Three notices are queued at once and come out one per visit: the Classic ending,
			// then the hero room, then Proud mode.
			LevelSelection.ShowHeroInfo = true;
			LevelSelection.ShowVictoryClassic = true;
			LevelSelection.ShowProudInfo = true;
			ToMap(h);
			Assert.Null(GameObject.Find("CastleDark"));
			Assert.True(Until(() => h.Shows("Congratulations! You have completed the Classic Mode!"), 2));
			h.Tap("OK");
			Assert.False(h.Shows("Congratulations!"));
			Revisit(h);
			Assert.True(Until(() => h.Shows("Hero's room is OPEN!"), 2));
			h.Tap("OK");
			Revisit(h);
			Assert.True(Until(() => h.Shows("Proud Mode is Unlocked"), 2));
			h.Tap("OK");
			h.Find("buttonhome");
		}
	}

	[Fact]
	public void PassingTheFifthLevelAsksForARatingThenFeedback()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = Seed(GameEnum.GameplayMode.CLASSIC, 0, 3, 3, 3, 3);
			ToMainMenu(h);
			ToMap(h);
			// Level index 4 is the fifth level; winning it is what brings up the rating prompt.
			pm.CompleteStory(4, 2, 0, 0, 0, 0, 0, pm.Inventory, 0, 0, 0);
			Revisit(h);
			Assert.True(Until(() => h.Shows("Rate 5 stars"), 4));
			// Declining the rating leads to the feedback prompt, whose button prints a mailto
			// link.
			h.Tap("No, thanks");
			Assert.True(Until(() => h.Shows("Give Feedback"), 1));
			h.Tap("Give Feedback");
			Assert.True(h.Printed("[url] mailto:"));
			h.Find("buttonhome");
		}
	}

	[Fact]
	public void ALevelsBoxShowsItsStoryAndGoStartsIt()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 3);
			ToMainMenu(h);
			ToMap(h);
			// Level 0 was won with 3 stars, so its box shows the three-star cap, a single Go and
			// the King's challenge as unavailable in Classic mode.
			h.Tap("buttonlevelcompleted");
			Assert.True(h.Shows("Forest 1"));
			Assert.Contains(Player.Drawn, item => item.Texture == "UI/capBintang3");
			Assert.Contains(Player.Drawn, item => item.Texture == "UI/Level/kings challenge unavailable");
			Assert.Single(Player.Drawn.FindAll(item => item.Text == "Go"));
			h.Tap("buttonclose");
			h.Tap("buttonlevel");
			Assert.True(h.Shows("Forest 2"));
			h.Tap("Go");
			Assert.Equal(GameEnum.GameMode.Story, GameManager.Mode);
			Assert.True(LoadRequested(h, "Lv. 2"));
		}
	}

	[Fact]
	public void ACompletedProudLevelOffersTheKingsAndTakosChallenges()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.PROUD, 0, 3);
			ToMainMenu(h);
			ToMap(h);
			h.Tap("buttonlevelcompleted");
			// In Proud mode a completed level offers three Go buttons, and index 1 is the King's
			// challenge, which asks for confirmation before it starts.
			Assert.Equal(3, Player.Drawn.FindAll(item => item.Text == "Go").Count);
			Assert.Contains(Player.Drawn, item => item.Texture == "UI/Level/tako challenge");
			h.Tap("Go", 1);
			Assert.True(h.Shows("King's Challenge"));
			h.Tap("Cancel");
			Assert.False(h.Shows("King's Challenge"));
			h.Tap("Go", 1);
			h.Tap("Let's Go!");
			Assert.Equal(GameEnum.GameMode.KingChallenge, GameManager.Mode);
			// "Lv. 1" is level 0's scene; the load is asked for with GameManager.Mode already set
			// to KingChallenge.
			Assert.True(LoadRequested(h, "Lv. 1"));
		}
	}

	[Fact]
	public void ProudLevelsPastTheThirdOfferTheFullVersionWhichStaysUnpaid()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.PROUD, 0, 3, 3, 3, 3);
			ToMainMenu(h);
			ToMap(h);
			// Index 3 is the fourth completed level, the first one past the third, so it brings up
			// the full-version offer instead of its box.
			h.Tap("buttonlevelcompleted", 3);
			Assert.True(Until(() => h.Shows("Enjoy the game?"), 1));
			h.Tap("Buy");
			// No purchase completes, so Buy ends in "Purchase failed!" and FullVersion stays
			// false.
			Assert.True(Until(() => h.Shows("Purchase failed!"), 1));
			h.Tap("OK");
			Assert.False(h.Shows("Enjoy the game?"));
			Assert.False(PersonalManager.Instance.FullVersion);
			h.Find("buttonlevelcompleted");
		}
	}

	[Fact]
	public void MapTogglesAndTheChosenHeroAreKeptWhenHomeSaves()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = Seed(GameEnum.GameplayMode.PROUD, 0, 3);
			pm.UnlockHero(0);
			pm.UnlockHero(1);
			pm.SelectHero(0);
			pm.SaveData();
			ToMainMenu(h);
			ToMap(h);
			// The map's music toggle mutes at once, as the main menu's does.
			h.Tap("togglebgm");
			Assert.True(h.Printed("[sound] BGM Manager volume 0"));
			// The knight button opens the hero room; two frames later the archer is chosen,
			// selected and the room closed, with a frame before home so the close is processed.
			h.Tap("buttonheroknight");
			Player.Frames(2);
			h.Tap("buttonheroarcher");
			h.Tap("Select");
			h.Tap("buttonclose");
			Player.Frame();
			Go(h, "buttonhome");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			// After the restart the map draws the archer as the chosen hero and music still
			// unticked, so leaving through home saved both.
			h.Restart();
			Player.Wait(8);
			ToMap(h);
			h.Find("buttonheroarcher");
			Assert.Contains(Player.Drawn, item => item.Kind == "toggle [ ]" && item.Style == "togglebgm");
		}
	}

	[Fact]
	public void BuyingAHeroInTheHeroRoomGoesToTheStoreUnpaid()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = Seed(GameEnum.GameplayMode.PROUD, 0, 3);
			pm.UnlockHero(0);
			pm.SelectHero(0);
			pm.SaveData();
			ToMainMenu(h);
			ToMap(h);
			h.Tap("buttonheroknight");
			Assert.True(Until(() => h.Shows("Select Hero"), 1));
			h.Tap("buttonheromage");
			Assert.True(h.Shows("Leila Tawning"));
			// Buying the mage fails, leaving hero 2 locked and hero 0 still selected.
			h.Tap("Buy");
			Assert.True(Until(() => h.Shows("Purchase failed!"), 1));
			h.Tap("OK");
			Assert.False(pm.IsHeroUnlocked(2));
			Assert.Equal(0, pm.SelectedHero);
		}
	}
}
