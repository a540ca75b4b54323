/*
 * Drives the level map scene: it builds an immediate-mode GUI of level buttons, pathway images,
 * side menus and modal windows from the saved progress array, then draws them every GUI pass
 * through DrawGUI and routes button presses to handlers. Unlock progress is held in static indices
 * that survive scene reloads. On a later visit, InitLevelPanel compares them with fresh progress
 * and starts ShowNewLevel coroutines that reveal pathways and animate the newly reached button.
 * Start picks at most one of the victory, shop, hero, proud-mode or rating popups, and these
 * popups wait until unlock animations and any story dialog have finished. Escape in Update closes
 * the topmost overlay, and every scene change disables the component before TransitionGate takes
 * over.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using ObvoTo.GoogleSDK;

/// <summary>
/// Level map screen built on GameGUI. Level indices 0 to 9 form the story branch, 10 and 11 the
/// second branch, and 12 onward the third. Every per-level array in this class is indexed the same
/// way.
/// </summary>
public class LevelSelection : GameGUI
{
	/// <summary>
	/// First level index of each branch: story covers 0..9, the branch starting at START_MINO
	/// covers 10..11, and the one starting at START_HARPIE runs from 12 to the end of the progress
	/// array. Pathway row i leads into level i + 1, so each branch's pathway rows end one below
	/// these values.
	/// </summary>
	private readonly int START_STORY = 0;
    private readonly int START_MINO = 10;
    private readonly int START_HARPIE = 12;

    /// <summary>
    /// Texts for the first state of the rating popup. SetRateText swaps between this set and the
    /// feedback set below on the same window and buttons.
    /// </summary>
    private const string rateTitleStr = "Love Own Kingdom?";
    private const string rateContentStr = "We'd love you to rate Own Kingdom 5 stars. Showing some love to Own Kingdom will help us to continue our work and provide you with more features and updates.";
    private const string rateButtonStr = "Rate 5 stars";

    private const string feedbackTitleStr = "Can we make it better?";
    private const string feedbackContentStr = "Sorry to hear you didn't want to rate Own Kingdom. Tell us about your experience or suggest how we can make Own Kingdom better.";
    private const string feedbackButtonStr = "Give Feedback";

    /// <summary>
    /// True while the full-version offer from IAPShopMenu is open. It makes DrawGUI draw the map
    /// disabled, and it is cleared by Escape, by OnBackIAP, or when Update sees the shop no longer
    /// showing.
    /// </summary>
    private bool fullOffer = false;

    /// <summary>
    /// Index of the current level in each branch, meaning the first entry not yet completed. The
    /// fields are static so they survive reloading this scene. -1 means not computed yet and is
    /// restored by ResetLevel; the second and third branch may also hold -2 when that branch is
    /// locked. Levels below the index are drawn as completed and the level at the index as
    /// playable.
    /// </summary>
    private static int lastUnlockedIdxStory = -1;
    private static int lastUnlockedIdxMino = -1;
    private static int lastUnlockedIdxHarpie = -1;
    /// <summary>
    /// Two animation slots for ShowNewLevel, so two unlock reveals can run at the same time. Each
    /// slot has a busy flag, a tint for its overlay button and a lazily created particle effect.
    /// Any busy slot blocks level, menu and settings presses and delays the popup coroutines.
    /// </summary>
    private bool[] newLevel = new bool[]{false, false};
    private Color[] newLevelButtonColor = new Color[]{Color.white, Color.white};
    private Transform[] newLevelFXTransform = new Transform[2];
    private ParticleSystem[] newLevelFX = new ParticleSystem[2];

    /// <summary>
    /// Static and true when no story dialog is pending or running. LevelDialog clears it for a
    /// non-negative dialog id, and StartDialog sets it back when the dialog ends. The popup
    /// coroutines and the Escape handling in Update wait on it.
    /// </summary>
    private static bool isNoDialog = true;

    #region GUI Components

    // Info panel
    private GBox infoPanel;
    private GImageLabel starsLabel;
    private GImageLabel crystalsLabel;

    // Settings buttons
    private GContainer settingsPanel;
	private GToggle bgmToggle;
    private GToggle sfxToggle;

    // Menu buttons
    private GContainer menuPanel;
    private GButton homeButton;
    private GButton heroButton;
    private GButton achievementButton;
    private GButton almanacButton;
    private GButton upgradeButton;
    private GButton shopButton;
    private GLabel heroButtonLabel;
    private GLabel shopButtonLabel;
    /// <summary>
    /// True while IAPShopMenu shows hero selection opened from the hero button. DrawGUI and Update
    /// treat it the same way as fullOffer.
    /// </summary>
    private bool heroSelection = false;
    /// <summary>
    /// Indexed by the selected hero id, both when the menu is built and in OnHeroSelection; the
    /// three entries follow the knight, archer and mage style names.
    /// </summary>
    private GUIStyle[] heroButtonStyles;

    // Level buttons
    private GContainer levelPanel;
    /// <summary>
    /// One slot per level. Entries for locked levels stay null because AddLevelButton creates no
    /// button for them, which is why EnableAllButtons checks each entry.
    /// </summary>
    private GButton[] levelButtons;
    private PersonalManager personalManager;
	private GUIStyle buttonLevelStyle;
    private GUIStyle buttonLevelCompletedStyle;

    // Add pathways between levels
    private GImage[][] pathwayImages;
    // New level is unlocked
    private GButton[] newLevelButtons;

    // Select mode
    private bool modeSelection = false;
    /// <summary>
    /// One mode window is reused for every level. OnLevel refills its title, preview, stamps and
    /// challenge buttons before it sets modeSelection, and kingPane is a confirmation layer drawn
    /// over it.
    /// </summary>
    private GBox modeSelectionBox;
    private GImage levelImage;
    private GLabel levelStoryLabel;
    private GImage storyStampImage;
    private GImage storyImage;
    private GButton storyButton;
    private GImage kingStampImage;
    private GImage kingImage;
    private GButton kingChallengeButton;
    private GImage takoStampImage;
    private GImage takoImage;
    private GButton takoChallengeButton;
    private GButton closeModeButton;
    private GButton closeVictoryButton;
    /// <summary>
    /// Preview textures cached per level index and loaded the first time OnLevel opens that level.
    /// </summary>
    private Texture[] levelPreviewTex;
    /// <summary>
    /// Indexed by the star count 0..3 that PersonalManager.GetLevel returns for a completed level.
    /// </summary>
    private Texture[] storyStampTex;
    /// <summary>
    /// Slot 0 holds the available art and slot 1 the unavailable art; OnLevel picks the slot from
    /// whether challenges are offered. kingTex below works the same way.
    /// </summary>
    private Texture[] takoTex;
    private Texture[] kingTex;
    /// <summary>
    /// Both are set by OnLevel. The index feeds GetKingText, and the string is the scene name
    /// TransitionGate loads, for example "Lv. 4" for index 3.
    /// </summary>
    private int selectedLevelIdx;
    private string selectedLevel;
	
	private IAPShopMenu iapShop;

    // King's challenge pop up
    private GContainer kingPane;
    private GLabel kingText;
    private GButton kingGoButton;
    private GButton kingCancelButton;
	
    // king win
    private Texture kingWinTex;
    // tako win
    private Texture takoWinTex;
    // level star
    private Texture[] levelWinTex;

    /// <summary>
    /// Title at [0] and story text at [1] for each level index. OnLevel indexes this array with the
    /// pressed button's index, so it needs one entry for each of the 15 level buttons.
    /// </summary>
    private readonly string[][] levelTexts = new string[][]{
        new string[]{"Forest 1", "This forest will become our first point to claim back our Kingdom! We'll built a tower just right outside the forest and set it as our base camp. Let's clear this area from the demons!"},
        new string[]{"Forest 2", "We have secure the back forest. Now we also need to secure this area before we can proceed to the end of the forest. Let's build our second base here!"},
        new string[]{"Forest Crossroads", "This is the crossroad between the way to the Kingdom and the ancient forest. It has been more than 10 years since we sent people to that forest. We will need one base here."},
        new string[]{"Edge of the Forest", "The forest ends here. We can see the castle clearly from here… Oh no, look at our castle! We need to get there faster!"},
        new string[]{"Icy Plain", "Here comes the icy plain. The tree has lost their leaves and the temperature has dropped. Even the goblin wear an armor here. Yeah, they wear armor to keep them warm..."},
        new string[]{"Mountain Trail Entrance", "We are now in the entrance of the mountain trail. The local said that there has been a lot of wolf attack in the mountains recently. Let's build a base here to keep the local safe!"},
        new string[]{"Glacier Edge", "Almost there! This is the last part of the glacier of Own Kingdom, let's hurry up and go to the castle as fast as we can!"},
        new string[]{"Own Cliff", "This famous cliff has prevent other kingdom's army from attacking our castle and keep it safe for hundred years. But… Who knows we will be attacked by demons from the sky?"},
        new string[]{"Castle Plain", "We are really close to the castle now! Let's build a base here to strengthen our base before we reclaim our Kingdom back!"},
        new string[]{"Own Kingdom", "WE ARE HERE! OUR CASTLE, OUR KINGDOM!\nLet's claim it back from the demons!"},
        new string[]{"Ancient Forest 1", "Our people has been hearing a lot of noise from inside the ancient forest.  There's also reports about pixie attacks in Forest Crossroads. I think it's time for us to send people again to this forest."},
        new string[]{"Ancient Forest 2", "We are right in the middle of Ancient Forest now – the source of the noise that cause Pixie Rampaging in the town. Let's find out what's around here."},
        new string[]{"Icy Trail 1", "The wolf have not stopped attacking the locals. Let's check if something happened at the snowy mountains."},
        new string[]{"Icy Trail 2", "We are in the middle of the trail to the mountain top now.\nWow, look at those scenery! Let's stop and build some villas – I mean base around here."},
        new string[]{"The Snowy Cave", "Hey, we don't know that there's a cave around here. Is it new? May it be the cause of the wolf attacks in the Mountain Trail entrance?"},
    };

    // Victory
    public static bool ShowVictoryClassic { private get; set; }
    /// <summary>
    /// Static request flags for the one-time popups. Start chooses one of them in the order
    /// victory, shop, hero, proud, rate. Each flag is cleared by its own coroutine (the rate flag
    /// also by ToMainMenu), so a request passed over on this visit is still pending on the next
    /// one.
    /// </summary>
    private static bool ShowShopInfo { get; set; }
    public static bool ShowHeroInfo { private get; set; }
    public static bool ShowProudInfo { private get; set; }
    /// <summary>
    /// Visibility flags for the modal windows, read by DrawGUI and Update. DrawGUI draws only one
    /// modal at a time, in the order these flags are tested there.
    /// </summary>
    private bool showVictoryWindow = false;
    private GBox victoryWindow;
    private bool showHeroInfoWindow = false;
    private GContainer heroInfoPane;
    private bool showShopInfoWindow = false;
    private GContainer shopInfoPane;

    // rate popup
    private bool ratePopup = false;
    /// <summary>
    /// Selects which text set the rate window shows. Its value decides what the red button, the
    /// green button and Escape do.
    /// </summary>
    private bool feedbackPopup = false;
    private GContainer ratePane;
    private GBox rateWindow;
    private GLabel rateContentLabel;
    private GButton rateButton;
    private GButton rateCancelButton;
    /// <summary>
    /// Static so that a rating request survives until ShowRateMyApp shows it or ToMainMenu drops
    /// it.
    /// </summary>
    private static bool showRateMyApp = false;
 
	//proud info
	private bool showProudInfoWindow = false;
    /// <summary>
    /// Created only when Start handles ShowProudInfo. ShowNewLevel checks it for null to know
    /// whether a proud popup is pending on this visit.
    /// </summary>
    private GBox proudInfoWindow;

    #endregion

    #region Unity Implementation
    /// <summary>
    /// Builds the scene from saved progress, and the order of steps matters. The static unlock
    /// indices are filled only when unset. The old story index is captured next. InitGUI may then
    /// raise the statics while it starts unlock animations, so the captured value shows whether
    /// this visit followed an unlock. Example: oldIndex 0 and a new story index of 1 means the
    /// first level was just cleared, so the shop info is requested.
    /// </summary>
    void Start()
    {
		personalManager = PersonalManager.Instance;
        iapShop = IAPShopMenu.Instance;

		int[] levels = personalManager.GetLevel();

        // The indices are unset only on the first visit after ResetLevel. Because they are
        // computed here from the same progress, InitLevelPanel finds no increase and no unlock
        // animation plays on that visit.
        if (lastUnlockedIdxStory < 0) {
            lastUnlockedIdxStory = GetLastUnlockedMapStory(levels);
            lastUnlockedIdxMino = GetLastUnlockedMapMino(levels);
            lastUnlockedIdxHarpie = GetLastUnlockedMapHarpie(levels);
        }
        int oldIndex = lastUnlockedIdxStory;

		InitGUI(levels);

        if (!showRateMyApp) {
            // Requests the rating popup when the story index moves past 4, that is, right after
            // the level at index 4 stops being the current one. A request that is already pending
            // is kept.
            showRateMyApp = oldIndex == 4 && oldIndex < lastUnlockedIdxStory;
        }
        if (!ShowShopInfo) {
            ShowShopInfo = oldIndex == 0 && oldIndex < lastUnlockedIdxStory;
        }

		SoundManager sm = SoundManager.Instance;
		string levelName = Application.loadedLevelName;
        sm.PlayBGM(levelName, true);

		// Index 9 is the last story level. A non-negative value there marks it as completed, and
		// the CastleDark object is then turned off.
		if (levels[9] >= 0)
		{
			GameObject.Find("CastleDark").SetActive(false);
		}

		// Plays a dialog that was queued through LevelDialog before this scene loaded.
		if (!isNoDialog) {
		    StartCoroutine(StartDialog());
		}

        // At most one of these popups starts per visit. When ShowVictoryClassic is set in proud
        // mode, none of them starts and that flag stays set.
        if (ShowVictoryClassic) {
            if (!personalManager.ProudMode) {
                InitVictoryWindow();
                StartCoroutine(ShowVictoryClassicDialog());
            }
        }
        else if (ShowShopInfo) {
            InitShopInfoWindow();
            StartCoroutine(ShowShopInfoWindow());
        }
        else if (ShowHeroInfo) {
            InitHeroInfoWindow();
            StartCoroutine(ShowHeroInfoWindow());
        }
		else if (ShowProudInfo) {
			InitProudInfoWindow();
			StartCoroutine (ShowProudInfoDialog());
		}
        else if (showRateMyApp) {
            InitRateMyApp();
            StartCoroutine(ShowRateMyApp());
        }
		// An interstitial is requested only outside proud mode.
		if (!personalManager.ProudMode)
		{
			AdManager.RequestInterstitial();
		}
    }

    /// <summary>
    /// Waits two frames, then waits for every unlock animation and any dialog, blocks input for
    /// half a second and opens the shop info. The shop button and its label are then moved from
    /// menu-panel coordinates to screen coordinates, so that DrawGUI can draw them alone above the
    /// black layer. With the panel at x 721, the button at (8, 293) becomes (729, 293).
    /// CloseShopInfoWindow puts them back.
    /// </summary>
    IEnumerator ShowShopInfoWindow() {
        yield return null;
        yield return null;
        while (newLevel[0] || newLevel[1]) {
            yield return null;
        }
        while (!isNoDialog) {
            yield return new WaitForSeconds(0.1f);
        }
        yield return null;
        EnableAllButtons(false);
        yield return new WaitForSeconds(0.5f);
        showShopInfoWindow = true;

        Rect menuRect = menuPanel.GetBounding();
        Rect buttonRect = shopButton.GetBounding();
        buttonRect.x += menuRect.x;
        buttonRect.y += menuRect.y;
        shopButton.SetBounding(buttonRect);

        Rect labelRect = shopButtonLabel.GetBounding();
        labelRect.x += menuRect.x;
        labelRect.y += menuRect.y;
        shopButtonLabel.SetBounding(labelRect);

        ShowShopInfo = false;
        EnableAllButtons(true);
        // The map buttons are re-enabled, but the highlighted shop button stays disabled while the
        // window is open. ResetShopButton later copies the home button's enabled state into it.
        shopButton.Enabled = false;
    }

    /// <summary>
    /// Same sequence as ShowShopInfoWindow, applied to the hero button, which moves from (8, 23) in
    /// the menu panel to (729, 23) on screen. ShowHeroInfo is cleared once the window is shown.
    /// </summary>
    IEnumerator ShowHeroInfoWindow() {
        yield return null;
        yield return null;
        while (newLevel[0] || newLevel[1]) {
            yield return null;
        }
        while (!isNoDialog) {
            yield return new WaitForSeconds(0.1f);
        }
        yield return null;
        EnableAllButtons(false);
        yield return new WaitForSeconds(0.5f);
        showHeroInfoWindow = true;

        Rect menuRect = menuPanel.GetBounding();
        Rect buttonRect = heroButton.GetBounding();
        buttonRect.x += menuRect.x;
        buttonRect.y += menuRect.y;
        heroButton.SetBounding(buttonRect);

        Rect labelRect = heroButtonLabel.GetBounding();
        labelRect.x += menuRect.x;
        labelRect.y += menuRect.y;
        heroButtonLabel.SetBounding(labelRect);

        ShowHeroInfo = false;
        EnableAllButtons(true);
        heroButton.Enabled = false;
    }

    /// <summary>
    /// Same waits as the info windows, but no button is moved. Clearing ShowVictoryClassic here
    /// keeps the window from returning on the next visit.
    /// </summary>
    IEnumerator ShowVictoryClassicDialog() {
        yield return null;
        yield return null;
        while(newLevel[0] || newLevel[1]) {
            yield return null;
        }
        while(!isNoDialog) {
            yield return new WaitForSeconds(0.1f);
        }

        EnableAllButtons(false);
        yield return new WaitForSeconds(0.5f);
        showVictoryWindow = true;
        ShowVictoryClassic = false;

        EnableAllButtons(true);
    }
	/// <summary>
	/// Waits only for the dialog, not for unlock animations. ShowNewLevel itself waits on this
	/// window while it is pending or open, so a reveal plays after this window closes.
	/// </summary>
	IEnumerator ShowProudInfoDialog() {		
        while(!isNoDialog) {
            yield return new WaitForSeconds(0.1f);
        }

        EnableAllButtons(false);
        yield return new WaitForSeconds(1f);
        showProudInfoWindow = true;
		ShowProudInfo = false;
        EnableAllButtons(true);		
    }
	
	/// <summary>
	/// Blocks input, waits a second, shows the dialog chosen by dialogId and polls IsDone every
	/// frame. Setting isNoDialog afterwards releases the popup coroutines and the Escape handling.
	/// dialogId must be 0 or 1, the two entries of GetDialogString.
	/// </summary>
	IEnumerator StartDialog() {
	    EnableAllButtons(false);
		yield return new WaitForSeconds(1f);
		
		DialogManager dialogManager = DialogManager.Instance;
		
		dialogManager.ShowDialog(DialogManager.ParseScene(GetDialogString(dialogId)), true);
        while (!dialogManager.IsDone) {
            yield return null;
        }
		isNoDialog = true;
		EnableAllButtons(true);
	}

	// initialize gui components
	void InitGUI(int[] levels)
	{
		GUISkin gameSkin = GameGUI.Skin;

		// The completed style marks levels below a branch's current index. The plain style marks
		// the current level and the two unlock overlay buttons.
		buttonLevelStyle = gameSkin.GetStyle("buttonlevel");
        buttonLevelCompletedStyle = gameSkin.GetStyle("buttonlevelcompleted");
		InitInfoPanel(gameSkin);
		// The level panel is built before the settings and menu panels. Unlock coroutines started
		// inside it therefore run their first step while the menu and settings buttons are still
		// null, and EnableAllButtons skips those.
		InitLevelPanel(gameSkin, levels);
		InitSettingsPanel(gameSkin);
		InitMenuPanel(gameSkin);
        InitModeSelection(gameSkin);
	}

    /// <summary>
    /// Creates the mode window once; OnLevel fills its contents for each level. Child rectangles
    /// are relative to the box. kingPane covers the whole screen, so its buttons add BOX_X and
    /// BOX_Y by hand: the Cancel button sits at (206, 271) on screen.
    /// </summary>
    void InitModeSelection(GUISkin skin) {

        // Main box
        modeSelectionBox = new GBox("Select Level", skin.GetStyle("boxselectmode"));
        modeSelectionBox.SetBounding(new Rect(123, 45, 553, 390));

        // Close button
        closeModeButton = new GButton(string.Empty, skin.GetStyle("buttonclose"));
        closeModeButton.SetBounding(new Rect(636, 35, 60, 60));
        // Closing only clears modeSelection. The window keeps its contents until the next OnLevel
        // call.
        closeModeButton.SetOnPressed(delegate(GButton b) {
	        		SoundManager.Instance.PlaySFX("ButtonBordered");
                modeSelection = false;
        });

        // Level
        levelPreviewTex = new Texture[15];
        levelImage = new GImage(null);
        levelImage.SetBounding(new Rect(30, 57, 502, 161));
        modeSelectionBox.Add(levelImage);

        GUIStyle labelStyle = new GUIStyle(skin.label);
        labelStyle.fontSize = 18;

        levelStoryLabel = new GLabel("Level story goes here.\nLorem ipsum dolor sit amet.", labelStyle);
        levelStoryLabel.SetBounding(new Rect(40, 195, 490, 65));
        modeSelectionBox.Add(levelStoryLabel);

        // Story mode
        storyStampTex = new Texture[]{
            Resources.Load("UI/capPassed") as Texture2D,
            Resources.Load("UI/capBintang1") as Texture2D,
            Resources.Load("UI/capBintang2") as Texture2D,
            Resources.Load("UI/capBintang3") as Texture2D
        };

        storyStampImage = new GImage(null);
        storyStampImage.SetBounding(new Rect(27, 63, 88, 106));
        modeSelectionBox.Add(storyStampImage);

        storyImage = new GImage(Resources.Load("UI/Level/story mode") as Texture2D);
            storyImage.SetBounding(new Rect(33, 270, 147, 44));
        modeSelectionBox.Add(storyImage);

        storyButton = new GButton("Go", null);
        storyButton.SetBounding(new Rect(26, 318, 163, 50));
        // All three Go buttons share OnModeSelection, which tells them apart by reference.
        storyButton.SetOnPressed(OnModeSelection);
        modeSelectionBox.Add(storyButton);

        // King's challenge
        kingTex = new Texture[]{
            Resources.Load("UI/Level/kings challenge") as Texture2D,
            Resources.Load("UI/Level/kings challenge unavailable") as Texture2D
        };

        kingStampImage = new GImage(Resources.Load("UI/capKingChallengeComplete") as Texture2D);
        kingStampImage.SetBounding(new Rect(462, 38, 68, 81));
        modeSelectionBox.Add(kingStampImage);

        kingImage = new GImage(null);
        kingImage.SetBounding(new Rect(202, 268, 153, 46));
        modeSelectionBox.Add(kingImage);

        kingChallengeButton = new GButton("Go", null);
        kingChallengeButton.SetBounding(new Rect(197, 318, 163, 50));
        kingChallengeButton.SetOnPressed(OnModeSelection);
        modeSelectionBox.Add(kingChallengeButton);

        // Tako's challenge
        takoTex = new Texture[]{
            Resources.Load("UI/Level/tako challenge") as Texture2D,
            Resources.Load("UI/Level/tako challenge unavailable") as Texture2D
        };

        takoStampImage = new GImage(Resources.Load("UI/capTakoChallengeComplete") as Texture2D);
        takoStampImage.SetBounding(new Rect(462, 122, 68, 81));
        modeSelectionBox.Add(takoStampImage);

        takoImage = new GImage(null);
        takoImage.SetBounding(new Rect(366, 272, 153, 41));
        modeSelectionBox.Add(takoImage);

        takoChallengeButton = new GButton("Go", null);
        takoChallengeButton.SetBounding(new Rect(367, 318, 163, 50));
        takoChallengeButton.SetOnPressed(OnModeSelection);
        modeSelectionBox.Add(takoChallengeButton);

        // King's Challenge pane

        kingPane = new GContainer();
        kingPane.SetBounding(GameGUI.ScreenRect);
        // Hidden until the King's challenge Go button is pressed. DrawGUI draws it only inside the
        // mode-window branch.
        kingPane.Visible = false;

        int BOX_X = 133;
        int BOX_Y = 112;

        GBox box = new GBox("King's Challenge", skin.GetStyle("boxconfirmation"));
        box.SetBounding(new Rect(BOX_X, BOX_Y, 542, 193));
        kingPane.Add(box);

        GUIStyle textStyle = new GUIStyle(skin.label);
        textStyle.fontSize = 21;
        textStyle.alignment = TextAnchor.MiddleCenter;
        kingText = new GLabel(string.Empty, textStyle);
        kingText.SetBounding(new Rect(34, 90, 475, 60));
        box.Add(kingText);

        GUIStyle buttonCancelStyle = new GUIStyle(skin.GetStyle("buttonred"));
        buttonCancelStyle.fontSize = 24;
        kingCancelButton = new GButton("Cancel", buttonCancelStyle);
        kingCancelButton.SetBounding(new Rect(BOX_X + 73, BOX_Y + 159, 163, 50));
        kingCancelButton.SetOnPressed(OnKing);
        kingPane.Add(kingCancelButton);

        GUIStyle buttonGoStyle = new GUIStyle(skin.GetStyle("buttongreen"));
        buttonGoStyle.fontSize = 24;
        kingGoButton = new GButton("Let's Go!", buttonGoStyle);
        kingGoButton.SetBounding(new Rect(BOX_X + 311, BOX_Y + 159, 163, 50));
        kingGoButton.SetOnPressed(OnKing);
        kingPane.Add(kingGoButton);

    }

    /// <summary>
    /// Builds the menu column at x 721. Each button sits 90 px below the previous one, with its
    /// label 64 px below the button's top. The hero and shop buttons get a locked style and no
    /// handler while they are not yet available.
    /// </summary>
    void InitMenuPanel(GUISkin skin)
	{
        menuPanel = new GContainer();
        menuPanel.SetBounding(new Rect(721, 0, 78, 480));

        heroButtonStyles = new GUIStyle[]{
            skin.GetStyle("buttonheroknight"),
            skin.GetStyle("buttonheroarcher"),
            skin.GetStyle("buttonheromage")
        };

        // Hero button
        GUIStyle labelStyle = skin.GetStyle("labellevel");
        heroButton = new GButton(string.Empty, null);
        heroButton.SetBounding(new Rect(8, 23, 60, 60));
        menuPanel.Add(heroButton);
        heroButtonLabel = new GLabel("Heroes", labelStyle);
        heroButtonLabel.SetBounding(new Rect(0, 87, 74, 17));
        menuPanel.Add(heroButtonLabel);

        // A negative selected hero leaves the button locked with no press handler. OnMenu's
        // fall-through branch can therefore only be reached by the hero button once a hero exists.
        int heroId = personalManager.SelectedHero;
        if (heroId >= 0)
        {
            heroButtonLabel.Text = "Heroes";
            heroButton.SetStyle(heroButtonStyles[heroId]);
            heroButton.SetOnPressed(OnMenu);
        }
        else
        {
            heroButtonLabel.Text = "Locked";
            heroButton.SetStyle(skin.GetStyle("buttonlocked"));
        }

        // Achievement button
        achievementButton = new GButton(string.Empty, skin.GetStyle("buttonachievement"));
		achievementButton.SetBounding(new Rect(8, 113, 60, 60));
        achievementButton.SetOnPressed(OnMenu);
		menuPanel.Add(achievementButton);
        GLabel achievementLabel = new GLabel("Records", labelStyle);
        achievementLabel.SetBounding(new Rect(0, 177, 74, 17));
        menuPanel.Add(achievementLabel);
        
        // Almanac button
        almanacButton = new GButton(string.Empty, skin.GetStyle("buttonalmanac"));
		almanacButton.SetBounding(new Rect(8, 203, 60, 60));
        almanacButton.SetOnPressed(OnMenu);
		menuPanel.Add(almanacButton);
        GLabel almanacLabel = new GLabel("Almanac", labelStyle);
        almanacLabel.SetBounding(new Rect(0, 267, 74, 17));
        menuPanel.Add(almanacLabel);

		// Shop button
        shopButton = new GButton(string.Empty, skin.GetStyle("buttonshop"));
		shopButton.SetBounding(new Rect(8, 293, 60, 60));
        shopButton.SetOnPressed(OnMenu);
		menuPanel.Add(shopButton);
        
        shopButtonLabel = new GLabel("Shop", labelStyle);
        shopButtonLabel.SetBounding(new Rect(0, 357, 74, 17));
        menuPanel.Add(shopButtonLabel);

        // The shop stays locked until level 1 is unlocked, and the handler set above is removed
        // again.
        if (!personalManager.IsLevelUnlocked(1))
        {
            shopButtonLabel.Text = "Locked";
            shopButton.SetStyle(skin.GetStyle("buttonlocked"));
            shopButton.SetOnPressed(null);
        }

		// Upgrade button
        upgradeButton = new GButton(string.Empty, skin.GetStyle("buttonupgrade"));
		upgradeButton.SetBounding(new Rect(8, 383, 60, 60));
        upgradeButton.SetOnPressed(OnMenu);
		menuPanel.Add(upgradeButton);
        GLabel upgradeLabel = new GLabel("Upgrades", labelStyle);
        upgradeLabel.SetBounding(new Rect(0, 447, 74, 17));
        menuPanel.Add(upgradeLabel);
	}

	/// <summary>
	/// Builds the stars-and-crystals box. The stars label reads used over total, for example "12 /
	/// 30", and the crystal count goes through GUIManager.FormatNumber.
	/// </summary>
	void InitInfoPanel(GUISkin skin)
	{
		infoPanel = new GBox(string.Empty, skin.GetStyle("boxstarcrystal"));
		infoPanel.SetBounding(new Rect(07, 05, 173, 83));

		GUIStyle style = new GUIStyle(skin.label);
		style.fontSize = 20;
        
        // Text=Used/Total star
        starsLabel = new GImageLabel(Resources.Load("UI/bintang-text") as Texture2D, string.Empty, style);
        starsLabel.SetBounding(new Rect(27, 17, 114, 25));
        starsLabel.SetTextOffset(10, -2);
        starsLabel.Text = personalManager.StarUsed + " / " + personalManager.TotalStar;
        infoPanel.Add(starsLabel);

        // Crystals
        GUIStyle labelBlueStyle = new GUIStyle(skin.GetStyle("labelblue"));
        labelBlueStyle.fontSize = 20;
        crystalsLabel = new GImageLabel(Resources.Load("UI/crystal-text") as Texture2D, string.Empty, labelBlueStyle);
        crystalsLabel.SetBounding(new Rect(27, 43, 130, 30));
        crystalsLabel.SetTextOffset(10, -6);
        crystalsLabel.Text = GUIManager.FormatNumber(personalManager.Crystals);
        infoPanel.Add(crystalsLabel);
	}

	/// <summary>
	/// Loads every pathway image and hides those beyond each branch's current index. It then
	/// compares fresh progress with the static indices, builds buttons for unlocked levels, and
	/// starts reveal coroutines for each branch that advanced. Hiding uses the old static values,
	/// so a newly reached pathway starts hidden and ShowNewLevel turns it on.
	/// </summary>
	void InitLevelPanel(GUISkin skin, int[] levels)
	{

        // Star overlay cache, one slot per star count 0..3.
        levelWinTex = new Texture[4];

        // Prepare images
        pathwayImages = new GImage[][]{
            new GImage[4], new GImage[4], new GImage[3], new GImage[3], new GImage[3],
            new GImage[3], new GImage[4], new GImage[5], new GImage[8], new GImage[4],
            new GImage[4], new GImage[3], new GImage[3], new GImage[3]
        };

        // Screen position of each pathway piece, shaped exactly like pathwayImages. Row i is the
        // path into level i + 1, and each row must have as many entries as the matching image row.
        int[][][] locations = new int[][][]{
            new int[][]{new[]{218, 391}, new[]{238, 401}, new[]{254, 406}, new[]{278, 413}}, // 1
            new int[][]{new[]{340, 420}, new[]{362, 422}, new[]{383, 423}, new[]{410, 422}}, // 2
            new int[][]{new[]{476, 392}, new[]{490, 375}, new[]{502, 354}}, // 3
            new int[][]{new[]{468, 294}, new[]{440, 293}, new[]{418, 297}}, // 4
            new int[][]{new[]{350, 321}, new[]{326, 317}, new[]{299, 312}}, // 5
            new int[][]{new[]{275, 247}, new[]{286, 230}, new[]{300, 213}}, // 6
            new int[][]{new[]{370, 197}, new[]{393, 205}, new[]{412, 215}, new[]{431, 225}}, // 7
            new int[][]{new[]{487, 237}, new[]{512, 237}, new[]{537, 234}, new[]{558, 229}, new[]{578, 218}}, // 8
            new int[][]{new[]{599, 162}, new[]{584, 143}, new[]{563, 130}, new[]{538, 123}, new[]{512, 120}, new[]{487, 121}, new[]{465, 123}, new[]{448, 125}}, // 9 
            new int[][]{new[]{473, 420}, new[]{496, 423}, new[]{520, 425}, new[]{543, 423}}, // 10
            new int[][]{new[]{597, 381}, new[]{611, 362}, new[]{620, 342}, new[]{626, 322}},  // 11
            new int[][]{new[]{251, 279}, new[]{226, 274}, new[]{204, 268}}, // 12
            new int[][]{new[]{152, 251}, new[]{134, 237}, new[]{120, 221}}, // Harpie 13
            new int[][]{new[]{135, 176}, new[]{158, 165}, new[]{184, 160}} // Harpie 14
        };
		
        Texture nextTex;
        for (int i = 0; i < pathwayImages.Length; i++) {
            for (int j = 0; j < pathwayImages[i].Length; j++) {
                // The texture name is mapway followed by the row and piece numbers; for example,
                // row 12 piece 0 loads mapway120. The image rectangle takes the texture's own
                // size.
                nextTex = Resources.Load("UI/Level/mapway" + i + j) as Texture2D;
                pathwayImages[i][j] = new GImage(nextTex);
                pathwayImages[i][j].SetBounding(new Rect(locations[i][j][0], locations[i][j][1], nextTex.width, nextTex.height));
            }
        }

        // total carries over between the three loops. When a branch is locked, its start falls
        // back to the previous loop's limit, so the loop still hides that branch's whole range.
        int nextLevelIdx, total;

        // Turn off
        nextLevelIdx = lastUnlockedIdxStory;
        // Story pathways are rows 0..8. Example: a story index of 3 hides rows 3..8 and leaves
        // visible the paths into levels 1 to 3.
        total = START_MINO - 1;
        for (int i = nextLevelIdx; i < total; i++) {
            for (int j = 0; j < pathwayImages[i].Length; j++) {
                pathwayImages[i][j].Visible = false;
            }
        }

        // With the second branch locked (-2), rows 9 and 10 are hidden. With index 10, only row
        // 10, the path into level 11, is hidden. With 12 (both levels completed), no row is
        // hidden.
        nextLevelIdx = lastUnlockedIdxMino < 0 ? total : lastUnlockedIdxMino;
        total = START_HARPIE - 1;
        for (int i = nextLevelIdx; i < total; i++) {
            for (int j = 0; j < pathwayImages[i].Length; j++) {
                pathwayImages[i][j].Visible = false;
            }
        }

        // The third branch uses rows 11..13. A value of -2 hides all three rows, and an index of
        // 15 hides none.
        nextLevelIdx = lastUnlockedIdxHarpie < 0 ? total : lastUnlockedIdxHarpie;
        total = pathwayImages.Length;
        for (int i = nextLevelIdx; i < total; i++) {
            for (int j = 0; j < pathwayImages[i].Length; j++) {
                pathwayImages[i][j].Visible = false;
            }
        }

		// Init buttons
		levelPanel = new GContainer();
		levelPanel.SetBounding(new Rect(0, 0, ORIGINAL_WIDTH, ORIGINAL_HEIGHT));

        // prepare level buttons
        int total_level = 15;
        levelButtons = new GButton[total_level];

        // all level buttons
        int[][] buttonPos = new int[][]{
        new int[]{159, 347}, new int[]{279, 379}, new int[]{414, 376},
            new int[]{472, 286}, new int[]{355, 286}, new int[]{244, 255}, new int[]{305, 168}, new int[]{425, 197}, new int[]{576, 169}, new int[]{395, 91},
            new int[]{543, 381}, new int[]{603, 273}, new int[]{144, 229}, new int[]{82, 155}, new int[]{188, 125}
        };

        // A branch counts as newly advanced only when the fresh index exceeds the static one and
        // still points at a level inside the branch. Reaching the end value (10, 12 or the array
        // length) updates the static without animation. The >= START checks ignore -2 for locked
        // branches.
        bool newStoryLevel, newMinoLevel, newHarpieLevel;
        newStoryLevel = newMinoLevel = newHarpieLevel = false;
        int nextIdx = GetLastUnlockedMapStory(levels);
        if (lastUnlockedIdxStory < nextIdx) {
            lastUnlockedIdxStory = nextIdx;
            if (nextIdx < START_MINO) { newStoryLevel = true; }
        }
        nextIdx = GetLastUnlockedMapMino(levels);
        if (nextIdx >= START_MINO && lastUnlockedIdxMino < nextIdx) {
            lastUnlockedIdxMino = nextIdx;
            if (nextIdx < START_HARPIE) { newMinoLevel = true; }
        }
        nextIdx = GetLastUnlockedMapHarpie(levels);
        if (nextIdx >= START_HARPIE && lastUnlockedIdxHarpie < nextIdx) {
            lastUnlockedIdxHarpie = nextIdx;
            if (nextIdx < levels.Length) { newHarpieLevel = true; }
        }

        // Each branch is passed its own current index, so the level buttons of different branches
        // are marked independently.
        for (int i = 0; i < START_MINO; i++) {
            AddLevelButton(i, buttonPos[i][0], buttonPos[i][1], lastUnlockedIdxStory);
		}
        for (int i = START_MINO; i < START_HARPIE; i++) {
            AddLevelButton(i, buttonPos[i][0], buttonPos[i][1], lastUnlockedIdxMino);
        }
        for (int i = START_HARPIE; i < levels.Length; i++) {
            AddLevelButton(i, buttonPos[i][0], buttonPos[i][1], lastUnlockedIdxHarpie);
        }

        // Two overlay buttons, one per animation slot. ShowNewLevel positions them and fades them
        // in; they get no press handler.
        newLevelButtons = new GButton[2];
        for (int i = 0; i < newLevelButtons.Length; i++) {
		    newLevelButtons[i] = new GButton(string.Empty, buttonLevelStyle);
            newLevelButtons[i].SetBounding(new Rect(0, 0, 70, 68));
            newLevelButtons[i].Visible = false;
        }

        // Each started coroutine runs up to its first yield right here. It takes a slot and hides
        // the target level button before the menu panel exists.
        if (newStoryLevel) {
            StartCoroutine(ShowNewLevel(lastUnlockedIdxStory));
        }
        if (newMinoLevel) {
            StartCoroutine(ShowNewLevel(lastUnlockedIdxMino));
        }
        if (newHarpieLevel) {
            StartCoroutine(ShowNewLevel(lastUnlockedIdxHarpie));
        }
    }

    /// <summary>
    /// Creates a button only when idx is at or below the branch's current index: below it with the
    /// completed style and overlays, at it with the plain style. Overlays reuse the button's
    /// rectangle and are added after it, so the panel draws them on top. Example: lastUnlockedIdx 3
    /// gives completed buttons 0..2, a plain button at 3 and nothing for 4 onward.
    /// </summary>
    void AddLevelButton(int idx, int x, int y, int lastUnlockedIdx)
    {
        if (idx <= lastUnlockedIdx) {
            bool isOld = (idx < lastUnlockedIdx);
            if (isOld) {
                levelButtons[idx] = new GButton(string.Empty, buttonLevelCompletedStyle);
            }
            else {
                levelButtons[idx] = new GButton(string.Empty, buttonLevelStyle);
            }

            levelButtons[idx].SetBounding(new Rect(x, y, 70, 68));
            levelButtons[idx].SetOnPressed(OnLevel);
            levelPanel.Add(levelButtons[idx]);

            if (isOld) {
		        // star indexes levelWinTex, so it is expected to be in 0..3, and a negative value
		        // adds no star overlay. Each texture is loaded on first need and shared by every
		        // button; for example, star 2 loads "UI/Buttons/2 star".
		        int star = personalManager.GetLevel(idx);
                if (personalManager.GetKingChallenge(idx)) {
                    if (kingWinTex == null) {
                        kingWinTex = Resources.Load("UI/Buttons/kings challenge menang") as Texture2D;
                    }
                    GImage img = new GImage(kingWinTex);
                    img.SetBounding(levelButtons[idx].GetBounding());
                    levelPanel.Add(img);
                }
                if (personalManager.GetTakoChallenge(idx)) {
                    if (takoWinTex == null) {
                        takoWinTex = Resources.Load("UI/Buttons/takos challenge menang") as Texture2D;
                    }
                    GImage img = new GImage(takoWinTex);
                    img.SetBounding(levelButtons[idx].GetBounding());
                    levelPanel.Add(img);
                }
                if (star >= 0) {
                    if (levelWinTex[star] == null) {
                        levelWinTex[star] = Resources.Load("UI/Buttons/" + star + " star") as Texture2D;
                    }
                    GImage img = new GImage(levelWinTex[star]);
                    img.SetBounding(levelButtons[idx].GetBounding());
                    levelPanel.Add(img);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first story index whose progress value is -1, or START_MINO when there is none.
    /// Example: progress 3, 2, -1, ... returns 2, so levels 0 and 1 show as completed and level 2
    /// as current.
    /// </summary>
    int GetLastUnlockedMapStory(int[] levels) {
        int limit = START_MINO;
        for (int i = START_STORY; i < limit; i++) {
            if (levels[i] == -1) return i;
        }
        return limit;
    }
    /// <summary>
    /// A value of -2 at the branch start marks the branch as locked and is returned as is, which
    /// leaves the branch without buttons. Otherwise the method scans 10..11 like the story scan and
    /// returns 12 when both levels are done.
    /// </summary>
    int GetLastUnlockedMapMino(int[] levels) {
        int start = START_MINO;
        if (levels[start] == -2) return -2;
        int limit = START_HARPIE;
        for (int i = start; i < limit; i++) {
            if (levels[i] == -1) return i;
        }
        return limit;
    }
    /// <summary>
    /// Same rule as the second branch, scanning from 12 to the end of the progress array.
    /// </summary>
    int GetLastUnlockedMapHarpie(int[] levels) {
        int start = START_HARPIE;
        if (levels[start] == -2) return -2;
        int limit = levels.Length;
        for (int i = start; i < limit; i++) {
            if (levels[i] == -1) return i;
        }
        return limit;
    }
    
    /// <summary>
    /// Reveal animation for one newly reached level. It takes the first free slot (slot 1 only when
    /// slot 0 is busy), hides the real button, and waits out an ad and the proud popup. It then
    /// turns on the pathway row into the level one piece every 0.3 s. Finally it plays the particle
    /// effect and fades the overlay in over about one second before swapping the real button back.
    /// lastUnlockedIdx must be at least 1, because row lastUnlockedIdx - 1 is used.
    /// </summary>
    IEnumerator ShowNewLevel(int lastUnlockedIdx) {

        EnableAllButtons(false);

        // Hide new level button
        GButton levelButton = levelButtons[lastUnlockedIdx];
        levelButton.Visible = false;

        int idx = (newLevel[0]) ? 1 : 0;
        newLevel[idx] = true;

        yield return null;
		// Waits out an interstitial ad and any proud-mode window that this visit started (pending or
		// open) so the animation is not played behind them.
		while (AdManager.AdShown) { yield return null; }

        yield return null;

        while (ShowProudInfo && proudInfoWindow != null) {
            yield return null;
        }
        while (showProudInfoWindow) {
            yield return null;
        }

        // Show the new button
        GButton newLevelButton = newLevelButtons[idx];
        // The overlay takes the real button's rectangle but stays hidden until the pathway has
        // been drawn.
        newLevelButton.SetBounding(levelButton.GetBounding());
        newLevelButton.Visible = false;

        // Update the pathways
        int pathwayIdx = lastUnlockedIdx-1;
        // DrawPathway stops a branch at the first hidden piece, so turning pieces on in order
        // makes the path visibly grow.
        for (int i = 0; i < pathwayImages[pathwayIdx].Length; i++) {
            pathwayImages[pathwayIdx][i].Visible = true;
            yield return new WaitForSeconds(0.3f);
        }

        // The proud-mode coroutine or a dialog may have re-enabled the buttons during the waits
        // above, so they are disabled again.
        EnableAllButtons(false);

        // Play new level VFX
        if (newLevelFXTransform[idx] == null) {
            GameObject fxObject = Instantiate(Resources.Load("Prefabs/Particles/NewLevelFX")) as GameObject;
            newLevelFXTransform[idx] = fxObject.GetComponent<Transform>();
            newLevelFX[idx] = fxObject.GetComponent<ParticleSystem>();
        }
        newLevelFXTransform[idx].position = newLevelButton.WorldPos;
        newLevelFX[idx].Play();
		SoundManager.Instance.PlaySFX ("LevelUnlocked");
        newLevelButton.Visible = true;

        // Animate new alpha
        float elapsedTime = 0;
        while (elapsedTime < 1f) {
            yield return null;
            elapsedTime += Time.deltaTime;
            // Lerp clamps its factor, so alpha reaches 1 once a full second of frame time has
            // passed. For example, after 0.5 s the overlay is half opaque.
            newLevelButtonColor[idx].a = Mathf.Lerp(0f, 1f, elapsedTime);
        }

        newLevelButton.Visible = false;
        newLevel[idx] = false;
        levelButton.Visible = true;

        EnableAllButtons(true);

        // Reaching level index 1 means the first level was just cleared. Dialog 1 is queued and
        // started, which blocks input again until the dialog ends.
        if (lastUnlockedIdx == 1)
        {
            LevelDialog = 1;
            StartCoroutine(StartDialog());
        }
    }

    /// <summary>
    /// Home, music and sound buttons in a column at the lower left. The toggles start from the
    /// stored GameSettings values.
    /// </summary>
    void InitSettingsPanel(GUISkin skin)
	{
		settingsPanel = new GContainer();
		settingsPanel.SetBounding(new Rect(20, 270, 60, 200));

		homeButton = new GButton(string.Empty, skin.GetStyle("buttonhome"));
		homeButton.SetBounding(new Rect(0, 0, 60, 60));
        homeButton.SetOnPressed(OnSettings);
		settingsPanel.Add(homeButton);

		bgmToggle = new GToggle(string.Empty, skin.GetStyle("togglebgm"));
		bgmToggle.SetBounding(new Rect(0, 70, 60, 60));
        bgmToggle.SetOnPressed(OnSettings);
        bgmToggle.Value = GameSettings.Bgm;
        settingsPanel.Add(bgmToggle);

		sfxToggle = new GToggle(string.Empty, skin.GetStyle("togglesfx"));
		sfxToggle.SetBounding(new Rect(0, 140, 60, 60));
        sfxToggle.SetOnPressed(OnSettings);
        sfxToggle.Value = GameSettings.Sfx;
        settingsPanel.Add(sfxToggle);
	}

	#endregion

	#region GUI Drawing

	/// <summary>
	/// Draws the map on every GUI pass. While any modal flag is set, the map is drawn disabled and
	/// the pathways are skipped; the unlock overlays are still drawn enabled. Only the first
	/// matching modal in the chain below is drawn, on a black layer.
	/// </summary>
	protected override void DrawGUI()
	{
		GUI.depth = 5;

		if (modeSelection || heroSelection || fullOffer || showVictoryWindow || showShopInfoWindow || showHeroInfoWindow || showProudInfoWindow || ratePopup)
		{
			GUI.enabled = false;
		}
		else
		{
			DrawPathway();
			GUI.enabled = true;
		}

        // New level button
        if (newLevel[0] || newLevel[1]) {
            DrawNewLevelButton();
        }

		levelPanel.Draw();
		settingsPanel.Draw();
		menuPanel.Draw();
		infoPanel.Draw();

        if (modeSelection) {
            GUIManager.DrawBlackLayer();

            // The mode window is disabled while the King's challenge confirmation is open, and a
            // second black layer darkens it underneath.
            GUI.enabled = !kingPane.Visible;
            modeSelectionBox.Draw();
            closeModeButton.Draw();

            if (kingPane.Visible) {
                GUIManager.DrawBlackLayer();
                GUI.enabled = true;
                kingPane.Draw();
            }
        }
        else
        if (showVictoryWindow) {
            GUIManager.DrawBlackLayer();
            GUI.enabled = true;
            victoryWindow.Draw();
        }
        else
        if (showShopInfoWindow) {
            GUIManager.DrawBlackLayer();
            GUI.enabled = true;
            shopInfoPane.Draw();
            
            // Redraw menu buttons
            shopButton.Draw();
            shopButtonLabel.Draw();
        }
        else
        if (showHeroInfoWindow) {
            GUIManager.DrawBlackLayer();
            GUI.enabled = true;
            heroInfoPane.Draw();
            
            // Redraw menu buttons
            heroButton.Draw();
            heroButtonLabel.Draw();
        }
        else
        if (showProudInfoWindow) {
            GUIManager.DrawBlackLayer();
            GUI.enabled = true;
            proudInfoWindow.Draw();
        }
        else
        if (ratePopup) {
            GUIManager.DrawBlackLayer();
            GUI.enabled = true;
            ratePane.Draw();
        }
	}

    /// <summary>
    /// Each slot's overlay is tinted with its own colour, whose alpha ShowNewLevel animates.
    /// GUI.enabled and backgroundColor are restored afterwards so that later draws are unaffected.
    /// </summary>
    void DrawNewLevelButton() {
        bool orgEnabled = GUI.enabled;
        Color orgColor = GUI.backgroundColor;
        GUI.enabled = true;

        GUI.backgroundColor = newLevelButtonColor[0];
        newLevelButtons[0].Draw();
        GUI.backgroundColor = newLevelButtonColor[1];
        newLevelButtons[1].Draw();

        GUI.backgroundColor = orgColor;
        GUI.enabled = orgEnabled;
    }

    /// <summary>
    /// Splits the rows into the three branches, so a hidden piece in one branch does not stop the
    /// others from being drawn.
    /// </summary>
    void DrawPathway() {
        int start = 0;
        int limit = START_MINO-1;
        DrawPathway(start, limit);

        start = limit;
        limit = START_HARPIE-1;
        DrawPathway(start, limit);

        start = limit;
        limit = pathwayImages.Length;
        DrawPathway(start, limit);
    }

    /// <summary>
    /// Draws rows start through limit - 1 in order and returns at the first hidden piece.
    /// Everything after that piece in the branch is treated as hidden too.
    /// </summary>
    void DrawPathway(int start, int limit) {
        for (int i = start; i < limit; i++) {
            for (int j = 0; j < pathwayImages[i].Length; j++) {
                if (pathwayImages[i][j].Visible) {
                    pathwayImages[i][j].Draw();
                }
                else {
                    return;
                }
            }
        }
    }

	#endregion

	/// <summary>
	/// Escape is ignored while a dialog is pending or running. Otherwise it closes the topmost
	/// overlay. The King's confirmation closes before the mode window, and shop overlays close only
	/// when IAPShopMenu does not handle the back press itself. The rate window switches to the
	/// feedback text first. With nothing open, Escape goes to the main menu.
	/// </summary>
	void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape) && isNoDialog)
		{
            if (modeSelection) {
                if (kingPane.Visible) {
                    kingPane.Visible = false;
                }
                else {
                    modeSelection = false;
                }
            }
            else
            if (heroSelection)
            {
                //IAP-checker
                if (!iapShop.OnBackPressed())
                {
                    heroSelection = false;
                    iapShop.Hide();
                }
            }
            else
            if (fullOffer)
            {
                // IAP-checker
                if (!iapShop.OnBackPressed())
                {
                    fullOffer = false;
                    iapShop.Hide();
                }
            }
            else
            if (showVictoryWindow) {
                showVictoryWindow = false;
            }
            else
            if (showShopInfoWindow) {
                CloseShopInfoWindow();
            }
            else
            if (showHeroInfoWindow) {
                CloseHeroInfoWindow();
            }
            else
            if (showProudInfoWindow) {
                showProudInfoWindow = false;
            }
            else
            if (ratePopup) {
                if (feedbackPopup) {
                    CloseRatePopup();
                } else {
                    ShowFeedbackPopup();
                }
            }
            else
            {
                ToMainMenu();
            }
		}
        // IAP-checker
        else
        if (fullOffer || heroSelection) {
            if (!iapShop.Showing) {
                heroSelection = false;
                fullOffer = false;
            }
        }
	}

	/// <summary>
	/// Finds the pressed button's index by reference and fills the mode window for it. Example:
	/// index 10 opens Ancient Forest 1 with scene "Lv. A.1", and index 13 gives "Lv. B.2".
	/// </summary>
	private void OnLevel(GButton b)
	{
        // Presses are ignored while an unlock animation runs.
        if (newLevel[0] || newLevel[1]) {
            return;
        }

		for (int i = 0; i < levelButtons.Length; i++)
		{
			if (b == levelButtons[i])
			{
				SoundManager.Instance.PlaySFX("ButtonJelly");

                // In proud mode without the full version, only indices 0..2 open. Later levels
                // show the full-version offer instead.
                if (personalManager.ProudMode && !personalManager.FullVersion && i > 2) {
                        fullOffer = true;
                        IAPShopMenu.Instance.ShowFullOffer(this);
                        return ;
                }

                string levelName = (i + 1).ToString();
                modeSelectionBox.Text = levelTexts[i][0];
                levelStoryLabel.Text = levelTexts[i][1];
                if (levelPreviewTex[i] == null) {
                    // The preview is named by the 1-based level number; for example, index 3 loads
                    // UI/Level/prevLv4.
                    levelPreviewTex[i] = Resources.Load("UI/Level/prevLv"+levelName) as Texture2D;
                }
                levelImage.Image = levelPreviewTex[i];

                int star = personalManager.GetLevel(i);
                bool completed = (star >= 0);
                storyStampImage.Visible = completed;
                if (completed) storyStampImage.Image = storyStampTex[star];

                // Challenges are offered only in proud mode and only for completed levels.
                // Otherwise their buttons are hidden, the unavailable art is shown and both stamps
                // are hidden.
                if (!personalManager.ProudMode) {
                    completed = false;
                }
                kingChallengeButton.Visible = completed;
                takoChallengeButton.Visible = completed;

                int idx = (completed) ? 0 : 1;
                kingImage.Image = kingTex[idx];
                takoImage.Image = takoTex[idx];
                if (completed) {
                    kingStampImage.Visible = personalManager.GetKingChallenge(i);
                    takoStampImage.Visible = personalManager.GetTakoChallenge(i);
                }
                else {
                    kingStampImage.Visible = false;
                    takoStampImage.Visible = false;
                }

                selectedLevelIdx = i;
                int tilNumber = i + 1;
                if (i < START_MINO) {
                    selectedLevel = "Lv. " + tilNumber;
                }
                else
                if (i < START_HARPIE) {
                    selectedLevel = "Lv. A."+(tilNumber-START_MINO);
                }
                else {
                    selectedLevel = "Lv. B."+(tilNumber-START_HARPIE);
                }
                modeSelection = true;
				return;
			}
		}
	}

	/// <summary>
	/// Ignored during unlock animations. Each toggle writes its current Value to GameSettings.
	/// </summary>
	private void OnSettings(GButton b)
	{
        if (newLevel[0] || newLevel[1]) {
            return;
        }

        SoundManager.Instance.PlaySFX("ButtonBordered");
		if (b == bgmToggle)
		{
            GameSettings.Bgm = bgmToggle.Value;
		}
		else if (b == sfxToggle)
		{
            GameSettings.Sfx = sfxToggle.Value;
	 	}
		else if (b == homeButton)
		{
            ToMainMenu();
		}
	}

	/// <summary>
	/// Any button that matches none of the branches falls through to hero selection. The hero
	/// button is the only other button given this handler.
	/// </summary>
	private void OnMenu(GButton b)
	{
        if (newLevel[0] || newLevel[1]) {
            return;
        }

		SoundManager.Instance.PlaySFX("ButtonBordered");
		if (b == shopButton)
		{
			ToShop();
		}
		else if (b == upgradeButton)
		{
			ToUpgrade();
		}
        else if (b == achievementButton)
		{
			ToAchievement();
		}
        else if (b == almanacButton)
		{
			ToAlmanac();
		}
        else {
            heroSelection = true;
            IAPShopMenu.Instance.ShowHeroSelection(this);
		}
	}

    /// <summary>
    /// The King button only opens the confirmation, and the Go button there calls OnKing. Any
    /// caller other than the story button is treated as Tako's challenge.
    /// </summary>
    private void OnModeSelection(GButton b) {
        SoundManager.Instance.PlaySFX("ButtonJelly");
        if (b == kingChallengeButton) {
            kingText.Text = GetKingText(selectedLevelIdx);
            kingPane.Visible = true;
            return;
        }

        if (b == storyButton) {
            GameManager.Mode = GameEnum.GameMode.Story;
        }
        else {
            GameManager.Mode = GameEnum.GameMode.TakoChallenge;
        }

        StartSelectedLevel();
    }

    /// <summary>
    /// Disabling the component first stops Update from handling input during the transition.
    /// Saving, dropping a pending rating request and clearing the static indices happen before the
    /// scene change. Outside the tutorial, the session totals are passed to GA.LogEvent, with
    /// challenge totals only in proud mode, and are then reset.
    /// </summary>
    private void ToMainMenu() {
        enabled = false;
		personalManager.SaveData();
        if (showRateMyApp) {
            showRateMyApp = false;
        }
        ResetLevel();
		TransitionGate.Instance.Show("MainMenu");

        if (!GameManager.Tutorial) {
			string mode = personalManager.ModeString;
			
			GA.LogEvent (mode, "Total Story", "All", GameManager.TotalStoryLevel);
			GA.LogEvent (mode, "Total Story", "Win", GameManager.TotalStoryWin);
			if (personalManager.ProudMode) {
				string tako = "Total Tako Challenge";
				string king = "Total King Challenge";
				GA.LogEvent (mode, tako, "All", GameManager.TotalTakoLevel);
				GA.LogEvent (mode, tako, "Win", GameManager.TotalTakoWin);
				GA.LogEvent (mode, king, "All", GameManager.TotalKingLevel);
				GA.LogEvent (mode, king, "Win", GameManager.TotalKingWin);
			}
        }
        GameManager.ResetAnalytics();
    }

	/// <summary>
	/// Like the other menu exits below, this disables the component before the scene change. Unlike
	/// ToMainMenu, it keeps the static unlock indices, so coming back to the map can still animate
	/// new progress.
	/// </summary>
	private void ToShop()
	{
        enabled = false;
		TransitionGate.Instance.Show("Shop");
	}

	private void ToUpgrade()
	{
		enabled = false;
		TransitionGate.Instance.Show("UpgradeMenu");
	}
    
    private void ToAchievement()
	{
		enabled = false;
		TransitionGate.Instance.Show("AchievementMenu");
	}
    
    private void ToAlmanac()
	{
		enabled = false;
		TransitionGate.Instance.Show("AlmanacMenu");
	}
    
    /// <summary>
    /// Both confirmation buttons close the pane. Only Go starts the level, in King's challenge
    /// mode.
    /// </summary>
    private void OnKing(GButton b) {
        SoundManager.Instance.PlaySFX("ButtonJelly");
        kingPane.Visible = false;
        if (b == kingGoButton) {
            GameManager.Mode = GameEnum.GameMode.KingChallenge;
            StartSelectedLevel();
        }
    }

    /// <summary>
    /// Closes the mode window, disables this component and loads the scene named by selectedLevel.
    /// </summary>
    private void StartSelectedLevel() {
        modeSelection = false;
        enabled = false;
        TransitionGate.Instance.Show(selectedLevel);
    }

    void OnApplicationPause(bool pauseStatus) {
		// Runs on resume only; when valneVoPlay is false, both sound settings are switched off
		// and the toggles are updated to match.
		if (!pauseStatus && !ValneVoPlugin.Musik.valneVoPlay) {
			GameSettings.Bgm = false;
	        GameSettings.Sfx = false;

	        bgmToggle.Value = false;
	        sfxToggle.Value = false;
		}
    }

    #region public fields

    /// <summary>
    /// Write-only entry for other code to queue a dialog for the next visit. A negative value
    /// cancels it, because isNoDialog is derived from the value.
    /// </summary>
    internal static int LevelDialog {
		set { dialogId = value; isNoDialog = (dialogId < 0); }
	}

	#endregion

    #region Private fields and properties

	/// <summary>
	/// Index into GetDialogString, read by StartDialog.
	/// </summary>
	private static int dialogId;

	/// <summary>
	/// Builds both scripts on every call; script 1 includes one extra line only in proud mode. id
	/// must be 0 or 1.
	/// </summary>
	private string GetDialogString(int id) {
	    string[] dialogs = new string[]{
	        "c|n|3:l|Oh no, where am I? What should I do?;c|n|15:r,3:l|.....;c|n|1:l,15:r|What are you? Another demons?;c|n|16:r,1:l|What?! Demons?;c|n|13:r,1:l|I'm the holy spirit of Own Kingdom, Tako.;c|n|1:l,13:r|You don't look like a holy spirit at all, more like a stuffed doll.;c|n|16:r:,1:l|Stuffed doll?? Really??;c|n|0:l:,16:r|Yes you are! *grin*;c|n|13:r:,0:l|Well Princess, I hope you're feeling better now.;c|n|13:r:,0:l|I use our secret power to take you here, far away from the Kingdom that now has fallen to Demon's hand.;c|n|1:l:,13:r|Oh no...;c|n|13:r:,1:l|But don't worry, we are not running away and leave the Kingdom just like that.;c|n|13:r:,1:l|I will always be with you and we will claim our kingdom back from the demons!;c|n|14:r:,1:l|Let's start by protecting the area around here first! I know you can!;c|n|4:l,14:r|Sure!",
            "c|n|14:r,4:l|Well done, your majesty!!;c|n|0:l,14:r|Thank you very much Tako!;c|n|4:l,14:r|I couldn't have done it without your help.;c|n|1:l,14:r|But, I hope Jade will be here with us too.;c|n|13:r,1:l|Don't worry Princess. We will meet him again someday in the future.;c|n|4:l,13:r|Of course Tako.;c|n|13:r,4:l|Let's continue our journey and save more area.;" + (personalManager.ProudMode ? "c|n|13:r,4:l|You can also come back to the first area to finish the King's Challenge and Tako's Challenge to earn more stars.;" : string.Empty) + "c|n|13:r,4:l|The stars can be used to upgrade your power and armies. To upgrade them, please press the icons on the right side of the screen.;c|n|0:l,13:r|Thank you very much Tako!;c|n|14:r,0:l|Let's reclaim the Kingdom!!"
        };
        return dialogs[id];
	}
    
    /// <summary>
    /// Turns the level's King's challenge restrictions into one message, testing the melee ban
    /// first. Example: no melee and no mage gives the archers-only text, and no mage and no archer
    /// with melee allowed gives the swordsmen-only text. The no-hero rule is reported only when no
    /// unit type is banned. A level with no restriction gets an empty string.
    /// </summary>
    string GetKingText(int levelIdx) {
        bool noMelee = GameManager.IsKingNoMelee(levelIdx);
        bool noMage = GameManager.IsKingNoMage(levelIdx);
        bool noArcher = GameManager.IsKingNoArcher(levelIdx);
        if (noMelee) {
            if (noMage) {
                return "Archers only! Don't hire any swordsmen or mages!";
            }
            if (noArcher) {
                return "Mages only! Don't hire any swordsmen or archers!";
            }
            return "Complete this level without hiring any swordsmen!";
        }
        
        if (noMage && noArcher) {
            return "Swordsmen only! Don't hire any mages or archers!";
        }
        if (noMage) {
            return "Complete this level without hiring any mages!";
        }
        if (noArcher) {
            return "Complete this level without hiring any archers!";
        }
        if (GameManager.IsKingNoHero(levelIdx)) {
            return "No Hero! Beat the level on your own without the help from the heroes!";
        }
        return string.Empty;
    }
    
    // Called by iapshopmenu
    internal void OnHeroSelection(int heroId) {
        heroButton.SetStyle(heroButtonStyles[heroId]);
    }

    /// <summary>
    /// The null checks matter for two reasons. ShowNewLevel calls this from inside InitLevelPanel,
    /// before the settings and menu buttons exist. Locked levels also have no button.
    /// </summary>
    void EnableAllButtons(bool enabled) {
        if (homeButton != null) homeButton.Enabled = enabled;
        if (heroButton != null) heroButton.Enabled = enabled;
		if (achievementButton != null) achievementButton.Enabled = enabled;
        if (almanacButton != null) almanacButton.Enabled = enabled;
        if (shopButton != null) shopButton.Enabled = enabled;
        if (upgradeButton != null) upgradeButton.Enabled = enabled;
        if (bgmToggle != null) bgmToggle.Enabled = enabled;
        if (sfxToggle != null) sfxToggle.Enabled = enabled;

        for (int ii = 0; ii < levelButtons.Length; ++ii) {
            if (levelButtons[ii] != null) {
                levelButtons[ii].Enabled = enabled;
            }
        }
    }
    
    /// <summary>
    /// Returns all three indices to the unset value, so the next visit recomputes them from
    /// progress and plays no unlock animation.
    /// </summary>
    static void ResetLevel() {
        lastUnlockedIdxStory = -1;
        lastUnlockedIdxMino = -1;
        lastUnlockedIdxHarpie = -1;
    }

    /// <summary>
    /// Hides IAPShopMenu if it is showing and clears fullOffer. heroSelection is cleared by Update
    /// once the shop reports that it is no longer showing.
    /// </summary>
    internal void OnBackIAP() {
        IAPShopMenu menu = IAPShopMenu.Instance;
        if (menu.Showing) {
            if (fullOffer) {
                fullOffer = false;
            }
            menu.Hide();
        }
    }
    
    /// <summary>
    /// Built only when Start handles ShowVictoryClassic. The window sits at (123, 24), and its OK
    /// button just clears showVictoryWindow.
    /// </summary>
    void InitVictoryWindow() {
        GUISkin skin = gameSkin;
        victoryWindow = new GBox(string.Empty, skin.GetStyle("windowwin"));
        victoryWindow.SetBounding(new Rect(123, 24, 554, 432));

        GUIStyle labelStyle = new GUIStyle(skin.label);
        labelStyle.fontSize = 18;
        
        Texture tex = Resources.Load("UI/tamat_classic_mode") as Texture2D;
        GImage img = new GImage(tex);
        img.SetBounding(new Rect(40, 130, tex.width, tex.height));
        victoryWindow.Add(img);
        
        string text = "Congratulations! You have completed the Classic Mode!\nFind more challenge and defeat more enemies, gigantic Boss and secret Bosses in the PROUD mode!";
        GLabel label = new GLabel(text, labelStyle);
        label.SetBounding(new Rect(60, 280, 470, 65));
        victoryWindow.Add(label);

        GButton button = new GButton("OK", null);
        button.SetBounding(new Rect(197, 360, 163, 50));
        button.SetOnPressed((x) => {
	        		SoundManager.Instance.PlaySFX("ButtonJelly");
            showVictoryWindow = false;
        });
        victoryWindow.Add(button);
    }
    
    /// <summary>
    /// Full-screen pane holding a confirmation box. The OK button lives on the pane, so its x is
    /// BOX_X + 190 = 323 on screen. OK closes through CloseHeroInfoWindow, which also puts the hero
    /// button back.
    /// </summary>
    void InitHeroInfoWindow() {
        GUISkin skin = GameGUI.Skin;
        heroInfoPane = new GContainer();
        heroInfoPane.SetBounding(GameGUI.ScreenRect);
        
        int BOX_X = 133;
        int BOX_Y = 112;

        GBox box = new GBox("Hero's room is OPEN!", skin.GetStyle("boxconfirmation"));
        box.SetBounding(new Rect(BOX_X, BOX_Y, 542, 193));
        heroInfoPane.Add(box);

        GUIStyle textStyle = new GUIStyle(skin.label);
        textStyle.fontSize = 18;
        textStyle.alignment = TextAnchor.MiddleCenter;
        
        GLabel msg = new GLabel("Be Invincible! Visit hero room and hire stronger hero to help you defeat the Evil King!", textStyle);
        msg.SetBounding(new Rect(34, 80, 475, 70));
        box.Add(msg);

        GButton okButton = new GButton("OK", null);
        okButton.SetBounding(new Rect(BOX_X + 190, BOX_Y + 158, 163, 50));
        okButton.SetOnPressed((x) => {
	        		SoundManager.Instance.PlaySFX("ButtonJelly");
            CloseHeroInfoWindow();
        });
        heroInfoPane.Add(okButton);
    }
    
    /// <summary>
    /// Same layout as the hero info pane. OK closes through CloseShopInfoWindow, so the shop button
    /// returns to its menu-panel position.
    /// </summary>
    void InitShopInfoWindow() {
        GUISkin skin = GameGUI.Skin;
        shopInfoPane = new GContainer();
        shopInfoPane.SetBounding(GameGUI.ScreenRect);
        
        int BOX_X = 133;
        int BOX_Y = 112;

        GBox box = new GBox("Shop is OPEN!", skin.GetStyle("boxconfirmation"));
        box.SetBounding(new Rect(BOX_X, BOX_Y, 542, 193));
        shopInfoPane.Add(box);

        GUIStyle textStyle = new GUIStyle(skin.label);
        textStyle.fontSize = 18;
        textStyle.alignment = TextAnchor.MiddleCenter;
        GLabel msg = new GLabel("Congratulations! Now you can buy items from the shop to help you complete the game quicker. Just tap the shop icon on the right part of the screen.", textStyle);
        msg.SetBounding(new Rect(34, 80, 475, 70));
        box.Add(msg);

        GButton okButton = new GButton("OK", null);
        okButton.SetBounding(new Rect(BOX_X + 190, BOX_Y + 158, 163, 50));
        okButton.SetOnPressed((x) => {
	        		SoundManager.Instance.PlaySFX("ButtonJelly");
            CloseShopInfoWindow();
        });
        shopInfoPane.Add(okButton);
    }
    
    /// <summary>
    /// Windows must be closed through these methods rather than by clearing the flag alone, because
    /// the moved menu buttons need their panel coordinates back.
    /// </summary>
    void CloseHeroInfoWindow() {
        showHeroInfoWindow = false;
        ResetHeroButton();
    }

    void CloseShopInfoWindow() {
        showShopInfoWindow = false;
        ResetShopButton();
    }
    
    /// <summary>
    /// Restores the rectangles from InitMenuPanel. It gives the button the home button's enabled
    /// state, which follows EnableAllButtons.
    /// </summary>
    void ResetHeroButton() {
        heroButton.SetBounding(new Rect(8, 23, 60, 60));
        heroButtonLabel.SetBounding(new Rect(0, 87, 74, 17));
        heroButton.Enabled = homeButton.Enabled;
    }

    void ResetShopButton() {
        shopButton.SetBounding(new Rect(8, 293, 60, 60));
        shopButtonLabel.SetBounding(new Rect(0, 357, 74, 17));
        shopButton.Enabled = homeButton.Enabled;
    }
    
    /// <summary>
    /// Created once per visit when a rating request is pending. The pane starts hidden and is
    /// filled by ShowRatePopup.
    /// </summary>
    void InitRateMyApp() {
        GUISkin skin = GameGUI.Skin;
        ratePane = new GContainer();
        ratePane.SetBounding(GameGUI.ScreenRect);
        ratePane.Visible = false;
        
        int BOX_X = 133;
        int BOX_Y = 112;

        rateWindow = new GBox(rateTitleStr, skin.GetStyle("boxconfirmation"));
        rateWindow.SetBounding(new Rect(BOX_X, BOX_Y, 542, 193));
        ratePane.Add(rateWindow);

        GUIStyle textStyle = new GUIStyle(skin.label);
        textStyle.fontSize = 18;
        textStyle.alignment = TextAnchor.MiddleCenter;
        rateContentLabel = new GLabel(rateContentStr, textStyle);
        rateContentLabel.SetBounding(new Rect(34, 80, 475, 70));
        rateWindow.Add(rateContentLabel);

        GUIStyle buttonCancelStyle = new GUIStyle(skin.GetStyle("buttonred"));
        buttonCancelStyle.fontSize = 24;
        rateCancelButton = new GButton("No, thanks", buttonCancelStyle);
        rateCancelButton.SetBounding(new Rect(BOX_X + 44, BOX_Y + 159, 180, 50));
        rateCancelButton.SetOnPressed(OnRateMyApp);
        ratePane.Add(rateCancelButton);

        GUIStyle buttonRateStyle = new GUIStyle(skin.GetStyle("buttongreen"));
        buttonRateStyle.fontSize = 24;
        rateButton = new GButton(rateButtonStr, buttonRateStyle);
        rateButton.SetBounding(new Rect(BOX_X + 306, BOX_Y + 159, 200, 50));
        rateButton.SetOnPressed(OnRateMyApp);
        ratePane.Add(rateButton);
    }

    /// <summary>
    /// Green button: with the rate text it calls SocialManager.RateApp, with the feedback text
    /// SocialManager.ComposeFeedback, and either way the popup closes. Red button: from the rate
    /// text it switches to the feedback text, and from the feedback text it closes the popup.
    /// </summary>
    void OnRateMyApp(GButton b) {
        SoundManager.Instance.PlaySFX("ButtonJelly");
        if (b == rateButton) {
            if (feedbackPopup) {
                SocialManager.ComposeFeedback();
            }
            else {
                SocialManager.RateApp();
            }
            
            CloseRatePopup();
        }
        else {
            if (feedbackPopup) {
                CloseRatePopup();
            }
            else {
                ShowFeedbackPopup();
            }
        }
    }

    void SetRateText(string titleStr, string contentStr, string confirmStr) {
        rateWindow.Text = titleStr;
        rateContentLabel.Text = contentStr;
        rateButton.Text = confirmStr;
    }

    /// <summary>
    /// Sets the texts for the chosen state and then the flags that DrawGUI, Update and OnRateMyApp
    /// read.
    /// </summary>
    void ShowRatePopup(bool feedback) {
        if (feedback) {
            SetRateText(feedbackTitleStr, feedbackContentStr, feedbackButtonStr);
        }
        else {
            SetRateText(rateTitleStr, rateContentStr, rateButtonStr);
        }
        
        ratePopup = true;
        feedbackPopup = feedback;
        ratePane.Visible = true;
    }

    void ShowFeedbackPopup() {
        StartCoroutine(CShowFeedbackPopup());
    }

    /// <summary>
    /// When switching from the rate text, the pane is hidden for 0.2 s while ratePopup stays true,
    /// so the black layer remains. The window then reappears with the feedback text. Otherwise the
    /// feedback text shows at once.
    /// </summary>
    IEnumerator CShowFeedbackPopup() {
        if (ratePopup && !feedbackPopup) {
            ratePane.Visible = false;
            yield return new WaitForSeconds(0.2f);
        }

        ShowRatePopup(true);
    }
    
    /// <summary>
    /// Leaves ratePane.Visible unchanged. DrawGUI stops drawing the pane because ratePopup is
    /// false, and ShowRatePopup makes it visible again.
    /// </summary>
    void CloseRatePopup() {
        feedbackPopup = false;
        ratePopup = false;
    }
    
    /// <summary>
    /// Same waits as the other popups. The static request is cleared only after the popup has been
    /// shown.
    /// </summary>
    IEnumerator ShowRateMyApp() {
        yield return null;
        yield return null;
        while(newLevel[0] || newLevel[1]) {
            yield return null;
        }
        while(!isNoDialog) {
            yield return new WaitForSeconds(0.1f);
        }

        EnableAllButtons(false);
        yield return new WaitForSeconds(0.5f);
        ShowRatePopup(false);
        EnableAllButtons(true);
        showRateMyApp = false;
    }
    
 
	/// <summary>
	/// Assigning proudInfoWindow is what ShowNewLevel checks, so reveals on this visit wait for
	/// this window. Its OK button clears showProudInfoWindow.
	/// </summary>
	void InitProudInfoWindow() {
        GUISkin skin = gameSkin;
        proudInfoWindow = new GBox("Proud Mode is Unlocked", skin.GetStyle("boxselectmode"));
        proudInfoWindow.SetBounding(new Rect(123, 45, 553, 390));

        GUIStyle labelStyle = new GUIStyle(skin.label);
        labelStyle.fontSize = 18;
        
        Texture tex = Resources.Load("UI/tamat_classic_mode") as Texture2D;
        GImage img = new GImage(tex);
        img.SetBounding(new Rect(30, 75, tex.width, tex.height));
        proudInfoWindow.Add(img);
        
        string text = "Want more challenges? Proud mode is available now!\nIncluding: more enemy types, new gameplay modes,\nsecret bosses, and many more!";
        GLabel label = new GLabel(text, labelStyle);
        label.SetBounding(new Rect(60, 230, 470, 65));
        proudInfoWindow.Add(label);

        GButton button = new GButton("OK", null);
        button.SetBounding(new Rect(197, 315, 163, 50));
        button.SetOnPressed((x) => {
	        		SoundManager.Instance.PlaySFX("ButtonJelly");
            showProudInfoWindow = false;
        });
        proudInfoWindow.Add(button);
    }

    #endregion
}
