/*
 * Stand-in for the engine's immediate-mode GUI. Each frame every enabled script's OnGUI runs once
 * for each queued mouse event (a tap is a press, then a release on the next frame), topmost depth
 * first, and once more to draw; the draw pass records each button, toggle, label, box, texture and
 * window with its text and its rect on the 800x480 screen, for the player's `screen` command.
 * Button returns true, and Toggle flips, on a release inside its rect (after the matrix, groups and
 * scroll views) when the press was inside it too, while GUI.enabled.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseDrag = 3,
		Repaint = 7,
		Layout = 8,
		Used = 12
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public enum FontStyle
	{
		Normal, Bold, Italic, BoldAndItalic
	}

	public class Event
	{
		public EventType type { get; set; }
		public Vector2 mousePosition { get; internal set; }

		public static Event current { get; internal set; }

		public void Use() { type = EventType.Used; }
	}

	public class Font : Object
	{
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public string name { get; set; } = "";
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public GUIStyleState focused { get; set; } = new GUIStyleState();
		public GUIStyleState onNormal { get; set; } = new GUIStyleState();
		public GUIStyleState onHover { get; set; } = new GUIStyleState();
		public GUIStyleState onActive { get; set; } = new GUIStyleState();
		public GUIStyleState onFocused { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public Font font { get; set; }

		public static GUIStyle none { get { return new GUIStyle("none"); } }

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = Copy(other.normal);
			hover = Copy(other.hover);
			active = Copy(other.active);
			focused = Copy(other.focused);
			onNormal = Copy(other.onNormal);
			onHover = Copy(other.onHover);
			onActive = Copy(other.onActive);
			onFocused = Copy(other.onFocused);
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			font = other.font;
		}

		private static GUIStyleState Copy(GUIStyleState s)
		{
			GUIStyleState c = new GUIStyleState();
			c.background = s.background;
			c.textColor = s.textColor;
			return c;
		}

		internal GUIStyle(string name) { this.name = name; }
	}

	/// <summary>A skin with blank styles; GetStyle gives the same blank style for a name each time.</summary>
	public class GUISkin : Object
	{
		private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public Font font { get; set; }
		public GUIStyle box { get { return GetStyle("box"); } }
		public GUIStyle button { get { return GetStyle("button"); } }
		public GUIStyle label { get { return GetStyle("label"); } }
		public GUIStyle toggle { get { return GetStyle("toggle"); } }
		public GUIStyle window { get { return GetStyle("window"); } }

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s)) {
				s = new GUIStyle(styleName);
				styles[styleName] = s;
			}
			return s;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		private struct Frame
		{
			public Vector2 offset;
			public Rect clip;
		}

		private static readonly GUISkin defaultSkin = new GUISkin();
		private static readonly Stack<Frame> groups = new Stack<Frame>();
		private static readonly Queue<KeyValuePair<EventType, Vector2>> queued = new Queue<KeyValuePair<EventType, Vector2>>();
		private static readonly Dictionary<Behaviour, int> depths = new Dictionary<Behaviour, int>();
		private static Vector2 pressPos = new Vector2(-1, -1);
		private static GUISkin currentSkin;

		internal static List<GuiItem> Drawn = new List<GuiItem>();

		public static GUISkin skin {
			get { return currentSkin ?? defaultSkin; }
			set { currentSkin = value; }
		}

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }

		internal static void QueueEvent(EventType type, Vector2 pos)
		{
			queued.Enqueue(new KeyValuePair<EventType, Vector2>(type, pos));
		}

		/// <summary>Runs the frame's OnGUI passes: one for each queued event, then the draw pass.</summary>
		internal static void RunFrame()
		{
			List<Behaviour> scripts = new List<Behaviour>();
			foreach (Behaviour b in Engine.Running()) {
				if (b.started && Engine.FindMethod(b.GetType(), "OnGUI", 0) != null) {
					scripts.Add(b);
				}
			}
			List<Behaviour> top = new List<Behaviour>(scripts);
			top.Sort((a, b) => Depth(a).CompareTo(Depth(b)));
			// Only the queued mouse events and the final repaint reach OnGUI. Unity also sends a
			// Layout event ahead of each of them, which this stub never does.
			while (queued.Count > 0) {
				KeyValuePair<EventType, Vector2> e = queued.Dequeue();
				Event.current = new Event { type = e.Key, mousePosition = e.Value };
				Pass(top);
			}
			List<Behaviour> bottom = new List<Behaviour>(scripts);
			bottom.Sort((a, b) => Depth(b).CompareTo(Depth(a)));
			Drawn = new List<GuiItem>();
			// The draw pass puts the pointer at (-1, -1). In Unity the repaint event carries the
			// real pointer position.
			Event.current = new Event { type = EventType.Repaint, mousePosition = new Vector2(-1, -1) };
			Pass(bottom);
		}

		private static int Depth(Behaviour b)
		{
			int d;
			return depths.TryGetValue(b, out d) ? d : 0;
		}

		private static void Pass(List<Behaviour> scripts)
		{
			foreach (Behaviour b in scripts) {
				if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) {
					continue;
				}
				depth = 0;
				currentSkin = null;
				matrix = Matrix4x4.identity;
				color = backgroundColor = Color.white;
				enabled = true;
				groups.Clear();
				Engine.Send(b, "OnGUI");
				depths[b] = depth;
			}
		}

		private static Rect ToScreen(Rect r)
		{
			Vector2 offset = groups.Count > 0 ? groups.Peek().offset : Vector2.zero;
			Vector2 a = matrix.Apply(new Vector2(r.x + offset.x, r.y + offset.y));
			Vector2 b = matrix.Apply(new Vector2(r.x + offset.x + r.width, r.y + offset.y + r.height));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		private static bool Visible(Rect screen)
		{
			if (groups.Count == 0) {
				return true;
			}
			Rect c = groups.Peek().clip;
			float x0 = System.Math.Min(screen.x, screen.xMax), x1 = System.Math.Max(screen.x, screen.xMax);
			float y0 = System.Math.Min(screen.y, screen.yMax), y1 = System.Math.Max(screen.y, screen.yMax);
			return x1 > c.x && x0 < c.xMax && y1 > c.y && y0 < c.yMax;
		}

		private static bool Inside(Rect screen, Vector2 p)
		{
			return screen.Contains(p) && (groups.Count == 0 || groups.Peek().clip.Contains(p));
		}

		private static void Record(string kind, Rect r, string text, GUIStyle style, Texture tex = null)
		{
			if (Event.current.type != EventType.Repaint) {
				return;
			}
			Rect s = ToScreen(r);
			if (!Visible(s)) {
				return;
			}
			GuiItem item = new GuiItem();
			item.Kind = kind;
			item.Text = text;
			item.Texture = tex == null ? null : tex.name;
			item.Rect = s;
			item.Style = style == null || style.name == kind ? null : style.name + (style.normal.background != null ? " " + style.normal.background.name : "");
			item.Enabled = enabled;
			Drawn.Add(item);
		}

		/// <summary>True on the release inside the rect of a press that began inside it.</summary>
		private static bool Clicked(Rect r)
		{
			Event e = Event.current;
			if (!enabled || (e.type != EventType.MouseDown && e.type != EventType.MouseUp)) {
				return false;
			}
			Rect s = ToScreen(r);
			if (!Inside(s, e.mousePosition)) {
				return false;
			}
			if (e.type == EventType.MouseDown) {
				pressPos = e.mousePosition;
				e.Use();
				return false;
			}
			bool pressedHere = Inside(s, pressPos);
			if (pressedHere) {
				e.Use();
			}
			return pressedHere;
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("button", position, text, style);
			return Clicked(position);
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			Record(value ? "toggle [x]" : "toggle [ ]", position, text, style);
			return Clicked(position) ? !value : value;
		}

		public static void Label(Rect position, string text) { Label(position, text, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text, style); }
		public static void Label(Rect position, Texture image) { Record("label", position, null, null, image); }
		public static void Box(Rect position, string text) { Box(position, text, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("box", position, text, style); }

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image != null) {
				Record("texture", position, null, null, image);
			}
		}

		/// <summary>
		/// Calls the window function at once, inside a group at clientRect, and returns the rect
		/// unchanged. Unity's GUI.Window runs window functions after the scripts' OnGUI and draws
		/// windows above other controls.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Record("window", clientRect, text, style);
			BeginGroup(clientRect);
			func(id);
			EndGroup();
			return clientRect;
		}

		public static void BeginGroup(Rect position)
		{
			Push(position, Vector2.zero);
		}

		private static void Push(Rect position, Vector2 scroll)
		{
			Rect s = ToScreen(position);
			Frame f = new Frame();
			Vector2 offset = groups.Count > 0 ? groups.Peek().offset : Vector2.zero;
			f.offset = new Vector2(offset.x + position.x - scroll.x, offset.y + position.y - scroll.y);
			f.clip = s;
			if (groups.Count > 0) {
				Rect c = groups.Peek().clip;
				float x0 = System.Math.Max(s.x, c.x), y0 = System.Math.Max(s.y, c.y);
				f.clip = new Rect(x0, y0, System.Math.Max(0, System.Math.Min(s.xMax, c.xMax) - x0), System.Math.Max(0, System.Math.Min(s.yMax, c.yMax) - y0));
			}
			groups.Push(f);
		}

		public static void EndGroup()
		{
			// Ending when no group is open does nothing here, whereas Unity reports an unbalanced
			// GUI clip error.
			if (groups.Count > 0) {
				groups.Pop();
			}
		}

		/// <summary>
		/// No scrollbars are drawn or recorded, and no input moves the view. Unity's scroll view
		/// draws scrollbars that the user can drag.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			// Like the engine's view, it can't scroll past either end of its content.
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, System.Math.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, System.Math.Max(0, viewRect.height - position.height));
			Push(position, scrollPosition);
			return scrollPosition;
		}

		public static void EndScrollView() { EndGroup(); }
	}
}
