/*
 * A label that draws an image at its native size at the top-left of its bounds, with the text to
 * the right of the image.
 */
using UnityEngine;

public class GImageLabel : GLabel {
	
	protected Texture image;
	protected Rect imageRect, textRect;
	protected float offsetX, offsetY;
	
	public GImageLabel(Texture image, string text = "", GUIStyle style = null)
								: base(text, style) {
		this.image = image;
		offsetX = 0;
		offsetY = 0;
		Image = image;
	}
	
	public override void SetBounding(Rect b) {
		base.SetBounding(b);
		// Reapplies the image so that textRect picks up the new bounding width and height.
		Image = image;
	}
	
	public Texture Image {
		set {
			image = value;
			if (value != null) {
				imageRect = new Rect(0, 0, image.width, image.height);
			} else {
				imageRect = new Rect(0, 0, 0, 0);
			}
			
			// The text starts after the image width plus offsetX. Example: with bounds 244 wide, a
			// 64-pixel-wide icon and an offset of 10, the text starts at x 74 with a width of 180.
			textRect = new Rect(imageRect.width + offsetX, offsetY, bounding.width - imageRect.width, bounding.height);
		}
	}
	
	public void SetTextOffset(float x, float y) {
		offsetX = x;
		offsetY = y;
		
		textRect = new Rect(imageRect.width + offsetX, offsetY, bounding.width - imageRect.width, bounding.height);
	}
	
	protected override void DrawGUI() {
		GUI.BeginGroup(bounding);
		
		if (image != null) {
			GUI.DrawTexture(imageRect, image);
		}
		if (!string.IsNullOrEmpty(text)) {
			GUI.Label(textRect, text, (style == null ? GUI.skin.label : style));
		}
		
		GUI.EndGroup();
	}
}
