/*
 * Stand-in for the engine's application services: Application (scene loading, quit, URLs, the
 * data folder), Screen, Time, Debug, Resources (registered prefabs and blank placeholder assets),
 * PlayerPrefs kept in a file, WWW for file URLs, and SystemInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The environment variable that names the data folder.</summary>
		public const string DataPathSetting = "GAME_DATA_PATH";

		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; }
		public static bool isLoadingLevel { get; internal set; }

		internal static void SetLoaded(int index, string name)
		{
			loadedLevel = index;
			loadedLevelName = name;
		}

		public static void LoadLevel(int index) { Player.RequestLoad(index); }
		public static void LoadLevel(string name) { Player.RequestLoad(name); }

		public static void Quit()
		{
			Player.Print("[player] quit");
			Player.HasQuit = true;
		}

		public static void OpenURL(string url) { Player.Print("[url] " + url); }

		/// <summary>
		/// The folder comes from GAME_DATA_PATH or a folder under the user's local application
		/// data, and it is created on each read, unlike Unity, which gives each app its own fixed
		/// folder.
		/// </summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable(DataPathSetting);
				if (string.IsNullOrEmpty(path)) {
					path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tower-defence");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 800 by 480 in this stub, unlike Unity, which reports the actual
		/// screen size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
		public static int sleepTimeout { get; set; }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = Player.FrameStep;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1;

		private static float frameDelta;

		internal static void Reset()
		{
			time = fixedTime = deltaTime = 0;
			timeScale = 1;
		}

		internal static void Advance()
		{
			frameCount++;
			// Real time advances by the same fixed step as each frame, not by the wall clock as it
			// does in Unity.
			realtimeSinceStartup += Player.FrameStep;
			frameDelta = deltaTime = Player.FrameStep * timeScale;
			time += deltaTime;
		}

		internal static void BeginFixed()
		{
			fixedTime += fixedDeltaTime;
			deltaTime = fixedDeltaTime;
		}

		internal static void EndFixed()
		{
			deltaTime = frameDelta;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Player.Print("Error: " + message); }

		public static void LogException(Exception e)
		{
			Player.Exceptions.Add(e);
			Player.Print("Exception: " + e);
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Registers what a prefab holds; Load gives its template, Instantiate builds a copy.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabs[path] = build;
		}

		/// <summary>Names the asset an untyped Load gives where a blank texture would not do.</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			asset.name = path;
			assets[path] = asset;
		}

		public static Object Load(string path)
		{
			if (prefabs.ContainsKey(path)) {
				return Load(path, typeof(GameObject));
			}
			Object asset;
			// A path that is neither a prefab nor a registered asset gives a blank texture here,
			// where Unity gives null for a missing asset.
			return assets.TryGetValue(path, out asset) ? asset : Load(path, typeof(Texture2D));
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>A prefab path gives the prefab (null if none); any other asset a blank placeholder named after its path, the same one each time.</summary>
		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			Object asset;
			if (assets.TryGetValue(key, out asset) && asset) {
				return asset;
			}
			if (type == typeof(GameObject)) {
				Func<GameObject> build;
				if (!prefabs.TryGetValue(path, out build)) {
					return null;
				}
				GameObject template = Engine.BuildAsset(build);
				template.prefabBuilder = build;
				asset = template;
			} else if (assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) {
				return asset;
			} else {
				asset = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
			}
			asset.name = path;
			assets[key] = asset;
			return asset;
		}

		internal static Object InstantiatePrefab(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject template = original as GameObject ?? (original as Component)?.gameObject;
			if (template == null || template.prefabBuilder == null) {
				// Unity can instantiate any object, but this stub throws for anything not built
				// from a registered prefab.
				throw new ArgumentException("The stand-in can only instantiate registered prefabs: " + original);
			}
			GameObject copy = Engine.Build(template.prefabBuilder, go => {
				go.name = template.name.Substring(template.name.LastIndexOf('/') + 1) + "(Clone)";
				if (position.HasValue) {
					go.transform.position = position.Value;
					go.transform.rotation = rotation;
				}
			});
			return original is Component ? (Object)copy.GetComponent(original.GetType()) : copy;
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		private static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) {
								values[line.Substring(0, tab)] = line.Substring(tab + 1);
							}
						}
					}
				}
				return values;
			}
		}

		/// <summary>Forgets what was read, so the next call reads the file again (a new player run).</summary>
		public static void Reload() { values = null; }

		private static void Write()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) {
				lines.Add(kv.Key + "\t" + kv.Value);
			}
			File.WriteAllLines(FilePath, lines);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
			// Each set rewrites the whole file at once, while Unity keeps changes until Save or
			// quit.
			Write();
		}

	}

	/// <summary>Reads file:// URLs at once; a missing file gives an error text.</summary>
	public sealed class WWW : IDisposable
	{
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			// Only local files are read, and at once, so isDone is true straight away. Unity
			// fetches asynchronously and also over the network.
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) {
				bytes = File.ReadAllBytes(path);
			} else {
				error = "Couldn't open file " + path;
			}
		}

		/// <summary>
		/// The version is ignored and nothing is cached.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public void Dispose() { }
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}
}
