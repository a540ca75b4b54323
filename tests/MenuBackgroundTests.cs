/*
 * Drives the menus through a Harness and checks what outlasts a scene or a run of the player: slot
 * progress and sound toggles across Restart, the analytics lines each screen prints, and the
 * menus' state after an application pause. Progress comes from Seed or from CompleteStory called
 * directly, not from battles.
 */
using UnityEngine;
using Xunit;
using static MenuFlow;

/// <summary>Jobs 37, 39 and 40 as the menus take part in them: saves and settings across a restart, analytics, application pause.</summary>
public class MenuBackgroundTests
{
	[Fact]
	public void ProgressAndSettingsSurviveARestartOfThePlayer()
	{
		using (Harness h = new Harness()) {
			ToMainMenu(h);
			h.Tap("togglesfx");
			h.Tap("Start");
			Go(h, "Create");
			PersonalManager pm = PersonalManager.Instance;
			// No SaveData call follows, so the 2 stars and 300 seen on the map after the restart
			// have to have been written out by the game itself.
			pm.CompleteStory(0, 2, 300, 0, 0, 0, 0, pm.Inventory, 0, 0, 0);
			// Restart keeps DataPath but resets the static state and rereads PlayerPrefs, so only
			// what reached disk survives; eight seconds then carry the player past the splash and
			// the intro.
			h.Restart();
			Player.Wait(8);
			// Effects were switched off before the restart and music was left on, so the two
			// toggles come back unticked and ticked.
			Assert.Contains(Player.Drawn, item => item.Kind == "toggle [ ]" && item.Style == "togglesfx");
			Assert.Contains(Player.Drawn, item => item.Kind == "toggle [x]" && item.Style == "togglebgm");
			ToMap(h);
			Assert.True(h.Shows("0 / 2") && h.Shows("300"));
			Assert.Single(Player.Drawn.FindAll(item => item.Style == "buttonlevelcompleted"));
		}
	}

	[Fact]
	public void EachScreenIsLoggedAndHomeLogsTheModesTotals()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.PROUD, 0, 3);
			ToMainMenu(h);
			ToMap(h);
			Go(h, "buttonshop");
			Go(h, "buttonback");
			Go(h, "buttonhome");
			string[] screens = { "MainMenu", "LevelSelection", "Shop", "LevelSelection", "MainMenu" };
			// Substring(19) drops the 19-character "[analytics] screen " prefix; the shop's back
			// button leads to LevelSelection and home to MainMenu, which gives these five names in
			// this order.
			Assert.Equal(screens, h.Output.FindAll(line => line.StartsWith("[analytics] screen ")).ConvertAll(line => line.Substring(19)));
			foreach (string total in new[] { "Total Story", "Total Tako Challenge", "Total King Challenge" }) {
				// Home logs an All count and a Win count for each of the three mode totals, and
				// both read 0 here even though Seed marks level 0 as won.
				Assert.True(h.Printed("[analytics] event Proud / " + total + " / All = 0"));
				Assert.True(h.Printed("[analytics] event Proud / " + total + " / Win = 0"));
			}
		}
	}

	[Fact]
	public void PauseAndResumeLeaveTheMenusAsTheyWere()
	{
		using (Harness h = new Harness()) {
			Seed(GameEnum.GameplayMode.CLASSIC, 0, 3);
			ToMainMenu(h);
			// Pause and resume run once on the main menu and once on the map with a frame in
			// between; afterwards both sound settings are still on and the map's level button
			// still opens its box.
			Player.ApplicationPause(true);
			Player.ApplicationPause(false);
			ToMap(h);
			Player.ApplicationPause(true);
			Player.Frame();
			Player.ApplicationPause(false);
			Player.Frame();
			Assert.True(GameSettings.Bgm && GameSettings.Sfx);
			Assert.Contains(Player.Drawn, item => item.Kind == "toggle [x]" && item.Style == "togglebgm");
			h.Tap("buttonlevelcompleted");
			Assert.True(h.Shows("Forest 1"));
		}
	}
}
