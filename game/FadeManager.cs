/*
 * A persistent full-screen fade. A sprite renderer on the manager's own object is tinted over
 * time, and when the fade ends it either loads a scene or runs a callback. Only one fade runs at a
 * time.
 */
using UnityEngine;
using System.Collections;

public class FadeManager : Singleton<FadeManager> {
	
	public delegate void CallBackFunction();
	
	private GameObject fadeObject;
	private bool isFading;
	private Color overlayColor;
	private Rect screenRect;
	private SpriteRenderer fadeRenderer;
	
	public bool IsFading {
		get { return isFading; }
	}
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
		
		fadeObject = gameObject;
		fadeObject.name = "Fade Manager";
		
		fadeRenderer = fadeObject.AddComponent<SpriteRenderer>();
		fadeRenderer.sortingOrder = 19;
		fadeRenderer.sprite = Resources.Load<Sprite>("UI/bolong");
		
		isFading = false;
		overlayColor = Color.black;
	}
	
	void StartFade(bool fadeIn, Color fadeColor,
				   float duration, string nextScene, CallBackFunction func) {
		// Requests made while a fade is running are dropped, not queued.
		if (!isFading) {
			overlayColor = fadeColor;
			StartCoroutine(Fade(fadeIn, duration, nextScene, func));
		}
	}
	
	public void StartFade(bool fadeIn, Color fadeColor, float duration) {
		StartFade(fadeIn, fadeColor, duration, null, null);
	}
	
	public void StartFade(bool fadeIn, Color fadeColor, float duration, string nextScene) {
		StartFade(fadeIn, fadeColor, duration, nextScene, null);
	}
	
	public void StartFade(bool fadeIn, Color fadeColor, float duration, CallBackFunction func) {
		StartFade(fadeIn, fadeColor, duration, null, func);
	}
	

	IEnumerator Fade(bool fadeIn, float duration,
					 string nextScene, CallBackFunction func) {
		isFading = true;

		// A fadeIn of true runs alpha from 0 to 1, covering the screen; false runs it from 1 to 0.
		float fromAlpha = fadeIn ? 0.0f : 1.0f;
		float toAlpha = 1.0f - fromAlpha;
		
		float elapsedTime = 0.0f;
		float m = 1/duration;
		float t;
		
		while (elapsedTime < duration) {
			elapsedTime += Time.deltaTime;
			// t is elapsed time over duration, and Lerp clamps it, so the last frame lands exactly
			// on toAlpha. Example: with a 0.5 s duration, 0.25 s elapsed gives an alpha of 0.5.
			t = elapsedTime * m;
			overlayColor.a = Mathf.Lerp(fromAlpha, toAlpha, t);
			fadeRenderer.color = overlayColor;
			yield return null;
		}
		
		// The flag is cleared before the scene load or callback, so the callback can start another
		// fade.
		isFading = false;
		
		if (nextScene != null) {
			Application.LoadLevel(nextScene);
		}
		else if (func != null) {
			func();
		}
	}
}
