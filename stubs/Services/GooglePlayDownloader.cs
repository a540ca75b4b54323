/*
 * Stand-in for the Google Play expansion-file downloader as Launcher calls it. The device runs
 * Android; the expansion folder is "obb" under Application.persistentDataPath; the main file is
 * found there by its name. Fetching stands in for the store's download: it copies the main file
 * from the folder named by the environment variable EXPANSION_SOURCE, or leaves it missing.
 */
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	private const string MainFileName = "main.1.com.example.towerdefence.obb";
	private const string SourceVariable = "EXPANSION_SOURCE";

	public static bool RunningOnAndroid()
	{
		Debug.Log("[downloader] running on Android");
		return true;
	}

	public static string GetExpansionFilePath()
	{
		string path = ExpansionFolder();
		Debug.Log("[downloader] expansion folder " + path);
		return path;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		string file = Path.Combine(expansionFilePath, MainFileName);
		if (File.Exists(file)) {
			Debug.Log("[downloader] main file " + file);
			return file;
		}
		Debug.Log("[downloader] main file missing in " + expansionFilePath);
		return null;
	}

	public static void FetchOBB()
	{
		string source = Environment.GetEnvironmentVariable(SourceVariable);
		if (!string.IsNullOrEmpty(source) && File.Exists(Path.Combine(source, MainFileName))) {
			File.Copy(Path.Combine(source, MainFileName), Path.Combine(ExpansionFolder(), MainFileName), true);
			Debug.Log("[downloader] fetched " + MainFileName + " from " + source);
		} else {
			Debug.Log("[downloader] fetch: no " + MainFileName + " in " + SourceVariable + " (" + source + ")");
		}
	}

	private static string ExpansionFolder()
	{
		string path = Path.Combine(Application.persistentDataPath, "obb");
		Directory.CreateDirectory(path);
		return path;
	}
}
