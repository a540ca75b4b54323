/*
 * Stand-in for the scene files of the menu and story scenes (2 Opening, 3 MainMenu, 5 Shop,
 * 6 LevelSelection, 7 UpgradeMenu, 8 AlmanacMenu, 9 AchievementMenu): each holds its camera, its
 * controller and the objects its scripts find by name, with blank sprites.
 */
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterMenus()
	{
		Player.RegisterScene(2, "Opening", Opening);
		Player.RegisterScene(3, "MainMenu", MainMenu);
		Player.RegisterScene(5, "Shop", () => Menu<ShopMenu>("ShopMenu"));
		Player.RegisterScene(6, "LevelSelection", LevelSelection);
		Player.RegisterScene(7, "UpgradeMenu", () => Menu<UpgradeMenu>("UpgradeMenu"));
		Player.RegisterScene(8, "AlmanacMenu", () => Menu<AlmanacMenu>("AlmanacMenu"));
		Player.RegisterScene(9, "AchievementMenu", () => Menu<AchievementMenu>("AchievementMenu"));
	}

	private static void Menu<T>(string name) where T : Component
	{
		MainCamera();
		Add<T>(name);
	}

	private static void Opening()
	{
		MainCamera();
		Battle.Anim("BGDark");
		Battle.Art("Ground");
		Transform king = Battle.Anim("EvilKing").transform;
		Battle.Anim("Eye", king);
		Battle.Anim("Jaw", king);
		Battle.Anim("Princess");
		for (int i = 1; i <= 3; i++) {
			Battle.Anim("Enemy" + i);
		}
		Add<Opening>("Opening").bgm = Resources.Load<AudioClip>("Sounds/BGM/Opening");
	}

	private static void MainMenu()
	{
		MainCamera();
		Battle.Art("BGMenu");
		Battle.Art("Logo");
		Add<MainMenu>("MainMenu");
	}

	private static void LevelSelection()
	{
		MainCamera();
		Battle.Art("CastleDark");
		Add<LevelSelection>("LevelSelection");
	}
}
