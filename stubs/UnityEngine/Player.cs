/*
 * Stand-in for the engine's player: the registered scenes, the frame (fixed steps and physics,
 * coroutines, Update, LateUpdate, OnGUI, end of frame, destruction, scene loading), and the
 * entry points the host and the tests drive it by (taps, drags, keys, application pause).
 * Everything the player reports goes through Output, one line at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	/// <summary>One thing the GUI drew: a button, toggle, label, box, texture or window, with its rect on the screen.</summary>
	public struct GuiItem
	{
		public string Kind, Text, Texture, Style;
		public Rect Rect;
		public bool Enabled;

		public override string ToString()
		{
			return Kind + (Text != null ? " \"" + Text + "\"" : "") + (Texture != null ? " '" + Texture + "'" : "") + " " + Rect
				+ (Style != null ? " [" + Style + "]" : "") + (Enabled ? "" : " disabled");
		}
	}

	public static class Player
	{
		public const float FrameStep = 1f / 30f;

		private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		private static readonly Stopwatch frameClock = Stopwatch.StartNew();
		private static int pendingLevel = -1;

		/// <summary>Where every line the player prints goes (Debug.Log, URLs, sounds, services).</summary>
		public static Action<string> Output = Console.WriteLine;

		/// <summary>Exceptions the scripts threw, logged and carried on from as the engine does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static bool HasQuit { get; internal set; }

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}


		internal static void RequestLoad(int index)
		{
			if (!scenes.ContainsKey(index)) {
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = index;
			Application.isLoadingLevel = true;
		}

		internal static void RequestLoad(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes) {
				if (s.Value.Key == name) {
					RequestLoad(s.Key);
					return;
				}
			}
			Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		/// <summary>Starts afresh: every object goes, time restarts, and the scene is loaded.</summary>
		public static void Start(int scene = 0)
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			HasQuit = false;
			Overlay = null;
			Exceptions.Clear();
			pendingLevel = -1;
			RequestLoad(scene);
			LoadPending();
		}

		private static void LoadPending()
		{
			if (pendingLevel < 0) {
				return;
			}
			int level = pendingLevel;
			pendingLevel = -1;
			Engine.LoadScene(level, scenes[level].Key, scenes[level].Value);
			Application.isLoadingLevel = pendingLevel >= 0;
		}

		/// <summary>One frame. A frame while time is stopped lasts its real length, for the scripts that time themselves by the wall clock.</summary>
		public static void Frame()
		{
			if (Time.timeScale == 0) {
				int rest = (int)(FrameStep * 1000 - frameClock.ElapsedMilliseconds);
				if (rest > 0) {
					System.Threading.Thread.Sleep(rest);
				}
			}
			frameClock.Restart();
			Time.Advance();
			Input.BeginFrame();
			Engine.RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time) {
				Time.BeginFixed();
				Engine.Call("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Engine.ResumeCoroutines(typeof(WaitForFixedUpdate));
				Time.EndFixed();
			}
			Engine.RunStarts();
			Engine.Call("Update");
			Engine.ResumeCoroutines(null);
			Engine.Call("LateUpdate");
			GUI.RunFrame();
			Engine.ResumeCoroutines(typeof(WaitForEndOfFrame));
			AudioSource.EndFrame();
			Engine.RunDestroyQueue();
			LoadPending();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !HasQuit; i++) {
				Frame();
			}
		}

		/// <summary>Runs frames for that many seconds of the player's own clock.</summary>
		public static void Wait(float seconds)
		{
			Frames(Mathf.CeilToInt(seconds / FrameStep));
		}

		/// <summary>Something shown over the game, such as an ad, that takes the next tap instead of the game.</summary>
		public static Action Overlay;

		/// <summary>A tap at a point of the 800x480 screen, y down: a press, then a release on the next frame.</summary>
		public static void Tap(float x, float y)
		{
			if (Overlay != null) {
				Action overlay = Overlay;
				Overlay = null;
				overlay();
				Frames(2);
				return;
			}
			Input.Press(new Vector2(x, y));
			Frame();
			Input.Release(new Vector2(x, y));
			Frame();
		}

		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Input.Press(new Vector2(x1, y1));
			Frame();
			Input.Move(new Vector2(x2, y2));
			Frame();
			Input.Release(new Vector2(x2, y2));
			Frame();
		}

		public static void Key(KeyCode key)
		{
			Input.PressKey(key);
			Frame();
		}

		public static void ApplicationPause(bool paused)
		{
			Engine.Broadcast("OnApplicationPause", paused);
		}

		/// <summary>What the last frame's GUI drew, in drawing order.</summary>
		public static List<GuiItem> Drawn { get { return new List<GuiItem>(GUI.Drawn); } }

		/// <summary>What the last frame drew: the GUI, then each active sprite and text in the world.</summary>
		public static List<string> Screen()
		{
			List<string> lines = GUI.Drawn.ConvertAll(item => item.ToString());
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go.components) {
					SpriteRenderer sr = c as SpriteRenderer;
					TextMesh tm = c as TextMesh;
					if (sr != null && sr.enabled && sr.sprite != null) {
						lines.Add(string.Format("sprite {0} '{1}' at {2}", Path(go), sr.sprite.name, go.transform.position));
					} else if (tm != null && !string.IsNullOrEmpty(tm.text) && (go.GetComponent<Renderer>() == null || go.GetComponent<Renderer>().enabled)) {
						lines.Add(string.Format("text {0} \"{1}\" at {2}", Path(go), tm.text, go.transform.position));
					}
				}
			}
			return lines;
		}

		private static string Path(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) {
				path = t.name + "/" + path;
			}
			return path;
		}

		internal static void Print(string line)
		{
			Output(line);
		}
	}
}
