/*
 * What the menu tests share: reaching the main menu, slots seeded with progress (standing in for
 * the battles that earn it), continuing a slot to the map, and waiting for a scene's load.
 */
using System;
using UnityEngine;

internal static class MenuFlow
{
	internal const PersonalManager.SaveSlot Slot1 = PersonalManager.SaveSlot.SLOT1;

	/// <summary>The splash, then the main menu once its intro has shown the buttons.</summary>
	internal static void ToMainMenu(Harness h)
	{
		h.WithExpansionFile();
		h.Start();
		Player.Wait(8);
	}

	/// <summary>A saved slot whose first levels were won with these stars, as the battles record them.</summary>
	internal static PersonalManager Seed(GameEnum.GameplayMode mode, int crystals, params int[] stars)
	{
		return Seed(Slot1, mode, crystals, stars);
	}

	internal static PersonalManager Seed(PersonalManager.SaveSlot slot, GameEnum.GameplayMode mode, int crystals, params int[] stars)
	{
		PersonalManager pm = PersonalManager.Instance;
		pm.UseSlot(slot, mode, true);
		pm.AddCrystals(crystals);
		for (int i = 0; i < stars.Length; i++) {
			pm.CompleteStory(i, stars[i], 0, 0, 0, 0, 0, pm.Inventory, 0, 0, 0);
		}
		pm.SaveData();
		return pm;
	}

	/// <summary>From the main menu, Start, then the n-th slot's Continue, to the map.</summary>
	internal static void ToMap(Harness h, int n = 0)
	{
		h.Tap("Start");
		h.Tap("Continue", n);
		Player.Wait(1.2f);
	}

	/// <summary>Taps a button that leaves for another scene and waits out the gate.</summary>
	internal static void Go(Harness h, string button, int n = 0)
	{
		h.Tap(button, n);
		Player.Wait(1.2f);
	}

	/// <summary>Runs frames until the condition holds, for at most that many seconds.</summary>
	internal static bool Until(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds / Player.FrameStep && !condition(); i++) {
			Player.Frame();
		}
		return condition();
	}

	/// <summary>The level was asked for: loaded once its scene is registered, else refused by the player.</summary>
	internal static bool LoadRequested(Harness h, string level, float seconds = 1)
	{
		return Until(() => Application.loadedLevelName == level || h.Printed("'" + level + "' couldn't be loaded"), seconds);
	}
}
