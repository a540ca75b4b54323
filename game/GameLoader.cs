/*
 * Runs the startup scene. It keeps the screen awake, starts Facebook, the OpenIAB event manager
 * and Everyplay, and scales the splash image over the screen. A coroutine plays the intro music,
 * then after a fixed delay logs the main menu screen and loads that scene. A separate
 * sound-settings pane has No and Yes buttons that share one handler; it turns music and effects
 * off or on together and also loads the main menu.
 */
using UnityEngine;
using System.Collections;
using ObvoTo;
using ObvoTo.GoogleSDK;
using Facebook;

public class GameLoader : GameGUI {
	
	public Texture2D splashTex;
	private Rect splashRect;
	private bool splash;
	
	private GContainer soundPane;
	private GButton noButton;	
	private GButton yesButton;
	
	private void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	    Debug.Log("Initializing FB...");
		
  		// Initialize the Facebook SDK
  		FB.Init(OnFBInitComplete,null);
		
		Instantiate (Resources.Load("OpenIABEventManager"));
		
		float x, y, rw, rh, scale;
		x = y = 0;
		
		int currWidth = Screen.width;
		int currHeight = Screen.height;
		
		// Scales the 800x480 splash to cover the screen and centres the overflow. On a 1024x768
		// screen the ratio 1.33 is below 1.67, so scale is 1.6, the image is 1280 by 768 and
		// starts at x -128, cropping equal strips on the left and right. Wider screens fill the
		// width and crop the top and bottom instead.
		if ((float)currWidth/currHeight < (800.0f/480.0f)) {
			scale = currHeight/480.0f;
			rw = scale*800;
			rh = currHeight;
			
			x = - ((rw-currWidth)/2);
		} else {
			scale = currWidth/800.0f;
			rw = currWidth;
			rh = scale*480;
			
			y = -((rh-currHeight)/2);
		}
		
		splashRect = new Rect(x, y, rw, rh);
		splash = true;
		
		if (splash) {
			StartCoroutine(LoadMain());
		}
		
		EveryplayManager.Init();
	}
	
	void OnFBInitComplete()
	{
		Debug.Log("FB Init completed: Is user logged in? " + FB.IsLoggedIn);
	}
	
	protected override void OnGUI() {		
		if (splash) {			
			GUI.skin = GameGUI.gameSkin;
			
			GUI.DrawTexture(splashRect, splashTex);
		} else {
			base.OnGUI();
		}
	}
	
	protected override void DrawGUI() {
		if (splash) {
			GUI.DrawTexture(splashRect, splashTex);
		} else {
			this.soundPane.Draw();
		}
	}	
	
	private void Update() {
		// In Unity, the Android back key also arrives as Escape.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();
		}
	}

	IEnumerator LoadMain () {
		splash = true;
		
		if (GameSettings.Bgm) {
			SoundManager.Instance.PlayBGM("BelraLin", false);
		}
		
		// The splash stays up for 2.5 seconds; then the main menu scene replaces this one.
		yield return new WaitForSeconds(2.5f);
		ObvoTo.GoogleSDK.GA.LogScreen("MainMenu");
		Application.LoadLevel("MainMenu");
	}

	private void InitSoundPane() {
		GUISkin skin = GameGUI.Skin;
		
		soundPane = new GContainer();
		soundPane.SetBounding(GameGUI.ScreenRect);
		
		int Px = 133;
		int Py = 112;
		
		GBox box = new GBox("Sound Settings", skin.GetStyle("boxconfirmation"));
		box.SetBounding(new Rect(Px, Py, 542, 193));
		soundPane.Add(box);
		
		GUIStyle contentStyle = new GUIStyle(skin.label);
		contentStyle.fontSize = 21;
		contentStyle.alignment = TextAnchor.MiddleCenter;
		GLabel content = new GLabel("Do you want to enable Background Music and Sound Effect?", contentStyle);
		content.SetBounding(new Rect(34, 80, 475, 70));
		box.Add(content);
		
		GUIStyle noStyle = new GUIStyle(skin.GetStyle("buttonred"));
		noStyle.fontSize = 24;
		noButton = new GButton("No", noStyle);
		noButton.SetBounding(new Rect(Px + 73, Py + 159, 163, 50));
		noButton.SetOnPressed(OnSound);
		soundPane.Add(noButton);
		
		GUIStyle yesStyle = new GUIStyle(skin.GetStyle("buttongreen"));
		yesStyle.fontSize = 24;
		yesButton = new GButton("Yes", yesStyle);
		yesButton.SetBounding(new Rect(Px + 311, Py + 159, 163, 50));
		yesButton.SetOnPressed(OnSound);
		soundPane.Add(yesButton);
		
	}
	private void OnSound(GButton b) {
		
		SoundManager.Instance.PlaySFX("ButtonJelly");
	
		// Both buttons call this handler, which tells them apart by reference. Any button other
		// than No turns music and effects both on.
		if (b == noButton) {
			GameSettings.Bgm = false;
			GameSettings.Sfx = false;			
		} else {
			GameSettings.Bgm = true;
			GameSettings.Sfx = true;			
		}

		Application.LoadLevel ("MainMenu");
	}
}
