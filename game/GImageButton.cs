/*
 * A button whose GetTexture returns its style's normal background, or the default skin button's
 * background when it has no style.
 */
using UnityEngine;

public class GImageButton : GButton {
	
	public GImageButton(string text, GUIStyle style = null) : base(text, style) {
	
	}
	
	public Texture GetTexture() {
		return ((style == null) ? GUI.skin.button : style).normal.background;
	}
}
