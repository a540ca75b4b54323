/*
 * Runs the title screen: a coroutine slides the background in and flashes in the logo, then
 * immobile-mode GUI panels handle starting a game, the about box, sound toggles, social links and
 * rating. Boolean flags (selectSlot, confirmDelete, modeSelection, isAbout, rateUs) form a stack
 * of overlays that DrawGUI reads to decide what is drawn and enabled, and that Escape and the
 * close buttons pop one level at a time. Button callbacks are shared per group and dispatch by
 * comparing the pressed GButton against stored references. Choosing a save slot hands control to
 * PersonalManager and TransitionGate.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : GameGUI
{
	/// <summary>
	/// Background x positions for the intro slide: it starts at 7.49 and eases to 3.96 in
	/// StartMain.
	/// </summary>
	private const float START_POS = 7.49f;
	private const float END_POS = 3.96f;
	private GameObject logoObject;
	private Transform bgTransform;

	private GContainer playPanel;
	private GButton startButton;
	private GButton aboutButton;

	private GContainer settingsPanel;

	private GContainer socialPanel;
	private GToggle bgmToggle;
	private GToggle sfxToggle;
	private GButton fbButton;
	private GButton twitterButton;
	private GButton webButton;

	private Texture2D overlayTex;

	/// <summary>
	/// One cached preview per save slot; null means either not yet read or an empty slot, so OnPlay
	/// re-queries null entries each time the slot screen opens.
	/// </summary>
	private PersonalManager.SavePreview[] previews = new PersonalManager.SavePreview[3];
	private bool selectSlot;
	private bool confirmDelete;
	/// <summary>
	/// Slot awaiting deletion or new-game creation; set to -1 after a delete or cancel, and read by
	/// OnModeSelection when a mode is picked.
	/// </summary>
	private int selectedSlot;

	private GBox aboutBox;
	private bool isAbout;
	private GButton closeAboutButton;
	private GButton backSlotButton;

	private GButton closeModeButton;

	private GButton closeGameButton;

	private GContainer saveDataPane;
	private GImage[] gameplayModeImages;
	private GLabel[] contentTexts;
	private GButton[] useDataButton;
	private GButton[] deleteDataButton;

	private GContainer confirmationPane;
	private GLabel confirmationText;
	private GButton confirmDeleteButton;
	private GButton confirmCancelButton;

	public static bool Demo
	{
		get; private set;
	}
	/// <summary>
	/// Stays false until StartMain ends, so the menu is drawn invisible and disabled during the
	/// intro.
	/// </summary>
	private bool showMainUI;

	private void Start()
	{
		Demo = false;
		bgTransform = GameObject.Find("BGMenu").GetComponent<Transform>();
		logoObject = GameObject.Find("Logo");

		SoundManager soundManager = Singleton<SoundManager>.Instance;

		// A 1x1, 80% opaque black texture stretched over the whole screen dims whatever is behind
		// each overlay.
		overlayTex = new Texture2D(1, 1);
		overlayTex.SetPixel(0, 0, new Color(0f, 0f, 0, 0.8f));
		overlayTex.Apply();

		// All four corner buttons share OnNonWP8, which closes the matching overlay;
		// closeGameButton matches no branch and so quits.
		closeGameButton = new GButton(string.Empty, gameSkin.GetStyle("buttonclose"));
		closeGameButton.SetBounding(new Rect(GameGUI.ORIGINAL_WIDTH - 20 - 60, 20, 60, 60));
		closeGameButton.SetOnPressed(OnNonWP8);

		backSlotButton = new GButton(string.Empty, gameSkin.GetStyle("buttonback"));
		backSlotButton.SetBounding(new Rect(GameGUI.ORIGINAL_WIDTH - 20 - 60, 20, 60, 60));
		backSlotButton.SetOnPressed(OnNonWP8);

		closeModeButton = new GButton(string.Empty, gameSkin.GetStyle("buttonclose"));
		closeModeButton.SetBounding(new Rect(GameGUI.ORIGINAL_WIDTH - 163, 35, 60, 60));
		closeModeButton.SetOnPressed(OnNonWP8);

		closeAboutButton = new GButton(string.Empty, gameSkin.GetStyle("buttonclose"));
		closeAboutButton.SetBounding(new Rect(GameGUI.ORIGINAL_WIDTH - 164, 30, 60, 60));
		closeAboutButton.SetOnPressed(OnNonWP8);

		InitGUI();

		soundManager.PlayBGM(Application.loadedLevelName, true);
		StartCoroutine(StartMain());
	}
	/// <summary>
	/// Pops exactly one overlay flag based on which button was pressed; any button not listed exits
	/// the application.
	/// </summary>
	void OnNonWP8(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
		if(b == closeAboutButton)
		{
			isAbout = false;
		}
		else if(b == backSlotButton)
		{
			selectSlot = false;
		}
		else if(b == closeModeButton)
		{
			modeSelection = false;
		}
		else
		{
			ExitGame();
		}
	}
	/// <summary>
	/// Builds every panel once, in the fixed ORIGINAL_WIDTH by ORIGINAL_HEIGHT layout space; slot
	/// texts and visibility are filled in later by OnPlay.
	/// </summary>
	private void InitGUI()
	{
		GUISkin skin = GameGUI.Skin;

		playPanel = new GContainer();
		playPanel.SetBounding(new Rect(90, 260, 200, 140));

		startButton = new GButton("Start");
		startButton.SetBounding(new Rect(20, 10, 160, 50));
		startButton.SetOnPressed(OnPlay);
		playPanel.Add(startButton);

		GUIStyle aboutStyle = new GUIStyle(skin.GetStyle("buttongreen"));
		aboutStyle.fontSize = 20;
		aboutButton = new GButton("About", aboutStyle);
		aboutButton.SetBounding(new Rect(40, 75, 120, 40));
		aboutButton.SetOnPressed(OnPlay);
		playPanel.Add(aboutButton);

		aboutBox = new GBox("About Own Kingdom", skin.GetStyle("boxselectmode"));
		// Centered horizontally: the box is 553 wide, so its left edge is half the leftover width.
		aboutBox.SetBounding(new Rect((GameGUI.ORIGINAL_WIDTH - 553) / 2, 45, 553, 390));
		GLabel aboutText;
		GUIStyle aboutTextStyle = new GUIStyle(skin.label);
		aboutTextStyle.fontSize = 18;
		aboutTextStyle.alignment = TextAnchor.UpperCenter;
		aboutText = new GLabel("v2.6.1", aboutTextStyle);
		aboutText.SetBounding(new Rect(420, 40, 150, 20));
		aboutBox.Add(aboutText);

		aboutText = new GLabel("Project Manager & Game Designer\nMarco Lindqvist", aboutTextStyle);
		aboutText.SetBounding(new Rect(126, 70, 315, 40));
		aboutBox.Add(aboutText);

		aboutText = new GLabel("Programmer\nTomas Berend", aboutTextStyle);
		aboutText.SetBounding(new Rect(83, 125, 167, 50));
		aboutBox.Add(aboutText);

		aboutText = new GLabel("Level Designer\nHenrik Lindqvist", aboutTextStyle);
		aboutText.SetBounding(new Rect(322, 125, 160, 50));
		aboutBox.Add(aboutText);

		aboutText = new GLabel("Artists\nLena Fairweather\nNora Castell", aboutTextStyle);
		aboutText.SetBounding(new Rect(55, 175, 218, 75));
		aboutBox.Add(aboutText);

		aboutText = new GLabel("BGM Composer\nPaulo Ferrand", aboutTextStyle);
		aboutText.SetBounding(new Rect(298, 175, 204, 55));
		aboutBox.Add(aboutText);

		aboutText = new GLabel("Special Thanks to Kai Morrow", aboutTextStyle);
		aboutText.SetBounding(new Rect(135, 250, 285, 25));
		aboutBox.Add(aboutText);

		GImage belraLin = new GImage(Resources.Load<Texture2D>("logoBelraLinKecil"));
		belraLin.SetBounding(new Rect(235, 280, 79, 68));
		aboutBox.Add(belraLin);

		GUIStyle copyRightStyle = new GUIStyle(skin.label);
		copyRightStyle.fontSize = 15;
		copyRightStyle.alignment = TextAnchor.UpperCenter;
		aboutText = new GLabel("Developed by Northwind Studio 2013 - 2014", copyRightStyle);
		aboutText.SetBounding(new Rect(135, 355, 285, 20));
		aboutBox.Add(aboutText);

		settingsPanel = new GContainer();
		settingsPanel.SetBounding(new Rect(20, 410, 200, 60));

		bgmToggle = new GToggle(string.Empty, skin.GetStyle("togglebgm"));
		bgmToggle.SetBounding(new Rect(0, 0, 60, 60));
		bgmToggle.SetOnPressed(OnSettings);
		bgmToggle.Value = GameSettings.Bgm;
		settingsPanel.Add(bgmToggle);

		sfxToggle = new GToggle(string.Empty, skin.GetStyle("togglesfx"));
		sfxToggle.SetBounding(new Rect(70, 0, 60, 60));
		sfxToggle.SetOnPressed(OnSettings);
		sfxToggle.Value = GameSettings.Sfx;
		settingsPanel.Add(sfxToggle);

		socialPanel = new GContainer();
		// Panel starts 280 from the right edge; the rate button at 0 and the three link buttons at
		// 70, 140 and 210 fill four 60-wide slots with 10-pixel gaps.
		socialPanel.SetBounding(new Rect(GameGUI.ORIGINAL_WIDTH - 210 - 70, 410, 270, 60));

		fbButton = new GButton(string.Empty, skin.GetStyle("buttonfb"));
		fbButton.SetBounding(new Rect(70, 0, 60, 60));
		fbButton.SetOnPressed(OnSocial);
		socialPanel.Add(fbButton);

		twitterButton = new GButton(string.Empty, skin.GetStyle("buttontwitter"));
		twitterButton.SetBounding(new Rect(140, 0, 60, 60));
		twitterButton.SetOnPressed(OnSocial);
		socialPanel.Add(twitterButton);

		webButton = new GButton(string.Empty, skin.GetStyle("buttonweb"));
		webButton.SetBounding(new Rect(210, 0, 60, 60));
		webButton.SetOnPressed(OnSocial);
		socialPanel.Add(webButton);

		// Must run after socialPanel is created, because it adds the rate button into that panel.
		InitRateUs();

		saveDataPane = new GContainer();
		saveDataPane.SetBounding(new Rect(0, 0, GameGUI.ORIGINAL_WIDTH, GameGUI.ORIGINAL_HEIGHT));
		{
			// Three slots, matching the three previews and the SaveSlot values cast from each
			// index.
			GBox[] box = new GBox[3];
			gameplayModeImages = new GImage[box.Length];
			contentTexts = new GLabel[box.Length];
			useDataButton = new GButton[box.Length];
			deleteDataButton = new GButton[box.Length];

			proudImg = Resources.Load<Texture2D>("UI/proudMode");
			classicImg = Resources.Load<Texture2D>("UI/classicMode");
			GUIStyle boxStyle = skin.GetStyle("boxsavedata");
			GUIStyle contentStyle = new GUIStyle(skin.label);
			contentStyle.fontSize = 21;
			contentStyle.alignment = TextAnchor.UpperCenter;
			GUIStyle buttonStyle = new GUIStyle(skin.GetStyle("buttonred"));
			buttonStyle.fontSize = 24;

			int posX = 39;
			int posY = 149;
			for (int i = 0; i < box.Length; i++)
			{
				// Boxes land at x = 39, 288 and 537 as posX advances by 249 per slot.
				GBox b = new GBox("Slot " + (i + 1), boxStyle);
				b.SetBounding(new Rect(posX, posY, 224, 174));
				saveDataPane.Add(b);

				// No image yet; OnPlay assigns the proud or classic texture once a save is known.
				GImage image = new GImage(null);
				image.SetBounding(new Rect(77, 52, 70, 25));
				b.Add(image);

				GLabel content = new GLabel(string.Empty, contentStyle);
				content.SetBounding(new Rect(20, 80, 186, 60));
				b.Add(content);

				// Placeholder label; OnPlay replaces it with "Create" or "Continue" before the
				// pane is shown.
				GButton cont = new GButton("525");
				cont.SetBounding(new Rect(posX + 30, 283, 165, 52));
				// Use and delete buttons both go to OnPlay, which finds the slot by searching
				// useDataButton and deleteDataButton for the pressed reference.
				cont.SetOnPressed(OnPlay);
				saveDataPane.Add(cont);

				GButton delete = new GButton("Delete", buttonStyle);
				delete.SetBounding(new Rect(posX + 48, 353, 130, 40));
				delete.SetOnPressed(OnPlay);
				saveDataPane.Add(delete);

				box[i] = b;
				gameplayModeImages[i] = image;
				contentTexts[i] = content;
				useDataButton[i] = cont;
				deleteDataButton[i] = delete;

				posX += 249;
			}
		}
		confirmationPane = new GContainer();
		confirmationPane.SetBounding(GameGUI.ScreenRect);
		{
			int posX = 133;
			int posY = 112;
			GBox b = new GBox("Confirmation", skin.GetStyle("boxconfirmation"));
			b.SetBounding(new Rect(posX, posY, 542, 193));
			confirmationPane.Add(b);

			GUIStyle confirmationStyle = new GUIStyle(skin.GetStyle("buttonred"));
			confirmationStyle.fontSize = 24;
			GUIStyle labelStyle = new GUIStyle(skin.label);
			labelStyle.fontSize = 21;

			GUIStyle contentStyle = new GUIStyle(labelStyle);
			contentStyle.alignment = TextAnchor.MiddleCenter;
			confirmationText = new GLabel(string.Empty, contentStyle);
			confirmationText.SetBounding(new Rect(34, 90, 475, 60));
			b.Add(confirmationText);

			confirmDeleteButton = new GButton("Delete", confirmationStyle);
			// With posX 133 and posY 112 the buttons sit at x 206 and 444, y 271, straddling the
			// box's bottom edge at 305.
			confirmDeleteButton.SetBounding(new Rect(posX + 73, posY + 159, 163, 50));
			confirmDeleteButton.SetOnPressed(OnPlay);
			confirmationPane.Add(confirmDeleteButton);

			GUIStyle cancelStyle = new GUIStyle(skin.GetStyle("buttongreen"));
			cancelStyle.fontSize = 24;
			confirmCancelButton = new GButton("Cancel", cancelStyle);
			confirmCancelButton.SetBounding(new Rect(posX + 311, posY + 159, 163, 50));
			confirmCancelButton.SetOnPressed(OnPlay);
			confirmationPane.Add(confirmCancelButton);
		}
	}
	/// <summary>
	/// Intro sequence: hides the logo, fades in from black while sliding the background, flashes
	/// white to reveal the logo, then enables the menu.
	/// </summary>
	private IEnumerator StartMain()
	{
		showMainUI = false;
		logoObject.SetActive(false);
		Vector3 bgPos = bgTransform.position;
		bgPos.x = START_POS;
		bgTransform.position = bgPos;

		FadeManager fade = Singleton<FadeManager>.Instance;
		fade.StartFade(false, Color.black, 2);
		float elapsedTime = 0;
		// t grows by 0.244 per second, reaching about 1.0 at 4.1 s; at 2 s, t = 0.488 and x = 7.49
		// - 3.53 * 0.488, about 5.77.
		while (elapsedTime < 4.1f)
		{
			yield return null;
			elapsedTime += Time.deltaTime;
			float t = elapsedTime * 0.244f;
			bgPos.x = Mathf.Lerp(START_POS, END_POS, t);
			bgTransform.position = bgPos;
		}
		// Snaps to the exact end position, since the last frame's lerp may stop short of it.
		bgPos.x = END_POS;
		bgTransform.position = bgPos;
		// Fades to white, swaps the logo on while the screen is covered, then fades back out.
		fade.StartFade(true, Color.white, 0.2f);
		while (fade.IsFading)
		{
			yield return new WaitForSeconds(0.1f);
		}
		logoObject.SetActive(true);
		fade.StartFade(false, Color.white, 0.2f);

		yield return new WaitForSeconds(0.1f);
		showMainUI = true;
	}
	/// <summary>
	/// Escape closes the innermost open overlay first, following the same order DrawGUI nests them,
	/// and quits only when nothing is open.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (selectSlot)
			{
				if (confirmDelete)
				{
					confirmDelete = false;
				}
				else if (modeSelection)
				{
					modeSelection = false;
				}
				else
				{
					selectSlot = false;
				}
			}
			else if (isAbout)
			{
				isAbout = false;
			}
			else if (rateUs)
			{
				rateUs = false;
			}
			else
			{
				ExitGame();
			}
		}
	}
	private void ExitGame()
	{
		Application.Quit();
	}
	/// <summary>
	/// Main panels are always drawn, but disabled whenever an overlay is open; each overlay then
	/// re-enables GUI for its own controls.
	/// </summary>
	protected override void DrawGUI()
	{
		GUI.depth = 2;

		// Any one of the three top-level overlays blocks input to the main panels.
		bool overlayOpen = selectSlot | isAbout;
		overlayOpen = overlayOpen | rateUs;

		GUI.enabled = !overlayOpen;

		// During the intro everything is drawn fully transparent and non-interactive.
		if (!showMainUI)
		{
			GUI.enabled = false;
			GUI.color = Color.clear;
		}
		playPanel.Draw();
		settingsPanel.Draw();
		socialPanel.Draw();
		closeGameButton.Draw();

		if (selectSlot)
		{
			// Slot pane stays visible but frozen while a nested confirmation or mode dialog is on
			// top.
			GUI.enabled = !confirmDelete && !modeSelection;

			GUI.DrawTexture(GameGUI.ScreenRect, overlayTex);
			saveDataPane.Draw();
			backSlotButton.Draw();

			// A second dim layer makes the nested dialog stand out from the already dimmed slot
			// pane.
			if (confirmDelete)
			{
				GUI.enabled = true;
				GUI.DrawTexture(GameGUI.ScreenRect, overlayTex);
				confirmationPane.Draw();
			}
			else if (modeSelection)
			{
				GUI.enabled = true;
				GUI.DrawTexture(GameGUI.ScreenRect, overlayTex);

				modeSelectionBox.Draw();
				closeModeButton.Draw();
			}

		}
		else if (isAbout)
		{
			GUI.enabled = true;
			GUI.DrawTexture(GameGUI.ScreenRect, overlayTex);

			aboutBox.Draw();
			closeAboutButton.Draw();
		}
		else if (rateUs && thanksPane.Visible)
		{
			GUI.enabled = true;
			GUI.DrawTexture(GameGUI.ScreenRect, overlayTex);
			thanksPane.Draw();
		}
	}
	/// <summary>
	/// Handles the play panel, the slot screen and the delete confirmation, dispatching by button
	/// identity.
	/// </summary>
	void OnPlay(GButton b)
	{
		SoundManager audio = Singleton<SoundManager>.Instance;
		audio.PlaySFX("ButtonJelly");
		if (b == startButton)
		{
			audio.PlaySFX("Popup");

			selectSlot = true;

			PersonalManager pm = PersonalManager.Instance;
			
			for (int i = 0; i < contentTexts.Length; i++)
			{
				// Reads a preview only for slots not yet cached; a slot that is still empty stays
				// null and is queried again next time.
				if (previews[i] == null)
				{
					previews[i] = pm.GetSavePreview((PersonalManager.SaveSlot)i);
				}

				PersonalManager.SavePreview p = previews[i];
				// No save in this slot: hide the mode image and delete button and offer to create
				// one.
				if (p == null)
				{
					gameplayModeImages[i].Visible = false;
					contentTexts[i].Text = "Empty Slot";
					useDataButton[i].Text = "Create";
					deleteDataButton[i].Visible = false;
				}
				else
				{
					Texture mediaTex;
					if (p.mode == GameEnum.GameplayMode.PROUD)
						mediaTex = proudImg;
					else
						mediaTex = classicImg;
					gameplayModeImages[i].Visible = true;
					gameplayModeImages[i].Image = mediaTex;
					// For example, 4 levels and 30 stars give "4 levels completed" and "30 stars
					// collected" on two lines.
					contentTexts[i].Text = p.lvCompleted + " levels completed" + "\n" + p.starCollected + " stars collected";
					useDataButton[i].Text = "Continue";
					deleteDataButton[i].Visible = true;
				}
			}
		}
		else if (b == aboutButton)
		{
			audio.PlaySFX("Popup");
			isAbout = true;
		}
		else if (b == confirmDeleteButton)
		{
			// Guards against acting without a pending deletion or with the -1 reset value.
			if (confirmDelete && selectedSlot >= 0)
			{
				PersonalManager.Instance.DeleteSlot((PersonalManager.SaveSlot)selectedSlot);
				gameplayModeImages[selectedSlot].Visible = false;
				contentTexts[selectedSlot].Text = "Empty Slot";
				useDataButton[selectedSlot].Text = "Create";
				deleteDataButton[selectedSlot].Visible = false;
				// Clears the cache so that a later press of this slot's use button takes the
				// new-game path.
				previews[selectedSlot] = null;
				selectedSlot = -1;
				confirmDelete = false;
			}
		}
		else if (b == confirmCancelButton)
		{
			selectedSlot = -1;
			confirmDelete = false;
		}
		else
		{
			// Finds which slot's use or delete button was pressed; the break stops after the
			// match.
			for (int i = 0; i < useDataButton.Length; i++)
			{
				if (b == useDataButton[i])
				{
					PersonalManager pm = PersonalManager.Instance;
					if (previews[i] == null)
					{
						selectedSlot = i;
						// Mode choice is offered only once proud mode is unlocked; the dialog is
						// built on first need and reused.
						if (pm.IsProudUnlocked())
						{
							if (modeSelectionBox == null)
								InitModeSelection();
							modeSelection = true;
						}
						else
						{
							GameEnum.GameplayMode mode = GameEnum.GameplayMode.CLASSIC;
							pm.UseSlot((PersonalManager.SaveSlot)selectedSlot, mode, true);

							TransitionGate.Instance.Show("Opening");
						}
					}
					else
					{
						// Continues an existing save in its stored mode; if UseSlot fails, the
						// slot screen is simply closed.
						if (pm.UseSlot((PersonalManager.SaveSlot)i, previews[i].mode, false))
						{
							// Disabling this component stops Update, so Escape can no longer pop
							// overlays or quit during the scene transition.
							enabled = false;
							TransitionGate.Instance.Show("LevelSelection");
						}
						else
							selectSlot = false;
					}
					break;
				}
				else if (b == deleteDataButton[i])
				{
					selectedSlot = i;
					confirmationText.Text = "Delete save data in slot " + (i + 1) + "?";
					confirmDelete = true;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Toggles have already flipped their Value when this runs; any toggle other than bgmToggle is
	/// treated as the SFX toggle.
	/// </summary>
	void OnSettings(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
		if (b == bgmToggle)
		{
			GameSettings.Bgm = bgmToggle.Value;
		}
		else
		{
			GameSettings.Sfx = sfxToggle.Value;
		}
	}
	/// <summary>
	/// Opens the matching page; the rate button matches none of the link buttons and falls through
	/// to RateUs.
	/// </summary>
	void OnSocial(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
		if (b == fbButton)
		{
			Application.OpenURL("http://facebook.com/northwindstudio");
		}
		else if (b == twitterButton)
		{
			Application.OpenURL("http://twitter.com/northwindstudio");
		}
		else if(b == webButton)
		{
			Application.OpenURL("http://northwind-studio.example/");
		}
		else
		{
			RateUs();
		}
	}
	private bool rateUs;
	private GButton rateButton;
	private GContainer thanksPane;
	private void RateUs()
	{
		rateUs = true;
		StartCoroutine(StartRateUs());
	}
	/// <summary>
	/// Requests the store rating, then waits one second before showing the thank-you pane.
	/// </summary>
	private IEnumerator StartRateUs()
	{
		thanksPane.Visible = false;
		SocialManager.RateApp();
		yield return new WaitForSeconds(1);
		thanksPane.Visible = true;
	}
	private void InitRateUs()
	{
		GUISkin skin = GameGUI.Skin;
		rateButton = new GButton(string.Empty, skin.GetStyle("buttonrate"));
		rateButton.SetBounding(new Rect(0, 0, 60, 60));
		rateButton.SetOnPressed(OnSocial);
		socialPanel.Add(rateButton);

		thanksPane = new GContainer();
		thanksPane.SetBounding(GameGUI.ScreenRect);
		{
			int posX = 133;
			int posY = 112;
			GBox b = new GBox("Thank You", skin.GetStyle("boxconfirmation"));
			b.SetBounding(new Rect(posX, posY, 542, 193));
			thanksPane.Add(b);

			GUIStyle labelStyle = new GUIStyle(skin.label);
			labelStyle.fontSize = 21;

			GUIStyle contentStyle = new GUIStyle(labelStyle);
			contentStyle.alignment = TextAnchor.MiddleCenter;
			confirmationText = new GLabel("Thank you for rating Own Kingdom!", contentStyle);
			confirmationText.SetBounding(new Rect(34, 90, 475, 60));
			b.Add(confirmationText);

			GUIStyle confirmationStyle = new GUIStyle(skin.button);
			confirmationStyle.fontSize = 24;
			GButton okButton = new GButton("OK", confirmationStyle);
			// Box center is 133 + 271 = 404; subtracting 82 centers the 163-wide button there, and
			// y 280 puts it across the box's bottom edge at 305.
			okButton.SetBounding(new Rect(posX + 271 - 82, posY + 193 - 25, 163, 50));
			okButton.SetOnPressed(OnRateUs);
			thanksPane.Add(okButton);
		}
	}
	/// <summary>
	/// Clearing rateUs closes the thank-you overlay and re-enables the main panels.
	/// </summary>
	void OnRateUs(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
		rateUs = false;
	}
	private Texture classicImg, proudImg;
	private bool modeSelection;
	private GBox modeSelectionBox;
	private GButton classicButton;
	private GButton proudButton;
	/// <summary>
	/// Relies on classicImg and proudImg loaded in InitGUI, so it is only called lazily from OnPlay
	/// after InitGUI has run.
	/// </summary>
	private void InitModeSelection()
	{
		GUISkin skin = GameGUI.Skin;

		string classicDesc = "- 10 Challenging Levels\n- Epic Boss Fight\n- 20+ Enemy Types";
		string proudDesc = "- 15 Epic Levels\n- Each levels has 3 modes\n- Total 45 levels available" + "\n- Epic Boss Fight\n- 2 Secret Bosses\n- 30+ Enemy Types";
		proudDesc += "\n- 3 preview levels available";
		int proudLabelHeight = 200;

		int posX = (ORIGINAL_WIDTH - 552) / 2;
		int posY = 45;

		modeSelectionBox = new GBox("Select Mode", skin.GetStyle("boxselectmode"));
		modeSelectionBox.SetBounding(new Rect(posX, posY, 553, 390));

		GImage classicMode = new GImage(classicImg);
		classicMode.SetBounding(new Rect(70, 75, 150, 59));
		modeSelectionBox.Add(classicMode);

		GImage proudMode = new GImage(proudImg);
		proudMode.SetBounding(new Rect(312, 75, 150, 59));
		modeSelectionBox.Add(proudMode);

		GUIStyle descStyle = new GUIStyle(skin.label);
		descStyle.fontSize = 18;

		GUIStyle classicDescStyle = new GUIStyle(descStyle);
		classicDescStyle.normal.textColor = new Color32(235, 235, 235, 255);

		GLabel label = new GLabel(classicDesc, classicDescStyle);
		label.SetBounding(new Rect(52, 145, 200, 160));
		modeSelectionBox.Add(label);

		label = new GLabel(proudDesc, descStyle);
		label.SetBounding(new Rect(295, 145, 230, proudLabelHeight));
		modeSelectionBox.Add(label);

		classicButton = new GButton("Go");
		classicButton.SetBounding(new Rect(60, 315, 163, 50));
		classicButton.SetOnPressed(OnModeSelection);
		modeSelectionBox.Add(classicButton);

		proudButton = new GButton("Go");
		proudButton.SetBounding(new Rect(320, 315, 163, 50));
		proudButton.SetOnPressed(OnModeSelection);
		modeSelectionBox.Add(proudButton);
	}
	void OnModeSelection(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
		// Any button other than classicButton selects proud mode.
		GameEnum.GameplayMode mode = b == classicButton ? GameEnum.GameplayMode.CLASSIC : GameEnum.GameplayMode.PROUD;
		// Uses the slot stored when its Create button opened this dialog, creating a new save in
		// that slot before the opening scene.
		PersonalManager.Instance.UseSlot((PersonalManager.SaveSlot)selectedSlot, mode, true);
		TransitionGate.Instance.Show("Opening");
	}
}
