/*
 * An IMGUI button that draws with its own style or the default skin. When pressed while enabled,
 * it plays a click sound at its world position and calls its handler.
 */
using UnityEngine;

public class GButton : GComponent {
	
	public delegate void OnButtonPressed(GButton button);
	
	protected OnButtonPressed handler;
	protected bool enabled;
	
	protected string text;
	protected GUIStyle style;
	
	public GButton(string text, GUIStyle style = null) {
		this.text = text;
		handler = null;
		this.style = style;
		enabled = true;
	}
	
	public bool Enabled {
		get { return enabled; }
		set { enabled = value; }
	}
	
	public string Text {
		get { return text; }
		set { text = value; }
	}
	
	public void SetStyle(GUIStyle style) {
		this.style = style;
	}
	
	public void SetOnPressed(OnButtonPressed handler) {
		this.handler = handler;
	}
	
	protected override void DrawGUI() {
		if (GUI.Button(bounding, text, (style == null ? GUI.skin.button : style))) {
			
			//disabled button doesn't play sound and can't execute the action
			if (enabled) {
				GUIManager.Instance.PlayButtonFX(WorldPos);
			}
			DoAction();
		}
	}
	
	protected void DoAction() {
		// Enabled is checked again here, so a disabled button still draws and reacts to clicks but
		// calls nothing.
		if (handler != null && enabled) {
			handler(this);
		}
	}
	
	/// <summary>
	/// Converts the bounds from GUI units to screen pixels with GameGUI.UIScale, adds only the
	/// direct parent's offset, takes the centre and flips y because GUI y runs downward. Example:
	/// bounds (100, 50, 200, 40), scale 2 and no parent give a centre of (400, 140), which is
	/// screen y 820 on a 960-pixel-high screen.
	/// </summary>
	public Vector3 WorldPos {

		get {
			Vector2 scale = GameGUI.UIScale;
			Rect rect = bounding;
			rect.x *= scale.x;
			rect.y *= scale.y;
			rect.width *= scale.x;
			rect.height *= scale.y;

			if (parent != null) {
				Rect pRect = parent.GetBounding();
				rect.x += pRect.x * scale.x;
				rect.y += pRect.y * scale.y;
			}
			
			rect.x += 0.5f * rect.width;
			rect.y += 0.5f * rect.height;
			
			return Camera.main.ScreenToWorldPoint(new Vector3(rect.x, Screen.height - rect.y, Camera.main.nearClipPlane));
		}
	}
}
