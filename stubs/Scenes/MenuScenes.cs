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

	/// <summary>An object with a blank sprite, under a parent or at the root.</summary>
	private static GameObject Sprite(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/" + name);
		return go;
	}

	/// <summary>A sprite with an Animator, as each actor of the prologue is.</summary>
	private static GameObject Actor(string name, Transform parent = null)
	{
		GameObject go = Sprite(name, parent);
		go.AddComponent<Animator>();
		return go;
	}

	private static void Menu<T>(string name) where T : Component
	{
		MainCamera();
		Add<T>(name);
	}

	private static void Opening()
	{
		MainCamera();
		Actor("BGDark");
		Sprite("Ground");
		Transform king = Actor("EvilKing").transform;
		Actor("Eye", king);
		Actor("Jaw", king);
		Actor("Princess");
		for (int i = 1; i <= 3; i++) {
			Actor("Enemy" + i);
		}
		Add<Opening>("Opening").bgm = Resources.Load<AudioClip>("Sounds/BGM/Opening");
	}

	private static void MainMenu()
	{
		MainCamera();
		Sprite("BGMenu");
		Sprite("Logo");
		Add<MainMenu>("MainMenu");
	}

	private static void LevelSelection()
	{
		MainCamera();
		Sprite("CastleDark");
		Add<LevelSelection>("LevelSelection");
	}
}
