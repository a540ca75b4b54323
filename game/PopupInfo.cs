/*
 * Shows a one-button notice. The message is fixed at construction, Show plays a sound and puts the
 * notice up through GUIManager, and OK hides it. Showing tells callers which of these two states
 * the notice is in.
 */
using UnityEngine;
using ObvoTo.GoogleSDK;

public class PopupInfo:PlayMenu {
	
	private GBox confirmBox;
	private GLabel confirmText;
	
	private GButton confirmButton;
	
	public PopupInfo(string message) {
		Init();
		confirmText.Text = message;
	}
	
	internal bool Showing {
		get;
		private set;
	}
	
	private void Init() {
        GUISkin skin = GameGUI.Skin;
		
		int left = 133, top = 112;
		
        confirmBox = new GBox("Notice", skin.GetStyle("boxconfirmation"));
        confirmBox.SetBounding(new Rect(left, top, 542, 193));

        GUIStyle labelStyle = new GUIStyle(skin.label);
        labelStyle.fontSize = 24;
		labelStyle.alignment = TextAnchor.MiddleCenter;
        confirmText = new GLabel(string.Empty, labelStyle);
        confirmText.SetBounding(new Rect(34, 90, 475, 60));
        confirmBox.Add(confirmText);
		
        GUIStyle buttonStyle = new GUIStyle(skin.button);
        buttonStyle.fontSize = 24;
        confirmButton = new GButton("OK", buttonStyle);
        // The offsets include the box origin because the button is drawn outside the box. With x =
        // 133 + 190 = 323, the 163-wide button is centred under the 542-wide box, at about 404.
        confirmButton.SetBounding(new Rect(left+190, top+159, 163, 50));
        confirmButton.SetOnPressed((GButton b)=>{
			Singleton<SoundManager>.Instance.PlaySFX("ButtonJelly");
			Hide();
		});
    }
    
    public override void DrawGUI() {
        confirmBox.Draw();
        
        confirmButton.Draw();
    }
    
    /// <summary>
    /// Back is declined here; only OK closes this notice.
    /// </summary>
    public override bool OnBack () {
        return false;
    }
	
	internal void Show() {
		Singleton<SoundManager>.Instance.PlaySFX("Popup");
		
		Showing = true;
		GUIManager.Instance.ShowMenu(this);
	}
	
	private void Hide() {
		Showing = false;
        GUIManager.Instance.HideMenu();
	}
}
