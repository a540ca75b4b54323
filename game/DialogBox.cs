/*
 * A lazily created singleton menu that draws one text box across the lower part of the 800-wide
 * GUI layout while visible is true.
 */
using UnityEngine;

public sealed class DialogBox : PlayMenu {

	private static DialogBox instance;
	
	private Texture2D blackTex;
	private GBox dialogBox;
	private bool visible = true;
	
	private DialogBox() {
		blackTex = new Texture2D(1, 1);
		blackTex.SetPixel(0, 0, new Color(0, 0, 0, 0.7f));
		blackTex.Apply();
		
		Init();
	}
	
	internal static DialogBox Instance {
		get {
			if (instance == null) {
				instance = new DialogBox();
			}
			return instance;
		}
	}
	
	private void Init() {
		GUISkin skin = GameGUI.Skin;
		
		dialogBox = new GBox("Taitoru", skin.GetStyle("boxdialog"));
		// The box spans the full 800 width and runs from y 314 to y 480.
		dialogBox.SetBounding(new Rect(0, 314f, 800, 166f));
	}
	
	public override void DrawGUI() {
		if (visible) {
			dialogBox.Draw();
		}
	}
	
	public void StartDialog() {
		visible = true;
	}
	
	public override bool OnBack() {
		return true;
	}
}
