/*
 * A container that draws a box with its text as the background, then draws its children in a group
 * so their bounds are relative to the box.
 */
using UnityEngine;

public class GBox : GContainer {
	
	protected GUIStyle style;
	protected string text;
	
	public GBox(string text = "", GUIStyle style = null) {
		this.text = text;
		this.style = style;
	}
	
	public string Text {
		get { return text; }
		set { text = value; }
	}
	
	protected override void DrawGUI() {
		GUI.Box(bounding, text, (style == null ? GUI.skin.box : style));
		GUI.BeginGroup(bounding);
		foreach (GComponent child in components) {
			child.Draw();
		}
		GUI.EndGroup();
	}
}
