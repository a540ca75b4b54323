/*
 * Runs the Launcher through a Harness and reads Application.loadedLevel and the printed output to
 * see whether it moves on to level 1 at once, after a later poll finds the file, or keeps waiting.
 * Each new Harness clears EXPANSION_SOURCE, so a test that wants the download to succeed sets it
 * to a folder holding the file.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Job 1: the Launcher holds the game back until the expansion file is in place.</summary>
public class LauncherTests
{
	[Fact]
	public void LoadsTheLoaderAtOnceWhenTheFileIsPresent()
	{
		using (Harness h = new Harness()) {
			h.WithExpansionFile();
			h.Start();
			Assert.Equal(1, Application.loadedLevel);
			Assert.False(h.Printed("Downloading OBB"));
		}
	}

	[Fact]
	public void AsksForTheDownloadPollsAndLoadsOnceFetched()
	{
		using (Harness h = new Harness()) {
			string source = Path.Combine(h.DataPath, "store");
			Directory.CreateDirectory(source);
			File.WriteAllText(Path.Combine(source, "main.1.com.example.towerdefence.obb"), "expansion");
			// Set after the Harness constructor, which clears this variable, and before Start, so
			// the Launcher sees it when it asks for the download.
			System.Environment.SetEnvironmentVariable("EXPANSION_SOURCE", source);
			h.Start();
			Assert.True(h.Printed("Downloading OBB"));
			Assert.Equal(0, Application.loadedLevel);
			// A little over a second of play lets a poll find the fetched file; two more frames
			// then let the load of level 1 complete.
			Player.Wait(1.1f);
			Assert.True(h.Printed("Main OBB file detected!"));
			Player.Frames(2);
			Assert.Equal(1, Application.loadedLevel);
		}
	}

	[Fact]
	public void KeepsPollingWithoutASourceAndAsksAgainAfterAResume()
	{
		using (Harness h = new Harness()) {
			h.Start();
			Player.Wait(3);
			Assert.Equal(0, Application.loadedLevel);
			h.Output.Clear();
			// A pause followed by a resume makes the Launcher ask for the download again, so
			// "Downloading OBB" shows up again in the output cleared just before.
			Player.ApplicationPause(true);
			Player.ApplicationPause(false);
			Player.Frames(3);
			Assert.True(h.Printed("Downloading OBB"));
			Player.Key(KeyCode.Escape);
			Assert.True(Player.HasQuit);
		}
	}
}
