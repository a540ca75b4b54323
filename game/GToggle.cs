/*
 * A toggle that flips its state on click, then plays the button sound and runs DoAction.
 */
using UnityEngine;

public class GToggle : GButton {
	
	protected bool on;
	
	public GToggle(string text, GUIStyle style = null) : base(text, style) {
	}
	
	public virtual bool Value {
		get { return on; }
		set { on = value; }
	}
	
	protected override void DrawGUI() {
		bool lastValue = on;
		on = GUI.Toggle(bounding, on, text, (style == null ? GUI.skin.toggle : style));
		
		// The state and the sound change even when the toggle is disabled; DoAction skips only the
		// handler.
		if (on != lastValue) {
			GUIManager.Instance.PlayButtonFX(WorldPos);
			DoAction();
		}
	}
}
