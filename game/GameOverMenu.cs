/*
 * Builds the game-over panel: a box with a shop preview, a tip label and Shop, Retry and Exit
 * buttons, plus a separate tip box that replaces it when shown. Show sets the texts, hides the
 * shop controls in demo mode, hands the menu to GUIManager and starts a slide-in coroutine. Every
 * button reports to OnAction, which compares the sender with the stored buttons to choose a scene
 * to load or a tip to show. The retry flag set by ShowTip decides where the tip's OK button leads.
 */
using System.Collections;
using UnityEngine;

public sealed class GameOverMenu : PlayMenu {

	Texture2D blackTex;

	GBox window;
	float windowY = 45f;
	Rect windowRect;

	GImageLabel shopImage;
	GButton shopImageButton;
	GLabel wisdomLabel;
	GButton shopButton;
	GButton retryButton;
	GButton exitToMap;

	/// <summary>
	/// While true, DrawGUI draws only the tip box and its OK button in place of the main window;
	/// only ShowTip sets it.
	/// </summary>
	bool popupTip = false;
	bool retry;
	GBox tipBox;
	GLabel tipText;
	GButton confirmButton;

	internal GameOverMenu() {
		blackTex = new Texture2D(1,1);
		blackTex.SetPixel(0, 0, new Color(0, 0 ,0, 0.7f));
		blackTex.Apply();
		Init();
	}

	private void Init() {
		GUISkin skin = GameGUI.Skin;
		window = new GBox("Need Better Strategy..", skin.GetStyle("windowpause"));
		windowRect = new Rect(123, windowY, 553, 392);
		window.SetBounding(windowRect);

		Rect imageRect = new Rect(68, 50, 438, 181);
		shopImage = new GImageLabel(Resources.Load<Texture2D>("UI/Shop/previewShopScreenKalah"), 
			string.Empty, null);
		shopImage.SetBounding(imageRect);
		window.Add(shopImage);

		shopImageButton = new GButton(string.Empty, skin.GetStyle("buttontransparent"));
		shopImageButton.SetBounding(imageRect);
		shopImageButton.SetOnPressed(OnAction);
		window.Add(shopImageButton);

		GLabel label = new GLabel("Tako's Savvy");
		label.SetBounding(new Rect(50, 215, 120, 30));
		window.Add(label);

		wisdomLabel = new GLabel(
			"Archer is very fast and very effective against flying enemy.\n" +
			"But, he is very weak against armored enemy."
		);
		wisdomLabel.SetBounding(new Rect(55, 240, 460, 50));
		window.Add(wisdomLabel);

		shopButton = new GButton("Shop", skin.GetStyle("buttongreen"));
		shopButton.SetBounding(new Rect(35, 315, 140, 50));
		shopButton.SetOnPressed(OnAction);
		window.Add(shopButton);

		retryButton = new GButton("Retry");
		retryButton.SetBounding(new Rect(207, 315, 140, 50));
		retryButton.SetOnPressed(OnAction);
		window.Add(retryButton);

		exitToMap = new GButton("Exit", skin.GetStyle("buttonred"));
		exitToMap.SetBounding(new Rect(379, 315, 140, 50));
		exitToMap.SetOnPressed(OnAction);
		window.Add(exitToMap);

		int tipX = 133, tipY = 112;
		tipBox = new GBox("Keep Losing?", skin.GetStyle("boxconfirmation"));
		tipBox.SetBounding(new Rect(tipX, tipY, 542, 193));
		
		GUIStyle tipStyle = new GUIStyle(skin.label);
		tipStyle.fontSize = 21;
		tipStyle.alignment = TextAnchor.MiddleCenter;
		tipText = new GLabel(string.Empty, tipStyle);
		tipText.SetBounding(new Rect(34, 90, 475, 60));
		tipBox.Add(tipText);

		GUIStyle tipButtonStyle = new GUIStyle(skin.button);
		tipButtonStyle.fontSize = 21;
		confirmButton = new GButton("OK", tipButtonStyle);
		// The OK button is not added to tipBox, so its position is given in screen space by adding
		// the box origin: (133 + 190, 112 + 159) = (323, 271).
		confirmButton.SetBounding(new Rect(tipX + 190, tipY + 159, 163, 50));
		confirmButton.SetOnPressed(OnAction);
	}

	public override void DrawGUI() {
		if(popupTip) {
			tipBox.Draw();
			confirmButton.Draw();
		} else {
			window.Draw();
		}
	}

	private void OnAction(GButton b) {
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");

		if(b == retryButton) {
			// In demo mode, Retry takes the demo save slot and reloads the current scene at once;
			// otherwise ShowTip decides what happens.
			if(MainMenu.Demo) {
				PersonalManager.Instance.UseSlot(PersonalManager.SaveSlot.DEMO, GameEnum.GameplayMode.PROUD, true);
				LoadLevel(Application.loadedLevelName);
			}
			else
				ShowTip(true);
		}
		else if(b == shopButton || b == shopImageButton) {
			LoadLevel("Shop");
        }
		else if(b == confirmButton) {
			NextMenu();
		}
		else {
			Exit();
		}

	}

	private void Exit() {
		if(MainMenu.Demo) {
			LoadLevel("MainMenu");
		} else
			ShowTip(false);
	}

	private void NextMenu() {
		if(retry) {
			LoadLevel(Application.loadedLevelName);
		} else {
			LoadLevel("LevelSelection");
		}
	}

	private void ShowTip(bool restart) {
		retry = restart;
		int level = Singleton<GameManager>.Instance.Level;
		// Level 0 always shows a tip. Level 1 shows one if no stars were used or after three
		// straight losses; other levels show one only after three straight losses. When no tip is
		// shown, NextMenu loads the next scene at once and popupTip stays false.
		if(level == 0) {
			tipText.Text = @"Use Princess' Magic to drive the enemy away from the castle and give you more extra time.";
		} else if(level == 1) {
			if(PersonalManager.Instance.StarUsed == 0)
				tipText.Text = @"Upgrade your army and princess using the stars you get from the previous level.";
			else if(GameManager.ConsecutiveLose >= 3)
				tipText.Text = @"Try to change your upgrade configuration to try other strategies.";
			else {
                NextMenu();
				return;
			}
		} else {
			if(GameManager.ConsecutiveLose >= 3)
				tipText.Text = @"Try to change your upgrade configuration to try other strategies.";
			else {
                NextMenu();
				return;
			}
		}

		popupTip = true;
	}

	public void SetTitle(string title) {
		window.Text = title;
	}

	public void SetWisdom(string wisdom) {
		wisdomLabel.Text = wisdom;
	}

	public void Show(string title, string wisdom) {
		
		SetTitle(title);
		SetWisdom(wisdom);
		bool showShop = !MainMenu.Demo;
		shopImageButton.Visible = showShop;
		shopButton.Visible = showShop;

		GUIManager guiManager = GUIManager.Instance;
		guiManager.ShowMenu(this);
		guiManager.StartCoroutine(ShowWindow());
	}

	private IEnumerator ShowWindow() {
		windowRect.y = -200;
		window.SetBounding(windowRect);
		float y_from, y_to;
		float elapsedTime = 0;
		y_from = windowRect.y;
		y_to = windowY + 50;
		// First phase moves the window from y = -200 to windowY + 50 = 95 over 0.2 s, since r =
		// elapsed × 5 reaches 1 at 0.2 s. Lerp clamps r above 1, so the last frame lands exactly
		// on 95. The second phase then moves it back up to 45.
		while(elapsedTime < 0.2f) {
			yield return null;
			elapsedTime += Time.deltaTime;
			float r = elapsedTime * 5;
			windowRect.y = Mathf.Lerp(y_from, y_to, r);
			window.SetBounding(windowRect);
		}

		y_from = windowRect.y;
		y_to = windowY;
		elapsedTime = 0;
		while(elapsedTime < 0.2f) {
			yield return null;
			elapsedTime += Time.deltaTime;
			float r = elapsedTime * 5;
			windowRect.y = Mathf.Lerp(y_from, y_to, r);
			window.SetBounding(windowRect);
		}
	}

	/// <summary>
	/// Back acts as OK while the tip is open and as Exit otherwise, and always returns true.
	/// </summary>
	override public bool OnBack()
	{
		if(popupTip)
			NextMenu();
		else
			Exit();
		return true;
	}
}
