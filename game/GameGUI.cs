/*
 * Base for GUI behaviours laid out in a fixed 800x480 space. Before calling the subclass's
 * DrawGUI, OnGUI applies the shared skin and a shared scale matrix.
 */
using UnityEngine;

public abstract class GameGUI : MonoBehaviour {

	protected const int ORIGINAL_WIDTH = 800;
	protected const int ORIGINAL_HEIGHT = 480;

	private static bool initStatic = true;
	protected static Vector3 uiScale;
	private static Matrix4x4 guiMatrix;

	protected static GUISkin gameSkin;
	
	public static Vector2 UIScale { get {return uiScale;} }
	public static GUISkin Skin { get { return gameSkin; } }

	internal static Rect ScreenRect { get; private set; }
	
	protected virtual void Awake () {
		Camera.main.aspect = 5.0f / 3.0f;
		if(initStatic) {
			initStatic = false;
			ScreenRect = new Rect(0, 0, ORIGINAL_WIDTH, ORIGINAL_HEIGHT);

			// Computed only by the first instance's Awake. For example, a 1600x960 screen gives a
			// scale of (2, 2, 1), so a rect at (720, 20) is drawn at pixel (1440, 40).
			uiScale = new Vector3 (Screen.width / (float) ORIGINAL_WIDTH, Screen.height / (float) ORIGINAL_HEIGHT, 1);
			guiMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, uiScale);

			gameSkin = Resources.Load<GUISkin> ("SkinOK");
		}
	}

	protected abstract void DrawGUI();
	
	protected virtual void OnGUI () {
		GUI.skin = gameSkin;
		GUI.matrix = guiMatrix;
		DrawGUI();
	}
	
}
