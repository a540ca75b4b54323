/*
 * A toggle that a click can only switch on; switching it off comes from setting Value, as the
 * group does.
 */
using UnityEngine;

public class GRadio : GToggle {
	public GRadio(string text, GUIStyle style = null) : base(text, style) {
	
	}
	
	public override bool Value {
		get { return on; }
		set {
			bool oldValue = on;
			on = value;
			
			// The handler fires only on a real change, in either direction.
			if (on != oldValue && handler != null) {
				handler(this);
			}
		}
	}
	
	protected override void DrawGUI() {
		
		bool newValue = GUI.Toggle(bounding, on, text, (style == null ? GUI.skin.toggle : style));
		
		if (newValue && !on) {
			Value = true;
		}
	}
}
