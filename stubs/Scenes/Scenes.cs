/*
 * Stand-in for the engine's scene files: code that builds what each scene holds (objects, names,
 * children, tags, colliders and the components the scripts look up, with blank art), registered
 * with the player under the build order the scripts use.
 */
using System;
using UnityEngine;
using ObvoTo.GoogleSDK;

public static partial class Scenes
{
	public static void Register()
	{
		Player.RegisterScene(0, "Launcher", Launcher);
		Player.RegisterScene(1, "Loader", Loader);
		RegisterMenus();
		RegisterBattles();
		Prefabs.Register();
	}

	static partial void RegisterMenus();
	static partial void RegisterBattles();

	/// <summary>The camera every scene holds: orthographic, 70 pixels a unit, showing x 0 to 11.43 and y 0 to 6.86.</summary>
	internal static Camera MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(400f / 70f, 240f / 70f, -10);
		Camera camera = go.AddComponent<Camera>();
		camera.orthographicSize = 240f / 70f;
		return camera;
	}

	internal static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	private static void Launcher()
	{
		MainCamera();
		Add<Launcher>("Launcher");
	}

	/// <summary>Also holds the objects that live across scenes and that nothing creates.</summary>
	private static void Loader()
	{
		MainCamera();
		Add<GameLoader>("GameLoader").splashTex = Resources.Load<Texture2D>("UI/splash");
		Add<GUIManager>("GUIManager");
		Add<TransitionGate>("TransitionGate");
		GameObject ga = new GameObject("GA");
		ga.AddComponent<GoogleAnalyticsV3>();
		ga.AddComponent<GA>();
		Add<AchievementManager>("AchievementManager");
	}
}
