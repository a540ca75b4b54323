/*
 * The player: registers the scenes and prefabs, loads scene 0, and runs frames as the typed
 * commands ask, one a line on standard input (see README.md). It prints every line the game and
 * the stand-ins report.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Registers the scenes, starts scene 0 and runs one frame before any command is read. The loop
	/// ends when input runs out or once Player.HasQuit is set, as after the quit command. It
	/// returns 0 in both cases.
	/// </summary>
	public static int Main()
	{
		Scenes.Register();
		Player.Start(0);
		Player.Frame();
		// When input comes from a file or pipe, each command is echoed with "> ", so the output
		// reads as a transcript.
		bool echo = Console.IsInputRedirected;
		string line;
		while (!Player.HasQuit && (line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines whose first word starts with "#" are skipped without echo.
			if (w.Length == 0 || w[0].StartsWith("#")) {
				continue;
			}
			if (echo) {
				Console.WriteLine("> " + line.Trim());
			}
			try {
				Run(w);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				Console.WriteLine("? " + e.Message);
			}
		}
		return 0;
	}

	private static float F(string s)
	{
		// Invariant culture makes "0.5" parse the same in every locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static void Run(string[] w)
	{
		switch (w[0]) {
		case "tap":
			Player.Tap(F(w[1]), F(w[2]));
			break;
		case "drag":
			Player.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4]));
			break;
		case "key":
			Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
			break;
		case "wait":
			Player.Wait(F(w[1]));
			break;
		case "frames":
			Player.Frames(int.Parse(w[1]));
			break;
		case "screen":
			foreach (string s in Player.Screen()) {
				Console.WriteLine(s);
			}
			break;
		case "scene":
			Console.WriteLine("scene " + Application.loadedLevel + " " + Application.loadedLevelName);
			break;
		case "pause":
			// Pause and resume each run one frame straight after the call.
			Player.ApplicationPause(true);
			Player.Frame();
			break;
		case "resume":
			Player.ApplicationPause(false);
			Player.Frame();
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("? commands: tap X Y, drag X1 Y1 X2 Y2, key Escape, wait SECONDS, frames N, screen, scene, pause, resume, quit");
			break;
		}
	}
}
