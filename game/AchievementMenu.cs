/*
 * Shows a scrollable two-column grid of achievements, with locked entries masked, under a fixed
 * top banner, plus a button that opens the platform achievement service and a notice popup shown
 * when that call fails. Start loads the data, builds the widgets and registers the touch handlers,
 * and DrawGUI then renders every frame from scrollPos. While a finger drags, the touch handlers
 * move scrollPos directly; a quick release hands over to a coroutine that keeps scrolling and
 * slows down. A negative startTouchTime marks that no drag is active, and drawPlease gates the
 * popup until OK or back clears it.
 */
using UnityEngine;
using System.Collections;

public class AchievementMenu : GameGUIBack {

    #region Constants

    /// <summary>
    /// Used twice: as the gain applied to each drag step and as the longest touch, in seconds, that
    /// still flings.
    /// </summary>
    private const float SWIPE_TIME          = 0.5f;

    #endregion

    #region Private Fields

    private Texture2D topLayerTex;
    private Rect topLayerRect;

    private string lockedTitle = "?????";
    private AchievementInfo[] achievements;
    private Texture lockedIcon;
    
    /// <summary>
    /// scrollRect scaled into screen space and used only to hit-test touches, while BeginScrollView
    /// uses the unscaled scrollRect; a uiScale of (2,2) gives (156,260,1340,700).
    /// </summary>
    private Rect scrollArea;
    private Rect scrollRect = new Rect(78, 130, 670, 350);
    /// <summary>
    /// The scroll range comes from this fixed height, not from how many achievements there are.
    /// </summary>
    private Rect contentRect = new Rect(0, 0, 650, 3060);

    /// <summary>
    /// Shared by every cell: DrawAchievement overwrites its x and y, and DrawGUI reads its height
    /// when culling.
    /// </summary>
    private Rect achievementRect = new Rect(0, 0, 300, 89);
    private Rect iconRect       = new Rect(25, 15, 60, 60);
    private Rect titleRect      = new Rect(95, 11, 195, 30);
    private Rect reqRect        = new Rect(95, 35, 190, 40);
    private GUIStyle reqStyle;
    private float yStart        = 50f;
    private float xStart;

    private Vector2 scrollPos = Vector2.zero;

    private GButton googlePlayService;
    private GLabel pleaseEnable;

    private bool drawPlease;
    private GBox confirmBox;
    private GButton confirmButton;

    private float  startTouchTime;
    private float  yTouchStart;
    private float  yTouchLast;
    private float  yScroll;

    #endregion

    #region Unity Callbacks

    void Start() {
        this.lockedIcon = AchievementManager.LoadTexture("BlankAchieve");
        GUISkin skin = GameGUI.Skin;
        reqStyle = new GUIStyle(skin.label);
        reqStyle.fontSize = 17;
        achievements = AchievementManager.Instance.GetAchievements();
        InitUI();

        InputManager.Instance.AddTouchBeganHandler(OnTouchBegan);
        InputManager.Instance.AddTouchMovedHandler(OnTouchMoved);
        InputManager.Instance.AddTouchEndedHandler(OnTouchEnded);

    }

    private void InitUI() {
        Vector2 uiScale = GameGUI.uiScale;

        scrollArea = scrollRect;
        scrollArea.x *= uiScale.x; scrollArea.y *= uiScale.y;
        scrollArea.width *= uiScale.x; scrollArea.height *= uiScale.y;

        topLayerRect = new Rect(0, 0, 800, 193);
        topLayerTex = LoadTexture("Achievement/tutupAchievement");
        googlePlayService = CreateButton(20, 20, "Achievement/btnPlayService");
        googlePlayService.SetOnPressed(callPlayService);

        /// confirmation box
        GUISkin skin = GameGUI.Skin;
        // The OK button sits at xBox + 190, which centres it because (542 - 163) / 2 is about 190.
        float xBox = 133;
        float yBox = 112;
        this.confirmBox = new GBox("Notice", skin.GetStyle("boxconfirmation"));
        confirmBox.SetBounding(new Rect(xBox, yBox, 542, 193));
        GUIStyle btnStyle = new GUIStyle(skin.button);
        btnStyle.fontSize = 24;
        this.confirmButton = new GButton("OK", btnStyle);
        confirmButton.SetBounding(new Rect(xBox + 190, yBox + 159, 163, 50));
        confirmButton.SetOnPressed(OnClose);
        
        GUIStyle pleaseStyle = new GUIStyle(skin.label);
        pleaseStyle.alignment = TextAnchor.MiddleCenter;
        pleaseStyle.fontSize = 25;
        pleaseEnable = new GLabel("Please enable Google Play Game Service to get achievement.", pleaseStyle);
        pleaseEnable.SetBounding(new Rect(200, 180, 400, 120));

        drawPlease = false;
    }

    private void OnClose(GButton b)
    {
        drawPlease = false;
    }

    /// <summary>
    /// Loads a texture pair, where the path plus "Selected" is shown while pressed, and makes a
    /// 60x60 button.
    /// </summary>
    private GButton CreateButton(int x, int y, string spritePath) {
        Texture2D buttonTex = LoadTexture(spritePath);
        Texture2D buttonTexSel = LoadTexture(spritePath + "Selected");
        return CreateButton(x, y, buttonTex, buttonTexSel);
    }

    private GButton CreateButton(int x, int y, Texture2D buttonTex, Texture2D buttonTexSel) {
        var style = new GUIStyle();
        style.normal.background = buttonTex;
        style.hover.background = buttonTex;
        style.active.background = buttonTexSel;
        style.focused.background = buttonTex;

        var button = new GButton(string.Empty, style);
        button.SetBounding(new Rect(x, y, 60, 60));

        return button;
    }

    protected override void DrawGUI() {

        GUI.depth = 5;

        scrollPos = GUI.BeginScrollView(scrollRect, scrollPos, contentRect);
        float y = yStart;
        // Each pass draws one row of up to two cells, so i moves by two and y by 115 per row.
        for(int i = 0; i < achievements.Length; ) {
            // culling
            float yEnd = y + this.achievementRect.height - scrollPos.y;
            float yAdjusted = y - scrollPos.y;
            // A row is culled when its top is below the 350-high view or its bottom is above it;
            // at scrollPos.y 400, the row at y 50 ends at 50 + 89 - 400 = -261 and is skipped.
            if (yAdjusted > 350 || yEnd < 0) { // out of view
                i += 2;
            } else {
                float x = xStart;
                DrawAchievement(x, y, achievements[i++]);
                // With an odd count, the last row holds one cell.
                if (i < achievements.Length) { // one more
                    x += 350;
                    DrawAchievement(x, y, achievements[i++]);
                }
            }
               
            y += 115;
        }
        GUI.EndScrollView();

        GUI.DrawTexture(topLayerRect, topLayerTex);

        googlePlayService.Draw();

        base.DrawGUI();

        // Drawn after everything else so the dimmed popup covers the menu.
        if(drawPlease)
        {
            GUIManager.DrawBlackLayer();
            confirmBox.Draw();
            pleaseEnable.Draw();
            confirmButton.Draw();
        }

    }

    private void callPlayService(GButton b)
    {
        if (! AchievementManager.Instance.openAchievement())
        {
            drawPlease = true;
        }
    }

    private void DrawAchievement(float x, float y, AchievementInfo ach) {
        achievementRect.x = x;
        achievementRect.y = y;
        GUI.Box(achievementRect, string.Empty);
        
        // Inside the group, iconRect, titleRect and reqRect are relative to the cell.
        GUI.BeginGroup(achievementRect);

        Texture icon; string title;
        // A null icon marks a locked achievement: icon and title are masked, but its requirement
        // text is still shown.
        if(ach.icon == null) {
            icon = this.lockedIcon;
            title = this.lockedTitle;
        } else {
            icon = ach.icon;
            title = ach.title;
        }
        GUI.DrawTexture(iconRect, icon);
        GUI.Label(titleRect, title);
        GUI.Label(reqRect, ach.requirement, reqStyle);

        GUI.EndGroup();
    }

    private static Texture2D LoadTexture(string texPath) {
        return Resources.Load<Texture2D>("UI/" + texPath);
    }

    #endregion
    
    private void OnTouchBegan(TouchEvent ev) {
        // Halts any running fling so a new touch catches the list.
        StopAllCoroutines();
        this.startTouchTime = Time.time;
        this.yTouchStart = ev.ScreenPos.y;
        this.yTouchLast = this.yTouchStart;
        this.yScroll = 0f;
    }

    private void OnTouchMoved(TouchEvent ev) {
        Vector2 pos = ev.ScreenPos;
        if (scrollArea.Contains(pos)) {
            if (this.startTouchTime < 0)
                this.OnTouchBegan(ev);
            else {
                // Only the last step is kept as the fling speed; a 20-pixel move shifts
                // scrollPos.y by 10.
                this.yScroll = SWIPE_TIME * (pos.y - this.yTouchLast);
                scrollPos.y += yScroll;
                this.yTouchLast = pos.y;
            }
        } else {
            // Leaving the area while dragging counts as a release.
            if (this.startTouchTime > 0)
                this.OnTouchEnded(ev);
        }
    }

    private void OnTouchEnded(TouchEvent ev) {
        if (this.startTouchTime < 0) return;

        float endTime = Time.time;
        float time = endTime - this.startTouchTime;
        // Only a touch shorter than SWIPE_TIME flings, boosted in its own direction; a 0.2 s swipe
        // with last step 10 starts at 10 + 0.3 = 10.3, and a tap that did not move does not fling.
        if (time < SWIPE_TIME) {
            StartCoroutine(this.StartScrolling(
                this.yScroll + System.Math.Sign(this.yScroll) * (SWIPE_TIME - time)));
        }
        // With the drag cleared, a later move inside the area starts a new one through
        // OnTouchBegan.
        this.startTouchTime = -1;
    }

    IEnumerator StartScrolling(float startSpeed) {
        this.yScroll = startSpeed;
        // The step drops by a fixed 2% of the start speed, so a fling lasts about 50 frames; from
        // 10.3 it loses 0.206 per frame, and a start speed of 0 runs no loop.
        float decrement = 0.02f * this.yScroll;

        if (this.yScroll > 0f) {
            while (this.yScroll > 0f) {
                this.scrollPos.y += this.yScroll;
                yield return null;
                this.yScroll -= decrement;
            }
        } else if (this.yScroll < 0f) {
            while (this.yScroll < 0f) {
                this.scrollPos.y += this.yScroll;
                yield return null;
                this.yScroll -= decrement;
            }
        }
    }

    private void ToLevelSelection() {
        // Disabling stops Update, so Escape cannot trigger OnBack again during the transition.
        enabled = false;
        TransitionGate.Instance.Show("LevelSelection");
    }

    protected override void OnBack() {
        // Back first closes the popup and only leaves the menu when no popup is open.
        if(drawPlease)
        {
            drawPlease = false;
            return;
        }
        ToLevelSelection();
    }

    private void Update()
    {
        // check for keyboard for android back button
        if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            OnBack();
        }
    }
}
