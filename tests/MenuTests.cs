/*
 * Covers the splash, the main menu, the save-slot screen, the prologue and the story dialogs on
 * the map, each from a fresh Harness. Slots come from Seed or from tapping Create, and a saved
 * slot shows up as an okbeta file under DataPath numbered from 0 for the first slot. A Restart
 * inside a test is a second run of the player over the same files and settings.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static MenuFlow;

/// <summary>Jobs 2 to 11 and 13: the splash, the main menu, the save slots, the prologue and the story dialogs.</summary>
public class MenuTests
{
	[Fact]
	public void SplashShowsThePictureAndPlaysTheJingleThenTheMainMenuLoads()
	{
		using (Harness h = new Harness()) {
			h.WithExpansionFile();
			h.Start();
			// One more frame draws the splash picture and starts the jingle on the BGM manager.
			Player.Frame();
			Assert.Contains(Player.Drawn, item => item.Texture == "UI/splash");
			Assert.True(h.Printed("[sound] BGM Manager plays 'Sounds/SFX/LaguLogoBelraLin'"));
			Player.Wait(2.3f);
			// After 2.3 seconds the Loader is up, and 0.3 seconds later the main menu, which logs
			// its screen.
			Assert.Equal("Loader", Application.loadedLevelName);
			Player.Wait(0.3f);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.True(h.Printed("[analytics] screen MainMenu"));
		}
	}

	[Fact]
	public void TogglesMuteMusicAndEffectsAtOnceAndSaveTheChoice()
	{
		using (Harness h = new Harness()) {
			ToMainMenu(h);
			h.Tap("togglebgm");
			Assert.True(h.Printed("[sound] BGM Manager volume 0"));
			h.Tap("togglesfx");
			Assert.True(h.Printed("[sound] SFX Manager volume 0"));
			// GetInt defaults to 1 here, so a sum of 0 shows both choices were saved as 0.
			Assert.Equal(0, PlayerPrefs.GetInt("BGM", 1) + PlayerPrefs.GetInt("SFX", 1));
			h.Tap("togglebgm");
			Assert.True(h.Printed("[sound] BGM Manager volume 1"));
			// Here the default is 0, so reading 1 shows that unmuting was saved too.
			Assert.Equal(1, PlayerPrefs.GetInt("BGM", 0));
		}
	}

	[Fact]
	public void SocialButtonsOpenTheirPagesAndRatingThanksAfterTheStore()
	{
		using (Harness h = new Harness()) {
			ToMainMenu(h);
			h.Tap("buttonfb");
			h.Tap("buttontwitter");
			h.Tap("buttonweb");
			// The three social buttons each open an http page; the rate button opens the store,
			// and the thanks only appears about a second later.
			Assert.Equal(3, h.Output.FindAll(line => line.StartsWith("[url] http")).Count);
			h.Tap("buttonrate");
			Assert.True(h.Printed("[url] market://details?id="));
			Assert.False(h.Shows("Thank You"));
			Player.Wait(1.1f);
			Assert.True(h.Shows("Thank You"));
			h.Tap("OK");
			Assert.False(h.Shows("Thank You"));
		}
	}

	[Fact]
	public void AboutClosesWithItsXOrEscape()
	{
		using (Harness h = new Harness()) {
			ToMainMenu(h);
			h.Tap("About");
			// The About box shows the version; the X and Escape both close it, and Escape here
			// does not quit the player.
			Assert.True(h.Shows("v2.6.1"));
			h.Tap("buttonclose");
			Assert.False(h.Shows("v2.6.1"));
			h.Tap("About");
			Player.Key(KeyCode.Escape);
			Assert.False(h.Shows("v2.6.1"));
			Assert.False(Player.HasQuit);
		}
	}

	[Fact]
	public void StartShowsEachSlotsModeLevelsAndStars()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 3, 2);
			Seed(PersonalManager.SaveSlot.SLOT2, GameEnum.GameplayMode.PROUD, 0, 1);
			ToMainMenu(h);
			h.Tap("Start");
			// Slot 1 has two levels won at 3 + 2 = 5 stars, slot 2 one level at 1 star, and the
			// third slot is empty, giving two Continue buttons and one Create.
			Assert.True(h.Shows("2 levels completed\n5 stars collected"));
			Assert.True(h.Shows("1 levels completed\n1 stars collected"));
			Assert.True(h.Shows("Empty Slot"));
			Assert.Contains(Player.Drawn, item => item.Texture == "UI/classicMode");
			Assert.Contains(Player.Drawn, item => item.Texture == "UI/proudMode");
			Assert.Equal(2, Player.Drawn.FindAll(item => item.Text == "Continue").Count);
			h.Find("Create");
		}
	}

	[Fact]
	public void CreateStartsClassicAtOnceAndOffersTheModesOnceProudIsUnlocked()
	{
		using (Harness h = new Harness()) {
			ToMainMenu(h);
			h.Tap("Start");
			// With Proud mode locked, Create goes straight to the Opening scene in Classic mode
			// and writes okbeta0.dat for the first slot.
			Go(h, "Create");
			Assert.Equal("Opening", Application.loadedLevelName);
			Assert.False(PersonalManager.Instance.ProudMode);
			Assert.True(File.Exists(Path.Combine(h.DataPath, "okbeta0.dat")));
			PersonalManager.Instance.UnlockProudMode();
			h.Restart();
			Player.Wait(8);
			h.Tap("Start");
			h.Tap("Create");
			Assert.True(h.Shows("Select Mode"));
			// Once Proud mode is unlocked, Create asks for a mode first; Go index 1 picks Proud,
			// and the new slot in the second position is saved as okbeta1.dat.
			Go(h, "Go", 1);
			Assert.Equal("Opening", Application.loadedLevelName);
			Assert.True(PersonalManager.Instance.ProudMode);
			Assert.True(File.Exists(Path.Combine(h.DataPath, "okbeta1.dat")));
		}
	}

	[Fact]
	public void ContinueOpensTheMapWithTheSlotsProgress()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 750, 3, 2);
			ToMainMenu(h);
			ToMap(h);
			Assert.Equal("LevelSelection", Application.loadedLevelName);
			// The map shows the seeded 750 crystals and 0 of 5 stars used, with two levels drawn
			// as completed and one open.
			Assert.True(h.Shows("0 / 5") && h.Shows("750"));
			Assert.Equal(2, Player.Drawn.FindAll(item => item.Style == "buttonlevelcompleted").Count);
			Assert.Single(Player.Drawn.FindAll(item => item.Style == "buttonlevel"));
		}
	}

	[Fact]
	public void DeleteEmptiesTheSlotOnlyAfterTheConfirmation()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 3);
			ToMainMenu(h);
			h.Tap("Start");
			h.Tap("Delete");
			Assert.True(h.Shows("Delete save data in slot 1?"));
			h.Tap("Cancel");
			// The confirm button is also labelled Delete, so the second tap confirms; all three
			// slots then read empty and the slot file is gone.
			h.Tap("Delete");
			h.Tap("Delete");
			Assert.Equal(3, Player.Drawn.FindAll(item => item.Text == "Empty Slot").Count);
			Assert.False(File.Exists(Path.Combine(h.DataPath, "okbeta0.dat")));
		}
	}

	[Fact]
	public void QuitWithTheXOrEscape()
	{
		using (Harness h = new Harness()) {
			ToMainMenu(h);
			// Both the X and Escape quit from the main menu; the restart gives a running player
			// for the second check.
			h.Tap("buttonclose");
			Assert.True(Player.HasQuit);
			h.Restart();
			Player.Wait(8);
			Player.Key(KeyCode.Escape);
			Assert.True(Player.HasQuit);
		}
	}

	[Fact]
	public void ThePrologueRevealsTheActorsThenTheTutorialAndSkipGoesAtOnce()
	{
		using (Harness h = new Harness()) {
			ToMainMenu(h);
			h.Tap("Start");
			Go(h, "Create");
			// The prologue opens with BGDark and without the princess; after five seconds
			// EvilKing/Jaw exists, and within nine the Tutorial is asked for with the mode set to
			// Tutorial and achievement 39 earned.
			Assert.Null(GameObject.Find("Princess"));
			Assert.NotNull(GameObject.Find("BGDark"));
			Player.Wait(5);
			Assert.NotNull(GameObject.Find("EvilKing/Jaw"));
			Assert.True(LoadRequested(h, "Tutorial", 9));
			Assert.Equal(GameEnum.GameMode.Tutorial, GameManager.Mode);
			Assert.True(PersonalManager.Instance.GetAchievements()[39]);

			h.Restart();
			Player.Wait(8);
			h.Tap("Start");
			Go(h, "Create");
			// Skip asks for the Tutorial at once, and the new slot made after the restart does not
			// earn achievement 39.
			h.Tap("Skip");
			Assert.True(LoadRequested(h, "Tutorial"));
			Assert.False(PersonalManager.Instance.GetAchievements()[39]);
		}
	}

	[Fact]
	public void StoryDialogLineFinishesOnATapMovesOnOnTheNextAndEscapeSkips()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 3);
			ToMainMenu(h);
			// LevelDialog is set before the map loads, so a story dialog starts with Tako's line.
			LevelSelection.LevelDialog = 1;
			ToMap(h);
			Assert.True(Until(() => h.Shows("Tako"), 2));
			Assert.False(h.Shows("Well done, your majesty!!"));
			// The first tap finishes the line being typed out; the next tap moves on, and one more
			// brings up Rena's line.
			Player.Tap(400, 150);
			Assert.True(h.Shows("Well done, your majesty!!"));
			Player.Tap(400, 150);
			Player.Tap(400, 150);
			Assert.True(h.Shows("Rena") && h.Shows("Thank you very much Tako!"));
			// Escape skips the rest of the dialog, and the map's buttons come back.
			Player.Key(KeyCode.Escape);
			Assert.False(h.Shows("Thank you very much Tako!"));
			BattleFlow.SkipDialog();
			Assert.Equal("LevelSelection", Application.loadedLevelName);
			h.Find("buttonhome");
		}
	}
}
