/*
 * An achievement popup that persists across scenes. ShowAchievement fills in the icon and text and
 * activates the object, and a coroutine slides the box down from above the screen, holds it,
 * slides it back up and then hides it.
 */
using UnityEngine;
using System.Collections;

public class AchievementBox : GameGUI {
	
	private Rect boxRect;

	private readonly int yEnd = 20;
	private int yStart;
	
	private GImageLabel achievementLabel;
	
	private Texture2D boxTex;
	private GameObject boxObject;
	
	public bool Active {
		get { return boxObject.activeSelf; }
	}
	
	protected override void Awake() {
		base.Awake();
		
		DontDestroyOnLoad(gameObject);
		
		boxObject = gameObject;
		boxObject.SetActive(false);
		
		GUISkin skin = Skin;
		
		boxTex = Resources.Load<Texture2D>("UI/box achievement");
		// The box starts one box height above the top edge, fully out of view.
		yStart = -boxTex.height;
		
		boxRect = new Rect(ScreenRect.center.x - boxTex.width/2, 0,
							  boxTex.width, boxTex.height);
		
		// GUIStyle is a reference type, so this font size applies to the skin's shared label
		// style.
		GUIStyle labelStyle = skin.label;
		labelStyle.fontSize = 21;
		
		achievementLabel = new GImageLabel(null, string.Empty, labelStyle);
		achievementLabel.SetBounding(new Rect(30, 15, 244, 60));
		achievementLabel.SetTextOffset(10, 0);
	}
	
	public void ShowAchievement(string title, Texture icon) {
		
		achievementLabel.Text = "New Achievement!!\n" + title;
		achievementLabel.Image = icon;
		boxObject.SetActive(true);
		StartCoroutine(ShowNotification());
	}
	
	IEnumerator ShowNotification() {
		
		boxRect.y = yStart;
		float elapsedTime = 0.0f;
		
		// elapsedTime * 2 maps the 0.5 s slide onto Lerp's 0 to 1 range; after the slide the box
		// stays at y 20 for two seconds.
		while (elapsedTime < 0.5f) {
			yield return null;
			elapsedTime += Time.deltaTime;
			boxRect.y = Mathf.Lerp(yStart, yEnd, elapsedTime * 2);
		}
		
		yield return new WaitForSeconds(2);
		
		elapsedTime = 0.0f;
		
		while (elapsedTime < 0.5f) {
			yield return null;
			elapsedTime += Time.deltaTime;
			boxRect.y = Mathf.Lerp(yEnd, yStart, elapsedTime * 2);
		}
		
		boxObject.SetActive(false);
	}
	
	protected override void DrawGUI() {
		GUI.depth = 2;
		GUI.DrawTexture(boxRect, boxTex);
		// The label's bounds are relative to the box because it is drawn inside the box's group.
		GUI.BeginGroup(boxRect);
		achievementLabel.Draw();
		GUI.EndGroup();
		
	}
}
