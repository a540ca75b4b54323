/*
 * Shows the pause window during play. It mirrors and edits the GameSettings values for music,
 * sound, the two health bars and double-tap confirm, shows a tip passed in by the caller, and
 * offers resume, restart and give-up. Every control shares one OnAction handler, which either
 * writes a setting or navigates. Navigation goes through PlayMenu.LoadLevel, which tears the scene
 * down behind the transition gate. Tutorial runs hide Restart and skip saving.
 */
using UnityEngine;
using ObvoTo.GoogleSDK;

public sealed class PauseMenu:PlayMenu {
	
	private Texture2D blackTex;
	
	private GBox window;
	private GLabel wisdomLabel;
	
	private GToggle toggleBGM;
	private GToggle toggleSFX;
	private GToggle toggleCharHP;
	private GToggle toggleEnemyHP;
	private GToggle toggleTapToConfirm;
	
	private GButton resumeButton;
	private GButton restartButton;
	private GButton exitToMap;
	
	internal PauseMenu() {
		blackTex = new Texture2D(1, 1);
		blackTex.SetPixel(0, 0, new Color(0, 0, 0, 0.7f));
		blackTex.Apply();
        Init();
	}
	
    private void Init() {
        GUISkin skin = GameGUI.Skin;
        
        window = new GBox("Cease Fire", skin.GetStyle("windowpause"));
        window.SetBounding(new Rect(123, 45, 554, 390));

        GUIStyle labelStyle = new GUIStyle(skin.label);
        labelStyle.fontSize = 21;
        GLabel tips = new GLabel("Tako's Savvy", labelStyle);
        tips.SetBounding(new Rect(50, 215, 120, 30));
        window.Add(tips);
        
        wisdomLabel = new GLabel("Archer is very fast and very effective against flying enemy.\nBut, he is very weak against armored enemy.", labelStyle);
        wisdomLabel.SetBounding(new Rect(55, 240, 460, 50));
        window.Add(wisdomLabel);
        
        toggleBGM = new GToggle(string.Empty, skin.GetStyle("togglebgm"));
        toggleBGM.SetBounding(new Rect(195, 75, 60, 60));
        // Each toggle's starting value is read from GameSettings once, here. Later, Show and
        // UpdateUI resync only the two sound toggles.
        toggleBGM.Value = GameSettings.Bgm;
        toggleBGM.SetOnPressed(OnAction);
        window.Add(toggleBGM);
        
        toggleSFX = new GToggle(string.Empty, skin.GetStyle("togglesfx"));
        toggleSFX.SetBounding(new Rect(285, 75, 60, 60));
        toggleSFX.Value = GameSettings.Sfx;
        toggleSFX.SetOnPressed(OnAction);
        window.Add(toggleSFX);
		
		GUIStyle toggleStyle = new GUIStyle(skin.toggle);
        toggleStyle.fontSize = 21;
        toggleCharHP = new GToggle("Character's Health Bar", toggleStyle);
        toggleCharHP.SetBounding(new Rect(40, 145, 250, 30));
        toggleCharHP.Value = GameSettings.CharHP;
        toggleCharHP.SetOnPressed(OnAction);
        window.Add(toggleCharHP);
        
        toggleEnemyHP = new GToggle("Enemy's Health Bar", toggleStyle);
        toggleEnemyHP.SetBounding(new Rect(40, 180, 250, 30));
        toggleEnemyHP.Value = GameSettings.EnemyHP;
        toggleEnemyHP.SetOnPressed(OnAction);
        window.Add(toggleEnemyHP);
		
        GUIStyle tapToConfirmStyle = new GUIStyle(toggleStyle);
        tapToConfirmStyle.alignment = TextAnchor.UpperLeft;
        toggleTapToConfirm = new GToggle("Double Tap to\nConfirm", tapToConfirmStyle);
        toggleTapToConfirm.SetBounding(new Rect(325, 145, 250, 50));
        toggleTapToConfirm.Value = GameSettings.TapToConfirm;
        toggleTapToConfirm.SetOnPressed(OnAction);
        window.Add(toggleTapToConfirm);
        
        resumeButton = new GButton("Resume", null);
        resumeButton.SetBounding(new Rect(35, 315, 140, 50));
        resumeButton.SetOnPressed(OnAction);
        window.Add(resumeButton);
        
        restartButton = new GButton("Restart", null);
        restartButton.SetBounding(new Rect(207, 315, 140, 50));
        restartButton.SetOnPressed(OnAction);
        window.Add(restartButton);
        
        exitToMap = new GButton("Give Up", skin.GetStyle("buttonred"));
        exitToMap.SetBounding(new Rect(379, 315, 140, 50));
        exitToMap.SetOnPressed(OnAction);
        window.Add(exitToMap);
    }
	
	public override void DrawGUI() {
		window.Draw();
	}
	
	/// <summary>
	/// Controls are told apart by comparing references against the fields. Any control not matched
	/// by an earlier branch falls through to the last branch, which is Give Up.
	/// </summary>
	private void OnAction(GButton b) {
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
		
		if (b == toggleBGM) {
			GameSettings.Bgm = toggleBGM.Value;
		} else if (b == toggleSFX) {
			GameSettings.Sfx = toggleSFX.Value;
		} else if (b == toggleCharHP) {
			// The health-bar toggles are both stored and pushed to the running GameManager, so the
			// change shows in the current match.
			GameSettings.CharHP = toggleCharHP.Value;
			Singleton<GameManager>.Instance.ShowCharacterHPBar(toggleCharHP.Value);
		} else if (b == toggleEnemyHP) {
			GameSettings.EnemyHP = toggleEnemyHP.Value;
			Singleton<GameManager>.Instance.ShowEnemyHPBar(toggleEnemyHP.Value);
		} else if (b == toggleTapToConfirm) {
			GameSettings.TapToConfirm = toggleTapToConfirm.Value;
		} else if (b == resumeButton) {
			Singleton<GameManager>.Instance.Resume();
		} else if (b == restartButton) {
			// Outside the tutorial, Restart saves first. In demo mode it calls UseSlot on the DEMO
			// slot with PROUD mode instead of SaveData. Then it reloads the current scene by name.
			if (!GameManager.Tutorial) {
				if (MainMenu.Demo) {
					PersonalManager.Instance.UseSlot(PersonalManager.SaveSlot.DEMO, GameEnum.GameplayMode.PROUD, true);
				} else {
					PersonalManager.Instance.SaveData();
				}
			}
			LoadLevel(Application.loadedLevelName);
		} else {
			// Outside the tutorial, Give Up saves progress. Inside the tutorial, it stops the
			// tutorial's coroutines so none keep running during the exit, and it sets the
			// level-dialog index to 0. Demo players then return to the main menu, and everyone
			// else goes to level selection.
			if (!GameManager.Tutorial) {
				PersonalManager.Instance.SaveData();
			} else {
				Singleton<TutorialScene>.Instance.StopAllCoroutines();
				LevelSelection.LevelDialog = 0;
			}
			if (MainMenu.Demo) {
            	LoadLevel("MainMenu");
			} else {
            	LoadLevel("LevelSelection");
			}
		}
	}
	
	public void Show(string wisdom) {
		Singleton<SoundManager>.Instance.PlaySFX("Popup");
		// Restart's visibility is set in both directions on every Show, so a Restart hidden during
		// the tutorial never stays hidden afterwards.
		if (GameManager.Tutorial) {
			restartButton.Visible = false;
		} else {
			restartButton.Visible = true;
		}
		toggleBGM.Value = GameSettings.Bgm;
		toggleSFX.Value = GameSettings.Sfx;
		wisdomLabel.Text = wisdom;
		GUIManager.Instance.ShowMenu(this);
	}
	
	/// <summary>
	/// Resyncs only the sound toggles, for when music or sound settings change while the menu
	/// exists.
	/// </summary>
	public void UpdateUI() {
		toggleBGM.Value = GameSettings.Bgm;
		toggleSFX.Value = GameSettings.Sfx;
	}
	
	public override bool OnBack () {
		return false;
	}
}
