/*
 * Sets up a meter bar from two loaded textures: the frame at (516, 5) and the life fill offset
 * (10, 21) inside it. It then draws an avatar icon on top, placed within the bar's own coordinate
 * group.
 */
using UnityEngine;

public class RangerHealthBar : MeterBar {

	private Rect avatarRect;
	private Texture avatarIcon;
	
	public RangerHealthBar() {

		Texture barTex = GUIManager.LoadTexture("Character/UI/hpbar");
		Rect barRect = new Rect(516, 5, barTex.width, barTex.height);

		Texture valueTex = GUIManager.LoadTexture("Character/UI/hpbarlife");
		Rect valueRect = new Rect(10, 21, valueTex.width, valueTex.height);

		Init(barRect, barTex, valueRect, valueTex);
		// Width and height stay 0 until SetAvatarIcon supplies the texture and copies its size, so
		// that call must come before drawing.
		avatarRect = new Rect(190, 8, 0, 0);

	}

	protected override void DrawGUI () {
		base.DrawGUI();
		GUI.BeginGroup(barRect);
		GUI.DrawTexture(avatarRect, avatarIcon);
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Shifts the fill's group with the bar; the avatar, drawn inside the bar's group, follows it
	/// by itself.
	/// </summary>
	public override void SetBounding (Rect b) {
		Rect dRect = new Rect(b.x - barRect.x, b.y - barRect.y, b.width - barRect.width, b.height - barRect.height);
		barRect = b;
		AddRect(ref currValueRect, dRect);
	}

	public void SetAvatarIcon(Texture icon) {
		avatarIcon = icon;
		avatarRect.width = avatarIcon.width;
		avatarRect.height = avatarIcon.height;
	}

}
