/*
 * Drives the real scenes through the stand-ins, as the player does: a fresh data folder per test,
 * the player's output kept, and taps on GUI items found by their text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Harness : IDisposable
{
	public readonly List<string> Output = new List<string>();
	public readonly string DataPath;

	public Harness()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "td-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable(Application.DataPathSetting, DataPath);
		Environment.SetEnvironmentVariable("EXPANSION_SOURCE", null);
		PlayerPrefs.Reload();
		Player.Output = Output.Add;
		Scenes.Register();
	}

	/// <summary>Puts the expansion file where the downloader looks, so the Launcher goes on at once.</summary>
	public void WithExpansionFile()
	{
		string obb = Path.Combine(DataPath, "obb");
		Directory.CreateDirectory(obb);
		File.WriteAllText(Path.Combine(obb, "main.1.com.example.towerdefence.obb"), "expansion");
	}

	public void Start(int scene = 0)
	{
		Output.Clear();
		Player.Start(scene);
		Player.Frame();
	}

	public bool Printed(string text)
	{
		return Output.Exists(line => line.Contains(text));
	}

	public void Dispose()
	{
		Player.Output = Console.WriteLine;
		Assert.Empty(Player.Exceptions);
		try {
			Directory.Delete(DataPath, true);
		} catch (IOException) {
		}
	}
}
