/*
 * Plays a two-panel gate over scene changes. Show starts a coroutine that slides the panels shut,
 * loads the level, may show an ad, and then slides the panels open. The object survives scene
 * loads and stays enabled from Show until the transition ends. A new Show cancels any transition
 * already in progress.
 */
using UnityEngine;
using System.Collections;
using ObvoTo.GoogleSDK;

/**
 * Menampilkan animasi transisi sebelum scene berganti.
 */
public class TransitionGate:GameGUI {
	private static TransitionGate instance;
	
	public static TransitionGate Instance {
		get { return instance; }
	}
	
	/// <summary>
	/// The screen is treated as 800 wide. When closed, the left panel spans 0 to 400 (CLOSED_LEFT
	/// stays 0) and the right panel spans 400 to 800. When open, they sit at -400 to 0 and 800 to
	/// 1200, just off screen.
	/// </summary>
	private float GATE_WIDTH = 400, GATE_HEIGHT = 480;
	private float CLOSED_LEFT;
	private float CLOSED_RIGHT = 800;
	private float OPEN_LEFT = -400;
	private float OPEN_RIGHT = 1200;
	
	private Rect leftRect, rightRect;
	private SoundManager soundManager;
	private Texture gateTex;
	
	public TransitionGate() {
	}
	
	protected override void Awake () {
		base.Awake();
		instance = this;
		// The object is kept across loads because the transition coroutine keeps running after
		// Application.LoadLevel.
		DontDestroyOnLoad(this.gameObject);
		name = "Gate";
		
		gateTex = Resources.Load<Texture2D>("UI/pintu-transisi");
	}
	
	// Use this for initialization
	void Start () {
		leftRect = new Rect(0, 0, GATE_WIDTH, GATE_HEIGHT);
		// The negative width draws the right panel mirrored, extending left from its x.
		rightRect = new Rect(0, 0, -GATE_WIDTH, GATE_HEIGHT);
		soundManager = Singleton<SoundManager>.Instance;
		
		enabled = false;
	}
	
	internal void Show(string level) {
		StopAllCoroutines();
		StartCoroutine(StartTransition(level));
		enabled = true;
	}
	
	private IEnumerator StartTransition(string level) {
		PersonalManager personalManager = PersonalManager.Instance;
		// This is decided before the load, so it tests the index of the scene being left.
		bool showAd = !personalManager.FullVersion && !personalManager.ProudMode && Application.loadedLevel >= 13;
		
		soundManager.StopSFX();
		soundManager.PlaySFX("GateClosing");
		
		// menutup
		yield return StartCoroutine(StartClose());
		
		Application.LoadLevel(level);
		while (Application.isLoadingLevel) {
			yield return null;
		}
		
		GA.LogScreen(Application.loadedLevelName);
		
		// menampilkan iklan sebelum gerbang terbuka
		if (showAd) {
			yield return StartCoroutine(CStartLevelAd());
		}
		
		soundManager.StopSFX();
		Singleton<SoundManager>.Instance.PlaySFX("GateSFX");
		
		// membuka
		yield return StartCoroutine(StartOpen());
		
		enabled = false;
	}
	
	private IEnumerator CStartLevelAd() {
		AdManager.ShowAd();
		
		bool adLoaded = AdManager.IsLoaded();
		if (AdManager.LoadingAd) {
			float t = 0;
			// An ad that is still loading gets at most about two seconds. If it finishes loading
			// in that time, it is shown again.
			while (t < 2 && AdManager.LoadingAd) {
				yield return null;
				t += Time.deltaTime;
			}
			adLoaded = AdManager.IsLoaded();
			if (adLoaded) {
				AdManager.ShowAd();
			}
		}
		if (adLoaded) {
			yield return null;
		}
		
		// ada iklan muncul -> tunggu iklan ditutup
		if (AdManager.AdShown) {
			while (AdManager.AdShown) {
				yield return null;
			}
			yield return new WaitForSeconds(1f);
		}
	}
	
	private IEnumerator StartClose() {
		leftRect.x = OPEN_LEFT;
		rightRect.x = OPEN_RIGHT;
		float elapsedTime = 0;
		// Lerp starts from the current x rather than the start point, so the panels ease out. A
		// first frame of 0.1 s gives r = 0.2, which moves the left panel from -400 to -320. On the
		// last frame r is at least 1, so Lerp clamps and the panel lands exactly on its target.
		while (elapsedTime < 0.5f) {
			yield return null;
			elapsedTime += Time.deltaTime;
			
			float r = elapsedTime * 2;
			leftRect.x = Mathf.Lerp(leftRect.x, CLOSED_LEFT, r);
			rightRect.x = Mathf.Lerp(rightRect.x, CLOSED_RIGHT, r);
		}
	}
	
	private IEnumerator StartOpen() {
		leftRect.x = CLOSED_LEFT;
		rightRect.x = CLOSED_RIGHT;
		float elapsedTime = 0;
		while (elapsedTime < 0.5f) {
			yield return null;
			elapsedTime += Time.deltaTime;
			
			float r = elapsedTime * 2;
			leftRect.x = Mathf.Lerp(leftRect.x, OPEN_LEFT, r);
			rightRect.x = Mathf.Lerp(rightRect.x, OPEN_RIGHT, r);
		}
	}
	
	// GUI
	
	protected override void DrawGUI () {
		GUI.depth = 0;
		GUI.DrawTexture(leftRect, gateTex);
		GUI.DrawTexture(rightRect, gateTex);
	}
	
	private void SetActive(bool active) {
		gameObject.SetActive(active);
	}
}
