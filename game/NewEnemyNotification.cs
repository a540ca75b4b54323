/*
 * Shows a modal card for one enemy. Show(id) looks up the enemy's name, description and picture
 * through AlmanacMenu, pauses the game and puts this menu up through GUIManager. The OK button
 * hides the card and resumes the game, so the two calls bracket the pause.
 */
using UnityEngine;
using ObvoTo.GoogleSDK;

public sealed class NewEnemyNotification:PlayMenu {
	
	private GBox window;
	private GLabel enemyNameText;
	private GImageLabel enemySprite;
	private GLabel enemyDescText;
	private GButton okButton;
	
	internal NewEnemyNotification() {
		Init();
	}
	
    private void Init() {
        GUISkin skin = GameGUI.Skin;
        
        window = new GBox("New Enemy", skin.GetStyle("windowpopup"));
		window.SetBounding(new Rect(200, 61, 400, 286));
		
		int left = 28;
        
        enemyNameText = new GLabel(string.Empty, null);
        enemyNameText.SetBounding(new Rect(left, 62, 372, 40));
		window.Add(enemyNameText);
		
		enemySprite = new GImageLabel(null, string.Empty, null);
		enemySprite.SetBounding(new Rect(left, 88, 372, 100));
		window.Add(enemySprite);
		
		GUIStyle labelStyle = new GUIStyle(skin.label);
        labelStyle.fontSize = 19;
        enemyDescText = new GLabel(string.Empty, labelStyle);
        enemyDescText.SetBounding(new Rect(left, 185, 344, 80));
        window.Add(enemyDescText);
        
        GUIStyle buttonStyle = new GUIStyle(skin.button);
        buttonStyle.fontSize = 24;
		okButton = new GButton("OK", buttonStyle);
		// The button is not added to the window and is drawn on its own, so its Rect is in the
		// same space as the window's bounds rather than relative to them. For example, x = 28 +
		// 390 = 418.
		okButton.SetBounding(new Rect(left+390, 320, 130, 40));
		okButton.SetOnPressed(OnAction);
    }
    
    public override void DrawGUI() {
        window.Draw();
        
        okButton.Draw();
    }
    
    private void OnAction(GButton b) {
		Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
		
        GUIManager.Instance.HideMenu();
        Singleton<GameManager>.Instance.Resume();
    }
    
    public void Show(int enemyId) {
		Singleton<SoundManager>.Instance.PlaySFX("Popup");
		
    	string enemyName = AlmanacMenu.GetEnemyName(enemyId);
    	string enemyDesc = AlmanacMenu.GetEnemyDesc(enemyId);
		// The picture is loaded from Resources by the almanac's info name. Resources.Load returns
		// null when no asset matches, which leaves the image empty.
		Texture enemy = Resources.Load<Texture>("UI/Almanac/Enemy/Info/" + AlmanacMenu.GetEnemyInfoName(enemyId));
    	
    	this.Show(enemyName, enemy, enemyDesc);
    }
    
    private void Show(string name, Texture sprite, string desc) {
        Singleton<GameManager>.Instance.Pause(false);
        
        enemyNameText.Text = name;
        enemySprite.Image = sprite;
        enemyDescText.Text = desc;
        
        GUIManager.Instance.ShowMenu(this);
    }
    
    /// <summary>
    /// Back takes no action here; in this class, only OK hides the notice and resumes play.
    /// </summary>
    public override bool OnBack () {
        return false;
    }
}
