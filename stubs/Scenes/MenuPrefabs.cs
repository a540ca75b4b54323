/*
 * Stand-in for what the menus load from Resources: the particle prefabs (the GUI button effect and
 * the map's new-level effect, each an object with a ParticleSystem), and blank art of its own size
 * where a label draws its text beside a picture drawn at its size (a 128-pixel placeholder would
 * push the text out of the label).
 */
using System;
using UnityEngine;

internal static partial class Prefabs
{
	static partial void RegisterMenuPrefabs()
	{
		Resources.RegisterPrefab("Prefabs/Particles/ButtonFX", () => Scenes.Add<ParticleSystem>("ButtonFX").gameObject);
		Resources.RegisterPrefab("Prefabs/Particles/NewLevelFX", () => Scenes.Add<ParticleSystem>("NewLevelFX").gameObject);
		Resources.RegisterAsset("UI/bintang-text", new Texture2D(24, 24));
		Resources.RegisterAsset("UI/crystal-text", new Texture2D(24, 24));
		Resources.RegisterAsset("UI/Buttons/containerangka", new Texture2D(36, 30));
		Resources.RegisterAsset("UI/box achievement", new Texture2D(300, 90));
	}
}
