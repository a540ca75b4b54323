/*
 * Base class for in-play menus. LoadLevel stops input and the game, resets Time.timeScale so the
 * gate's deltaTime-driven animation can advance, and hands the scene change to TransitionGate.
 */
using UnityEngine;
using ObvoTo.GoogleSDK;

public abstract class PlayMenu {
	
	public abstract void DrawGUI();
	
	public abstract bool OnBack();
	
	protected static void LoadLevel(string level) {
		Singleton<InputManager>.Instance.enabled = false;
		Singleton<GameManager>.Instance.enabled = false;
		Singleton<GameManager>.Instance.DestroyInstance();
		Time.timeScale = 1;
		GUIManager.Instance.HideMenu();
		TransitionGate.Instance.Show(level);
	}
}
