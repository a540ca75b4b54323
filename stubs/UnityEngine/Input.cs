/*
 * Stand-in for the engine's input: the player's taps and drags reach the scripts as touches
 * (screen pixels, y up; Began, Moved and Ended on successive frames) and as GUI mouse events, and
 * a key press is seen by GetKeyDown in the frame it happens.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		private static Touch[] current = new Touch[0];
		private static Touch? pendingTouch;
		private static KeyCode pendingKey;
		private static KeyCode keyDown;

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == keyDown; }

		internal static void Reset()
		{
			current = new Touch[0];
			pendingTouch = null;
			pendingKey = keyDown = KeyCode.None;
		}

		/// <summary>Moves what the player did since the last frame into this frame's state.</summary>
		internal static void BeginFrame()
		{
			current = pendingTouch.HasValue ? new Touch[] { pendingTouch.Value } : new Touch[0];
			pendingTouch = null;
			keyDown = pendingKey;
			pendingKey = KeyCode.None;
		}

		private static void Queue(Vector2 guiPos, TouchPhase phase, EventType guiEvent)
		{
			Touch t = new Touch();
			t.position = new Vector2(guiPos.x, Screen.height - guiPos.y);
			t.phase = phase;
			pendingTouch = t;
			GUI.QueueEvent(guiEvent, guiPos);
		}

		internal static void Press(Vector2 guiPos) { Queue(guiPos, TouchPhase.Began, EventType.MouseDown); }
		internal static void Move(Vector2 guiPos) { Queue(guiPos, TouchPhase.Moved, EventType.MouseDrag); }
		internal static void Release(Vector2 guiPos) { Queue(guiPos, TouchPhase.Ended, EventType.MouseUp); }
		internal static void PressKey(KeyCode key) { pendingKey = key; }
	}
}
