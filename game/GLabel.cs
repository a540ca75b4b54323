/*
 * A plain text label drawn over its bounds with its own style or the default skin label.
 */
using UnityEngine;

public class GLabel : GComponent {
	
	protected string text;
	protected GUIStyle style;
	
	public GLabel(string text, GUIStyle style = null) {
		this.text = text;
		this.style = style;
	}
	
	public string Text {
		get { return text; }
		set { text = value; }
	}
	
	protected override void DrawGUI() {
		GUI.Label(bounding, text, (style == null ? GUI.skin.label : style));
	}
}
