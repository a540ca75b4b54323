/*
 * Draws a container's children inside an IMGUI window. Each instance takes the next value of a
 * static counter as its window id, so no two instances share an id.
 */
using UnityEngine;

public class GWindow : GContainer {

	static int nextId = 0;

	protected string title;
	protected int id;
	protected GUIStyle style;

	public GWindow() : this(string.Empty) {}

	public GWindow(string title, GUIStyle style = null) {
		id = nextId++;
		this.title = title;
		this.style = style;
	}

	public void SetTitle(string title) {
		this.title = title;
	}

	protected override void DrawGUI () {
		GUI.Window(id, bounding, DrawWindow, title, (style == null) ? GUI.skin.window : style);
	}

	private void DrawWindow(int id) {
		foreach(GComponent comp in components) {
			comp.Draw();
		}
	}

}
