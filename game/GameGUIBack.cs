/*
 * Adds a back button at (720, 20) in the 800x480 space; pressing it plays a sound and then calls
 * the subclass's OnBack.
 */
using UnityEngine;

public abstract class GameGUIBack : GameGUI {

	private GButton backButton;

	protected abstract void OnBack();

	protected override void Awake () {
		base.Awake();
		backButton = new GButton(string.Empty, GameGUI.gameSkin.GetStyle("buttonback"));
		backButton.SetBounding(new Rect(720, 20, 60, 60));
		backButton.SetOnPressed(delegate(GButton x) {
			Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
			OnBack();
		});
	}

	protected override void DrawGUI () {
		backButton.Draw();
	}

}
