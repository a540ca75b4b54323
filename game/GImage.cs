/*
 * Draws a texture stretched to its bounds, and draws nothing when there is no texture.
 */
using UnityEngine;

public class GImage : GComponent {
	
	protected Texture image;
	
	public GImage(Texture image) {
		this.image = image;
		Image = image;
	}
	
	public Texture Image {
		set { image = value; }
	}
	
	protected override void DrawGUI() {
		if (image != null) {
			GUI.DrawTexture(bounding, image);
		}
	}
}
