/*
 * Drives the real scenes through the stand-ins, as the player does: a fresh data folder and the
 * static state of a fresh start per test, the player's output kept, and taps on GUI items found by
 * their text or style.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
		ResetStatics();
		Player.Output = Output.Add;
		Scenes.Register();
	}

	/// <summary>The scripts (and the billing events they subscribe) whose static state outlives a scene, and that state as the process began with it.</summary>
	private static readonly Type[] kept = { typeof(PersonalManager), typeof(LevelSelection), typeof(MainMenu), typeof(IAPShopMenu), typeof(OpenIABHelper), typeof(GameManager), typeof(OpenIABEventManager), typeof(ObvoTo.GoogleSDK.AdManager) };
	private static Dictionary<FieldInfo, object> fresh;

	/// <summary>Puts that state back as a fresh start of the player has it.</summary>
	private static void ResetStatics()
	{
		bool first = fresh == null;
		if (first) {
			fresh = new Dictionary<FieldInfo, object>();
		}
		foreach (Type t in kept) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsLiteral || f.IsInitOnly) {
					continue;
				}
				if (first) {
					fresh[f] = f.GetValue(null);
				} else {
					f.SetValue(null, fresh[f]);
				}
			}
		}
	}

	/// <summary>A new run of the player on the same data folder: fresh static state and settings read again.</summary>
	public void Restart()
	{
		PlayerPrefs.Reload();
		ResetStatics();
		Start();
	}

	/// <summary>The n-th enabled button or toggle the last frame drew whose text, or one word of whose style, is this.</summary>
	public GuiItem Find(string textOrStyle, int n = 0)
	{
		foreach (GuiItem item in Player.Drawn) {
			bool control = item.Kind == "button" || item.Kind.StartsWith("toggle");
			if (control && item.Enabled && (item.Text == textOrStyle || Array.IndexOf((item.Style ?? "").Split(' '), textOrStyle) >= 0) && n-- == 0) {
				return item;
			}
		}
		throw new Xunit.Sdk.XunitException("no enabled button '" + textOrStyle + "' on the screen:\n" + string.Join("\n", Player.Screen()));
	}

	/// <summary>Taps the middle of that button.</summary>
	public void Tap(string textOrStyle, int n = 0)
	{
		Rect r = Find(textOrStyle, n).Rect;
		Player.Tap(r.x + r.width / 2, r.y + r.height / 2);
	}

	/// <summary>Whether the last frame drew a label, box or button whose text starts with this.</summary>
	public bool Shows(string text)
	{
		return Player.Drawn.Exists(item => item.Text != null && item.Text.StartsWith(text));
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
