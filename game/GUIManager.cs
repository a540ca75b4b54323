/*
 * Keeps one persistent GUI object that, while a PlayMenu is set, darkens the 800x480 GUI space
 * with a translucent black texture and draws that menu on top. ShowMenu turns the InputManager
 * singleton off and enables this component so its OnGUI runs. HideMenu turns the component off,
 * clears the menu and turns input back on. It also owns a button particle effect that is created
 * on first use, plus static helpers for loading textures and formatting numbers.
 */
using UnityEngine;

public sealed class GUIManager : GameGUI {
	private static GUIManager instance = null;

	public static GUIManager Instance {get{return instance;}}

	private Transform guiTransform;
	
	private PlayMenu menu;
	/// <summary>
	/// Shared by all instances and built only once; its alpha of 0.8 is what dims the screen when
	/// DrawGUI and DrawBlackLayer stretch it over ScreenRect.
	/// </summary>
	private static Texture2D overlayTex;

	private Transform buttonFXTransform;
	private ParticleSystem buttonFX;

	protected override void Awake() {
		base.Awake();
		instance = this;
		DontDestroyOnLoad(gameObject);
		name = "GUI Manager";
		guiTransform = GetComponent<Transform>();

		if(overlayTex == null) {
			overlayTex = new Texture2D(1,1);
			overlayTex.SetPixel(0,0,new Color(0,0,0,0.8F));
			overlayTex.Apply();
		}
	}

	private void Start() {
		IAPShopMenu shopMenu = IAPShopMenu.Instance; 
		// Starts disabled, so nothing is drawn until ShowMenu enables it.
		enabled = false;
	}

	internal static Texture LoadTexture(string path) {
		return (Texture) Resources.Load( "Textures/" + path);
	}

	protected override void DrawGUI () {
		if(menu == null) return;
		GUI.depth = 3;
		GUI.DrawTexture(ScreenRect, overlayTex);
		menu.DrawGUI();
	}

	internal void ShowMenu(PlayMenu m) {
		Singleton<InputManager>.Instance.enabled = false;
		menu = m;
		enabled = true;
	}

	internal void HideMenu() {
		enabled = false;
		menu = null;
		Singleton<InputManager>.Instance.enabled = true;
	}

	internal void PlayButtonFX(Vector3 worldPos) {
		if(buttonFX == null) {
			GameObject inst = (GameObject) Instantiate(Resources.Load("Prefabs/Particles/ButtonFX"));
			buttonFXTransform = inst.GetComponent<Transform>();
			buttonFXTransform.parent = guiTransform;
			buttonFX = inst.GetComponent<ParticleSystem>();
		}
		buttonFXTransform.position = worldPos;
		buttonFX.Play();
	}

	internal static void DrawBlackLayer() {
		GUI.DrawTexture(ScreenRect, overlayTex);
	}

	public static string FormatNumber(int n) {
		// "N0" adds group separators and drops decimals, e.g. 12345 gives "12,345" under an
		// English culture.
		return n.ToString("N0");
	}

	internal bool OnBackPressed () {
		return menu.OnBack();
	}

}
