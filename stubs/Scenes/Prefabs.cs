/*
 * Stand-in for the engine's prefab files under Resources: code that builds what each prefab holds,
 * registered with Resources under the path the scripts load it by.
 */
using System;
using UnityEngine;

internal static partial class Prefabs
{
	internal static void Register()
	{
		Resources.RegisterPrefab("OpenIABEventManager", () => Scenes.Add<OpenIABEventManager>("OpenIABEventManager").gameObject);
		RegisterMenuPrefabs();
		RegisterBattlePrefabs();
	}

	static partial void RegisterMenuPrefabs();
	static partial void RegisterBattlePrefabs();
}
