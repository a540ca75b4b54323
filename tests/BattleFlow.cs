/*
 * What the battle tests share: reaching a level as a player does (a seeded slot, the map, the
 * level, Go), tapping the battle's world objects by their place on the field, and the play box's
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

internal static class BattleFlow
{
	/// <summary>
	/// A slot whose levels before this one were won, then the map, the level and its n-th Go (story,
	/// King's, Tako's). Proud slots own the full version, so every level opens.
	/// </summary>
	internal static PersonalManager ToBattle(Harness h, int level, bool proud = false, int go = 0, Action<PersonalManager> setup = null, bool met = true)
	{
		int[] stars = new int[level + (go > 0 ? 1 : 0)];
		for (int i = 0; i < stars.Length; i++) {
			stars[i] = 3;
		}
		PersonalManager pm = MenuFlow.Seed(proud ? GameEnum.GameplayMode.PROUD : GameEnum.GameplayMode.CLASSIC, 0, stars);
		if (proud) {
			pm.SetFullVersion();
		}
		for (int i = 0; i < 23 && met; i++) {
			pm.SetEnemyEncounter(i);
		}
		if (setup != null) {
			setup(pm);
		}
		pm.SaveData();
		MenuFlow.ToMainMenu(h);
		MenuFlow.ToMap(h);
		Player.Wait(1);
		// The same battle each run: enemies' rows, hits and drops are drawn from one sequence.
		UnityEngine.Random.seed = level;
		Go(h, level, go);
		return PersonalManager.Instance;
	}

	/// <summary>On the map: the level, then its n-th Go.</summary>
	internal static void Go(Harness h, int level, int go = 0)
	{
		List<GuiItem> levels = Player.Drawn.FindAll(item => item.Style == "buttonlevel" || item.Style == "buttonlevelcompleted");
		Rect r = levels[level].Rect;
		Player.Tap(r.x + r.width / 2, r.y + r.height / 2);
		if (go == 1) {
			h.Tap("Go", go);
			MenuFlow.Go(h, "Let's Go!");
		} else {
			MenuFlow.Go(h, "Go", go);
		}
		Player.Wait(0.5f);
	}

	/// <summary>The level, wave and gold the info area shows.</summary>
	internal static string[] Info()
	{
		Transform info = GameObject.Find("InfoArea").transform;
		return new[] { "LevelText", "WaveText", "GoldText" }.Select(n => info.Find(n).GetComponent<TextMesh>().text).ToArray();
	}

	internal static int Gold()
	{
		return int.Parse(Info()[2].Substring(2).Replace(",", ""));
	}

	/// <summary>The classes of the enemies on the field, in the order they came.</summary>
	internal static List<string> Kinds()
	{
		return GameManager.GetEnemies().ConvertAll(e => e.GetType().Name);
	}

	/// <summary>Whether an active text object of that name shows that text.</summary>
	internal static bool Shows(string name, string text)
	{
		return Player.Screen().Exists(line => line.Contains("/" + name + " \"" + text + "\""));
	}

	/// <summary>Back through each line of the dialog on the screen.</summary>
	internal static void SkipDialog()
	{
		while (DialogManager.Instance.enabled) {
			Player.Key(KeyCode.Escape);
		}
		Player.Frame();
	}

	/// <summary>Taps a point of the field, in world units.</summary>
	internal static void TapWorld(float x, float y)
	{
		Player.Tap(x * 70, 480 - y * 70);
	}

	/// <summary>Taps one of the play box's ten buttons.</summary>
	internal static void TapBox(int button)
	{
		TapWorld(Scenes.PlayBoxButtonX[button], 0.35f);
	}

	/// <summary>Taps what stands at a world point and lets its action window slide in.</summary>
	internal static void Open(float x, float y)
	{
		TapWorld(x, y);
		Player.Wait(0.4f);
	}

	/// <summary>Taps button i of the action window's panel of n buttons: once to see it confirmed, again to act.</summary>
	internal static void Choose(int n, int i, bool confirm = true)
	{
		TapWorld(Scenes.ActionButtonX[n - 2][i], 3.9f);
		if (confirm) {
			TapWorld(Scenes.ActionButtonX[n - 2][i], 3.9f);
		}
	}

	/// <summary>The demon icon, then the spawn window's Spawn.</summary>
	internal static void SpawnWave()
	{
		TapWorld(10.43f, 6.2f);
		Player.Wait(0.4f);
		TapWorld(7.9f, 3.2f);
	}

	/// <summary>The towers stand at x 0.6, row r at y r + 1.28; barrack column c starts at x 1.79 + 1.19 c.</summary>
	internal static void OpenTower(int row)
	{
		Open(0.8f, row + 1.7f);
	}

	/// <summary>Taps a swordsman or the hero where it stands.</summary>
	internal static void OpenUnit(Unit u)
	{
		Open(u.Position.x, u.Position.y + 0.4f);
	}

	/// <summary>Taps the selector (or barrack) of column c at row r.</summary>
	internal static void TapColumn(int col, int row)
	{
		TapWorld(1.9f + 1.19f * col, row + 1.6f);
	}

	internal static void OpenBarrack(int col, int row)
	{
		Open(1.9f + 1.19f * col, row + 1.7f);
	}
}
