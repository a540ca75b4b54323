/*
 * Shows the end-of-level victory window, plays its reveal animation and then either offers a
 * Facebook post for bonus crystals or moves on to level selection. A caller fills in the stats
 * with SetInfo, then calls ShowStory, ShowKing or ShowTako, which choose the result stamp image
 * and start StartWinAnimation on GUIManager's coroutine host. DrawGUI draws the main window and
 * stamp, plus one overlay chosen by the flags showShareWindow, isSharing, showPopupInfo and
 * videoPopup; OnBack reads the same flags to close overlays. When a recording is running, the
 * video replay popup and its thumbnail are prepared during the animation.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook;
using ObvoTo.GoogleSDK;
using UnityEngine;

public sealed class WinMenu : PlayMenu
{
	/// <summary>
	/// Final on-screen rectangle of the main window; the open animation grows windowRect toward it.
	/// </summary>
	private readonly Rect WINDOW_RECT = new Rect(123f, 24f, 554f, 432f);

	/// <summary>
	/// Working copy of WINDOW_RECT that StartWinAnimation changes frame by frame.
	/// </summary>
	private Rect windowRect;

	private GBox window;

	private GLabel demonsLabel;

	private GLabel wavesLabel;

	private GLabel armiesLabel;

	private GLabel specialsLabel;

	private GLabel towersLabel;

	private GLabel crystalsLabel;

	private GButton continueButton;

	private GButton playVideoButton;

	/// <summary>
	/// Path of the falling stamp: it moves startPos → midPos0 → midPos1 → midPos2 → endPos, then
	/// back up the same points.
	/// </summary>
	private Vector2 startPos;

	private Vector2 midPos0;

	private Vector2 midPos1;

	private Vector2 midPos2;

	private Vector2 endPos;

	private GImageLabel stamp;

	private GImageLabel stampResult;

	/// <summary>
	/// Textures are loaded from Resources on first use and kept here, so showing the menu again
	/// reuses them.
	/// </summary>
	private Texture passedTex;

	private Texture[] starTex;

	private Texture takoTex;

	private Texture kingTex;

	/// <summary>
	/// Set once in the constructor; it decides whether Init adds the video button and whether the
	/// animation stops the recording.
	/// </summary>
	private bool anyRecording;

	private int totalCrystals;

	/// <summary>
	/// Bonus percentage offered for a Facebook post, set by TryOfferShare before the share window
	/// is built.
	/// </summary>
	private int crystalsPercentage;

	private bool videoPopup;

	private GBox videoWindow;

	private GImage videoImage;

	private GButton videoSkipButton;

	private GButton videoOpenButton;

	private Texture defaultThumbnail;

	private bool showShareWindow;

	private bool isSharing;

	private bool isSharingSuccess;

	private GContainer sharePane;

	private GButton shareButton;

	private GButton shareCancelButton;

	private GLabel loadingLabel;

	private bool showPopupInfo;

	private GBox confirmBox;

	private GLabel confirmLabel;

	private GButton confirmButton;

	internal WinMenu()
	{
		// Computed before Init because Init reads it to lay out the buttons.
		anyRecording = EveryplayManager.IsRecordingSupported && EveryplayManager.IsRecording();
		Init();
	}

	private void Init()
	{
		GUISkin gameSkin = GameGUI.Skin;
		windowRect = WINDOW_RECT;
		window = new GBox(string.Empty, gameSkin.GetStyle("windowwin"));
		window.SetBounding(windowRect);
		GUIStyle labelStyle = new GUIStyle(gameSkin.label);
		labelStyle.fontSize = 24;
		demonsLabel = new GLabel(string.Empty, labelStyle);
		demonsLabel.SetBounding(new Rect(50f, 150f, 400f, 35f));
		window.Add(demonsLabel);
		wavesLabel = new GLabel(string.Empty, labelStyle);
		wavesLabel.SetBounding(new Rect(50f, 185f, 250f, 35f));
		window.Add(wavesLabel);
		armiesLabel = new GLabel(string.Empty, labelStyle);
		armiesLabel.SetBounding(new Rect(50f, 215f, 250f, 35f));
		window.Add(armiesLabel);
		specialsLabel = new GLabel(string.Empty, labelStyle);
		specialsLabel.SetBounding(new Rect(50f, 245f, 250f, 35f));
		window.Add(specialsLabel);
		towersLabel = new GLabel(string.Empty, labelStyle);
		towersLabel.SetBounding(new Rect(50f, 275f, 250f, 35f));
		window.Add(towersLabel);
		crystalsLabel = new GLabel(string.Empty, gameSkin.GetStyle("labelblue"));
		crystalsLabel.SetBounding(new Rect(50f, 310f, 400f, 35f));
		window.Add(crystalsLabel);
		continueButton = new GButton("Continue", null);
		continueButton.SetBounding(new Rect(200f, 355f, 180f, 50f));
		continueButton.SetOnPressed(OnAction);
		window.Add(continueButton);
		// With a recording, Continue moves left and shrinks so the View Video button fits beside
		// it on the right.
		if (anyRecording)
		{
			continueButton.SetBounding(new Rect(49f, 355f, 160f, 50f));
			playVideoButton = new GButton("View Video", null);
			playVideoButton.SetBounding(new Rect(325f, 355f, 180f, 50f));
			playVideoButton.SetOnPressed(delegate
			{
				Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
				videoPopup = true;
			});
			window.Add(playVideoButton);
		}
		passedTex = Resources.Load<Texture2D>("UI/capPassed");
		starTex = new Texture[3];
		stampResult = new GImageLabel(null, string.Empty, null);
		stampResult.SetBounding(new Rect(310f, 160f, 152f, 179f));
		window.Add(stampResult);
		startPos = new Vector2(573f, -134f);
		midPos0 = new Vector2(553f, -51f);
		midPos1 = new Vector2(503f, 74f);
		midPos2 = new Vector2(473f, 124f);
		endPos = new Vector2(443f, 164f);
		// The stamp is not added to window; DrawGUI draws it on its own, on top of the window.
		stamp = new GImageLabel(Resources.Load<Texture2D>("UI/cap"), string.Empty, null);
		stamp.SetBounding(new Rect(endPos.x, endPos.y, 250f, 250f));
	}

	public override void DrawGUI()
	{
		// Disables input to the main window while either popup is open; each popup branch turns
		// input back on before it draws.
		GUI.enabled = !showShareWindow && !videoPopup;
		window.Draw();
		stamp.Draw();
		// Only one overlay is drawn at a time, and the share flow takes priority over the video
		// popup.
		if (showShareWindow)
		{
			GUI.enabled = true;
			GUIManager.DrawBlackLayer();
			if (isSharing)
			{
				loadingLabel.Draw();
			}
			else if (showPopupInfo)
			{
				confirmBox.Draw();
				confirmButton.Draw();
			}
			else
			{
				sharePane.Draw();
			}
		}
		else if (videoPopup)
		{
			GUI.enabled = true;
			GUIManager.DrawBlackLayer();
			videoWindow.Draw();
			videoSkipButton.Draw();
			videoOpenButton.Draw();
		}
	}
	internal void SetInfo(int demonsKilled, int earlierWaves, int armies, int specials, int towers, int crystals, int bonusCrystals)
	{
		demonsLabel.Text = GUIManager.FormatNumber(demonsKilled) + " demons defeated";
		wavesLabel.Text = earlierWaves + " waves started earlier";
		armiesLabel.Text = armies + " armies summoned";
		specialsLabel.Text = specials + " special skills used";
		towersLabel.Text = towers + " towers protected";
		// The bonus shows in brackets only when it is positive, for example "1,200 crystals
		// collected (+50)", assuming FormatNumber adds grouping.
		crystalsLabel.Text = GUIManager.FormatNumber(crystals) + " crystals collected" + ((bonusCrystals > 0) ? (" (+" + bonusCrystals + ")") : string.Empty);
		// The share offer and its reward are based on this total, so SetInfo must run before
		// Continue is pressed.
		totalCrystals = crystals + bonusCrystals;
	}

	private void Show()
	{
		// The animation starts before the menu is shown, so its first step hides the labels before
		// they can be drawn.
		GUIManager.Instance.StartCoroutine(StartWinAnimation());
		GUIManager.Instance.ShowMenu(this);
	}

	internal void ShowKing()
	{
		if (kingTex == null)
		{
			kingTex = Resources.Load<Texture2D>("UI/capKingChallengeComplete");
		}
		stampResult.Image = kingTex;
		Show();
	}

	internal void ShowTako()
	{
		if (takoTex == null)
		{
			takoTex = Resources.Load<Texture2D>("UI/capTakoChallengeComplete");
		}
		stampResult.Image = takoTex;
		Show();
	}

	internal void ShowStory(int stars)
	{
		if (stars == 0)
		{
			stampResult.Image = passedTex;
		}
		else
		{
			// starTex has three slots, so stars is expected to be 0 to 3; 0 uses the plain
			// "passed" image instead.
			int starIndex = stars - 1;
			if (starTex[starIndex] == null)
			{
				starTex[starIndex] = Resources.Load<Texture2D>("UI/capBintang" + stars);
			}
			stampResult.Image = starTex[starIndex];
		}
		Show();
	}

	private void OnAction(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
		// In demo mode the share offer is skipped and play returns to the main menu.
		if (MainMenu.Demo)
		{
			PlayMenu.LoadLevel("MainMenu");
		}
		else
		{
			TryOfferShare();
		}
	}

	private void TryOfferShare()
	{
		// Random.Range(0, 2) returns 0 or 1, so the offer appears on half of the wins, and never
		// when no crystals were earned.
		if (UnityEngine.Random.Range(0, 2) > 0 && totalCrystals > 0)
		{
			crystalsPercentage = 30;
			if (totalCrystals < 401)
			{
				// Integer division drops 5 points per full 101 crystals: 250 gives 250/101 = 2, so
				// 30 - 10 = 20%; 400 gives 15%; anything above 400 gives a flat 10%.
				crystalsPercentage -= (totalCrystals / 101) * 5;
			}
			else
			{
				crystalsPercentage = 10;
			}
			// The share pane is rebuilt each time because its label text contains the current
			// percentage.
			InitShareWindow();
			showShareWindow = true;
		}
		else
		{
			ToLevelSelection();
		}
	}

	private void ToLevelSelection()
	{
		LoadLevel("LevelSelection");
	}

	private IEnumerator StartWinAnimation()
	{
		// Everything starts hidden and appears in order as the animation goes on.
		demonsLabel.Visible = false;
		wavesLabel.Visible = false;
		armiesLabel.Visible = false;
		specialsLabel.Visible = false;
		towersLabel.Visible = false;
		crystalsLabel.Visible = false;
		continueButton.Visible = false;
		stamp.Visible = false;
		stampResult.Visible = false;
		if (playVideoButton != null)
		{
			playVideoButton.Visible = false;
		}
		// Stopping the recording here lets the thumbnail load while the animation plays, ready for
		// the video popup.
		if (anyRecording)
		{
			EveryplayManager.StopRecording();
			if (videoWindow == null)
			{
				InitVideoUI();
			}
			LoadVideoThumbnail();
		}
		// The window starts as a zero-size point at (400, 240) and grows out from it.
		windowRect.x = 400f;
		windowRect.y = 240f;
		windowRect.width = 0f;
		windowRect.height = 0f;
		window.SetBounding(windowRect);
		for (float elapsed = 0f; elapsed < 0.5f; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			// t = elapsed * 2 reaches 1 at 0.5 s. Mathf.Lerp clamps t to 0..1, so when the last
			// frame overshoots, the window still lands exactly on WINDOW_RECT.
			float t = elapsed * 2f;
			windowRect.x = Mathf.Lerp(400f, WINDOW_RECT.x, t);
			windowRect.y = Mathf.Lerp(240f, WINDOW_RECT.y, t);
			windowRect.width = Mathf.Lerp(0f, WINDOW_RECT.width, t);
			windowRect.height = Mathf.Lerp(0f, WINDOW_RECT.height, t);
			window.SetBounding(windowRect);
		}
		// The stat lines then appear one by one, 0.5 s apart.
		float delay = 0.5f;
		yield return new WaitForSeconds(delay);
		demonsLabel.Visible = true;
		yield return new WaitForSeconds(delay);
		wavesLabel.Visible = true;
		yield return new WaitForSeconds(delay);
		armiesLabel.Visible = true;
		yield return new WaitForSeconds(delay);
		specialsLabel.Visible = true;
		yield return new WaitForSeconds(delay);
		towersLabel.Visible = true;
		yield return new WaitForSeconds(delay);
		crystalsLabel.Visible = true;
		yield return new WaitForSeconds(delay);
		Rect stampRect = stamp.GetBounding();
		stampRect.x = startPos.x;
		stampRect.y = startPos.y;
		stamp.SetBounding(stampRect);
		stamp.Visible = true;
		// The stamp falls in four 0.1 s legs (t = elapsed * 10) from startPos down to endPos.
		for (float elapsed = 0f; elapsed < 0.1f; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			float t = elapsed * 10f;
			stampRect.x = Mathf.Lerp(startPos.x, midPos0.x, t);
			stampRect.y = Mathf.Lerp(startPos.y, midPos0.y, t);
			stamp.SetBounding(stampRect);
		}
		for (float elapsed = 0f; elapsed < 0.1f; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			float t = elapsed * 10f;
			stampRect.x = Mathf.Lerp(midPos0.x, midPos1.x, t);
			stampRect.y = Mathf.Lerp(midPos0.y, midPos1.y, t);
			stamp.SetBounding(stampRect);
		}
		for (float elapsed = 0f; elapsed < 0.1f; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			float t = elapsed * 10f;
			stampRect.x = Mathf.Lerp(midPos1.x, midPos2.x, t);
			stampRect.y = Mathf.Lerp(midPos1.y, midPos2.y, t);
			stamp.SetBounding(stampRect);
		}
		for (float elapsed = 0f; elapsed < 0.1f; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			float t = elapsed * 10f;
			stampRect.x = Mathf.Lerp(midPos2.x, endPos.x, t);
			stampRect.y = Mathf.Lerp(midPos2.y, endPos.y, t);
			stamp.SetBounding(stampRect);
		}
		// The stamp stays down 0.3 s, then the result image is revealed under it as it lifts.
		yield return new WaitForSeconds(0.3f);
		stampResult.Visible = true;
		for (float elapsed = 0f; elapsed < 0.2f; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			float t = elapsed * 5f;
			stampRect.x = Mathf.Lerp(endPos.x, midPos2.x, t);
			stampRect.y = Mathf.Lerp(endPos.y, midPos2.y, t);
			stamp.SetBounding(stampRect);
		}
		// Continue is only shown after the stamp has begun to lift, so it cannot be pressed during
		// the first part of the animation.
		continueButton.Visible = true;
		if (playVideoButton != null)
		{
			playVideoButton.Visible = true;
		}
		for (float elapsed = 0f; elapsed < 0.2f; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			float t = elapsed * 5f;
			stampRect.x = Mathf.Lerp(midPos2.x, midPos1.x, t);
			stampRect.y = Mathf.Lerp(midPos2.y, midPos1.y, t);
			stamp.SetBounding(stampRect);
		}
		// The last two legs take 0.25 s each (t = elapsed * 4), so the stamp leaves more slowly
		// than it arrived; it is hidden once it is back at startPos.
		for (float elapsed = 0f; elapsed < 0.25f; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			float t = elapsed * 4f;
			stampRect.x = Mathf.Lerp(midPos1.x, midPos0.x, t);
			stampRect.y = Mathf.Lerp(midPos1.y, midPos0.y, t);
			stamp.SetBounding(stampRect);
		}
		for (float elapsed = 0f; elapsed < 0.25f; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			float t = elapsed * 4f;
			stampRect.x = Mathf.Lerp(midPos0.x, startPos.x, t);
			stampRect.y = Mathf.Lerp(midPos0.y, startPos.y, t);
			stamp.SetBounding(stampRect);
		}
		stamp.Visible = false;
	}

	/// <summary>
	/// Returns true while a post is in progress (back is ignored), after closing the result notice,
	/// or after closing the video popup. It returns false when the share offer pane or no popup is
	/// open.
	/// </summary>
	public override bool OnBack()
	{
		if (showShareWindow)
		{
			if (isSharing)
			{
				return true;
			}
			if (showPopupInfo)
			{
				// After a successful post this goes straight to level selection; after a failure
				// it returns to the offer pane.
				CloseSharePopupInfo();
				return true;
			}
			return false;
		}
		bool result = videoPopup;
		if (videoPopup)
		{
			videoPopup = false;
		}
		return result;
	}

	private void PlayRecording()
	{
		// The label joins the player's mode string and the game mode with a dash.
		GA.LogEvent("Replay", "Watch", PersonalManager.Instance.ModeString + "-" + GameManager.Mode.ToString(), 1L);
		Debug.Log("play recording");
		EveryplayManager.PlayRecording();
	}

	private void InitVideoUI()
	{
		GUISkin skin = GameGUI.Skin;
		// The popup box's message label uses offsets relative to the box (margin, 70), while the
		// skip and OK buttons below use absolute screen positions, because DrawGUI draws those
		// buttons on their own.
		Rect videoRect = new Rect(123f, 45f, 553f, 390f);
		videoWindow = new GBox("Replay Video", skin.GetStyle("boxselectmode"));
		videoWindow.SetBounding(videoRect);
		int margin = 50;
		int labelWidth = (int)(videoRect.width - 2 * margin);
		GLabel messageLabel = new GLabel("Awesome!! You have completed " + Singleton<GameManager>.Instance.Title + ".\nLet's watch it again!", null);
		messageLabel.SetBounding(new Rect(margin, 70f, labelWidth, 60f));
		videoWindow.Add(messageLabel);
		defaultThumbnail = Resources.Load<Texture2D>("UI/thumbnail-loading-replay");
		videoImage = new GImage(defaultThumbnail);
		videoImage.SetBounding(new Rect(126f, 150f, 300f, 180f));
		videoWindow.Add(videoImage);
		// An invisible button with the same bounds as the thumbnail, so tapping the picture also
		// plays the replay.
		GButton thumbnailButton = new GButton(string.Empty, GUIStyle.none);
		thumbnailButton.SetBounding(videoImage.GetBounding());
		thumbnailButton.SetOnPressed(delegate
		{
			Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
			PlayRecording();
		});
		videoWindow.Add(thumbnailButton);
		GUIStyle skipStyle = new GUIStyle(skin.GetStyle("buttonred"));
		skipStyle.fontSize = 24;
		videoSkipButton = new GButton("No, thanks", skipStyle);
		// With videoRect at (123, 45, 553, 390), the skip button sits at (173, 400) and the OK
		// button at (466, 400).
		videoSkipButton.SetBounding(new Rect(videoRect.x + margin, videoRect.y + videoRect.height - 35f, 160f, 50f));
		videoSkipButton.SetOnPressed(delegate
		{
			Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
			videoPopup = false;
		});
		GUIStyle okStyle = new GUIStyle(skin.GetStyle("buttongreen"));
		okStyle.fontSize = 24;
		videoOpenButton = new GButton("OK", okStyle);
		videoOpenButton.SetBounding(new Rect(videoRect.x + videoRect.width - 160f - margin, videoRect.y + videoRect.height - 35f, 160f, 50f));
		videoOpenButton.SetOnPressed(delegate
		{
			Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
			PlayRecording();
		});
	}

	private void LoadVideoThumbnail()
	{
		EveryplayManager.LoadThumbnail();
		GUIManager.Instance.StartCoroutine(CLoadVideoThumbnail());
	}

	private IEnumerator CLoadVideoThumbnail()
	{
		// The placeholder is set back first, so a thumbnail from an earlier show is not displayed
		// while the new one loads.
		videoImage.Image = defaultThumbnail;
		// Polls once per frame until the thumbnail is ready; a null thumbnail leaves the
		// placeholder in place.
		while (!EveryplayManager.IsThumbnailReady)
		{
			yield return null;
		}
		Texture thumbnail = EveryplayManager.Thumbnail;
		if (thumbnail != null)
		{
			videoImage.Image = thumbnail;
		}
	}

	private void InitShareWindow()
	{
		GUISkin skin = GameGUI.Skin;
		sharePane = new GContainer();
		// The pane covers the whole screen; the box, the offer text and both buttons are placed
		// inside it.
		sharePane.SetBounding(GameGUI.ScreenRect);
		int left = 133;
		int top = 112;
		GBox shareBox = new GBox("Post to Facebook", skin.GetStyle("boxconfirmation"));
		shareBox.SetBounding(new Rect(left, top, 542f, 193f));
		sharePane.Add(shareBox);
		GUIStyle offerStyle = new GUIStyle(skin.label);
		offerStyle.fontSize = 18;
		offerStyle.alignment = TextAnchor.MiddleCenter;
		GLabel offerLabel = new GLabel("Get extra " + crystalsPercentage + "% of your crystal if you post about Own Kingdom!", offerStyle);
		offerLabel.SetBounding(new Rect(34f, 80f, 475f, 70f));
		shareBox.Add(offerLabel);
		GUIStyle cancelStyle = new GUIStyle(skin.GetStyle("buttonred"));
		cancelStyle.fontSize = 24;
		shareCancelButton = new GButton("No, thanks", cancelStyle);
		shareCancelButton.SetBounding(new Rect(left + 45, top + 159, 180f, 50f));
		// Both share buttons use OnShare, which tells them apart by reference; the cancel button
		// falls through to level selection.
		shareCancelButton.SetOnPressed(OnShare);
		sharePane.Add(shareCancelButton);
		GUIStyle postStyle = new GUIStyle(skin.GetStyle("buttongreen"));
		postStyle.fontSize = 24;
		shareButton = new GButton("Post", postStyle);
		shareButton.SetBounding(new Rect(left + 325, top + 159, 163f, 50f));
		shareButton.SetOnPressed(OnShare);
		sharePane.Add(shareButton);
		GUIStyle loadingStyle = new GUIStyle(skin.label);
		loadingStyle.alignment = TextAnchor.MiddleCenter;
		loadingStyle.normal.textColor = Color.white;
		loadingStyle.fontSize = 30;
		// Not added to sharePane; DrawGUI draws it alone while isSharing is true.
		loadingLabel = new GLabel("Loading...", loadingStyle);
		loadingLabel.SetBounding(new Rect(320f, 210f, 160f, 60f));
	}

	private void OnShare(GButton b)
	{
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
		// confirmButton also routes here, so the notice's OK goes through the same dispatch.
		if (b == shareButton)
		{
			GUIManager.Instance.StartCoroutine(CShareFacebook());
		}
		else if (b == confirmButton)
		{
			CloseSharePopupInfo();
		}
		else
		{
			ToLevelSelection();
		}
	}

	private void CloseSharePopupInfo()
	{
		if (isSharingSuccess)
		{
			ToLevelSelection();
		}
		else
		{
			showPopupInfo = false;
		}
	}

	private IEnumerator CShareFacebook()
	{
		// While isSharing is set, DrawGUI shows only the loading label and OnBack ignores back
		// presses.
		isSharing = true;
		Debug.Log("Logged in? " + FB.IsLoggedIn);
		Debug.Log("Login facebook...");
		// A local flag that the login and API callbacks clear; the loops yield each frame until it
		// changes.
		bool requesting = true;
		FB.Login("publish_actions", delegate
		{
			requesting = false;
		});
		while (requesting)
		{
			yield return null;
			Debug.Log("Logging in...");
		}
		// If login fails, no post is sent and isSharingSuccess stays false, so the failure notice
		// is shown.
		if (FB.IsLoggedIn)
		{
			requesting = true;
			string resource = "me/feed";
			HttpMethod method = HttpMethod.POST;
			FacebookDelegate callback = delegate(FBResult result)
			{
				// A post counts as a success only when the result carries no error text.
				isSharingSuccess = string.IsNullOrEmpty(result.Error);
				requesting = false;
			};
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("message", "Own Kingdom " + Singleton<GameManager>.Instance.Title + " completed!! Join me in #OwnKingdom, a unique & cool Fantasy Tower Defense: games.example/kingdom");
			parameters.Add("link", "games.example/kingdom.php");
			parameters.Add("name", "Own Kingdom");
			parameters.Add("caption", "Own Kingdom");
			parameters.Add("picture", "http://games.example/images/kingdom/icon.png");
			FB.API(resource, method, callback, parameters);
			while (requesting)
			{
				yield return null;
			}
		}
		// The notice box is built on the first post attempt and reused after that.
		if (confirmBox == null)
		{
			InitPopupInfo();
		}
		if (isSharingSuccess)
		{
			// The reward is rounded up: 20% of 250 crystals gives 50, and 15% of 7 gives 1.05,
			// which rounds up to 2.
			int bonusCrystals = Mathf.CeilToInt(crystalsPercentage / 100f * totalCrystals);
			confirmLabel.Text = "Post Success!\nYou got " + bonusCrystals + " bonus crystals.";
			PersonalManager.Instance.AddCrystals(bonusCrystals);
		}
		else
		{
			confirmLabel.Text = "Post Failed!\nNetwork error.";
		}
		// The notice replaces the loading label in the same frame that isSharing is cleared.
		showPopupInfo = true;
		isSharing = false;
	}

	private void InitPopupInfo()
	{
		GUISkin skin = GameGUI.Skin;
		int left = 133;
		int top = 112;
		confirmBox = new GBox("Notice", skin.GetStyle("boxconfirmation"));
		confirmBox.SetBounding(new Rect(left, top, 542f, 193f));
		GUIStyle style = new GUIStyle(skin.label)
		{
			fontSize = 24,
			alignment = TextAnchor.MiddleCenter
		};
		confirmLabel = new GLabel(string.Empty, style);
		confirmLabel.SetBounding(new Rect(34f, 90f, 475f, 60f));
		confirmBox.Add(confirmLabel);
		GUIStyle buttonStyle = new GUIStyle(skin.button);
		buttonStyle.fontSize = 24;
		confirmButton = new GButton("OK", buttonStyle);
		// With left 133 and top 112, the OK button sits at (323, 271), centred under the notice
		// box.
		confirmButton.SetBounding(new Rect(left + 190, top + 159, 163f, 50f));
		confirmButton.SetOnPressed(OnShare);
	}
}
