/*
 * Shows story dialogs and static messages as an immediate-mode GUI overlay, through a single
 * manager that is created on first use and kept across scene loads. ParseScene turns a delimited
 * string into a DialogScene of linked Dialog steps. ShowDialog enables the component, and
 * RestartDialog sets up each step's actor sprites, speaker name and audio before DialogCoroutine
 * types the text one character at a time. Update and OnTouchEnded move through the steps with
 * NextDialog, and disabling the component after the last step ends the dialog. ShowStaticMessage
 * reuses the same box for a fixed merchant message that takes no input.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Manages dialog messages. This class is a GUI element.
/// </summary>
public class DialogManager : GameGUI
{
    /// <summary>
    /// Wait between typed characters, so a 40-character line takes about 2 seconds to appear in
    /// full.
    /// </summary>
    public const int TEXT_DELAY = 50;   // milliseconds

    /// <summary>
    /// Sprite ids are indexes into actorSprites, in the order Awake loads them. RestartDialog also
    /// uses their ranges to pick the speaker name: 0-4, 5-7, 8-10, 11-12 and 13-16 map to
    /// actorNames 0 to 4.
    /// </summary>
    public const int PRINCESS_LAUGH = 0;
    public const int PRINCESS_WORRY = 1;
    public const int PRINCESS_ANGRY = 2;
    public const int PRINCESS_CRY = 3;
    public const int PRINCESS_SMILE = 4;
    public const int KNIGHT_NORMAL = 5;
    public const int KNIGHT_ANGRY = 6;
    public const int KNIGHT_SMILE = 7;
    public const int EVIL_NORMAL = 8;
    public const int EVIL_LAUGH = 9;
    public const int EVIL_DIE = 10;
    public const int MERCHANT_NORMAL = 11;
    public const int MERCHANT_THANKS = 12;
    public const int TAKO_NORMAL = 13;
    public const int TAKO_LAUGH = 14;
    public const int TAKO_APPEAR = 15;
    public const int TAKO_SHOCK = 16;

    /// <summary>
    /// Scene data format: scenes split by '@', dialogs by ';', fields "bgm|sfx|actors|text", actors
    /// by ',', and each actor as "spriteId:x".
    /// </summary>
    private static readonly char[] sceneSeparator = new char[] { '@' };
    private static readonly char[] dialogSeparator = new char[] { ';' };
    private static readonly char[] elementSeparator = new char[] { '|' };
    private static readonly char[] actorSeparator = new char[] { ',' };
    private static readonly char[] actorElementSeparator = new char[] { ':' };

    private static DialogManager instance;
    /// <summary>
    /// Milliseconds the typing coroutine waits per character. Zero means the current text is fully
    /// shown, and Update checks it to choose between finishing the text and advancing.
    /// </summary>
    private int textDelay;
    /// <summary>
    /// GUI.depth used while drawing: 1 for scene dialogs and 4 for static messages. In Unity's
    /// immediate-mode GUI, lower values draw on top.
    /// </summary>
    private int depth;
    /// <summary>
    /// Static so that the static ParseScene can read sprite widths; it stays null until an instance
    /// has run Awake.
    /// </summary>
    private static Texture[] actorSprites;
    private string[] actorNames;

    private GBox dialogBox;
    private GLabel textBox;

    private DialogScene activeScene;
    private Dialog activeDialog;

    /// <summary>
    /// Parallel arrays: actorRects[i] is the screen rectangle for actors[i], and both are rebuilt
    /// whenever the actors change.
    /// </summary>
    private Dialog.Actor[] actors;
    private Rect[] actorRects;
    private string fullText;

    private Texture2D blackTex;

    /// <summary>
    /// When true, DrawGUI dims everything except the first actor and the dialog box.
    /// </summary>
    private bool blackLayer;

    private GUISkin skin;

    /// <summary>
    /// True for a scene dialog that takes input; false for a static message, which Update ignores.
    /// </summary>
    private bool isDialog;

    /// <summary>
    /// Returns the existing manager, searching the scene only while none is set, or else creates a
    /// new object. AddComponent runs Awake at once, and Awake also sets instance.
    /// </summary>
    internal static DialogManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DialogManager>();
                if (instance == null)
                {
                    GameObject manager = new GameObject("Dialog Manager");
                    instance = manager.AddComponent<DialogManager>();
                }
            }
            return DialogManager.instance;
        }
    }

    public bool IsDone
    {
        // The component is disabled whenever nothing is shown, so a finished or hidden dialog
        // reports done.
        get { return !enabled; }
    }

    /// <summary>
    /// Awake this script (System's method).
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        instance = this;

        // Keeps the manager, its textures and any running dialog across scene loads.
        DontDestroyOnLoad(gameObject);

        // load actors
        actorSprites = new Texture[]
        {
            LoadTexture("princessKetawa"),
            LoadTexture("princessKhawatir"),
            LoadTexture("princessMarah"),
            LoadTexture("princessNangis"),
            LoadTexture("princessSenyum"),
            LoadTexture("knightBiasa"),
            LoadTexture("knightMarah"),
            LoadTexture("knightSenyum"),
            LoadTexture("evilBiasa"),
            LoadTexture("evilKetawa"),
            LoadTexture("evilTewas"),
            LoadTexture("merchantBiasa"),
            LoadTexture("merchantTerimakasih"),
            LoadTexture("takoBiasa"),
            LoadTexture("takoKetawa"),
            LoadTexture("takoMuncul"),
            LoadTexture("takoShock")
        };

        // names
        actorNames = new string[]
        {
            "Rena",
            "Jade Iegor",
            "Evil King",
            "Merchant",
            "Tako"
        };

        // Built here, not in Start, so a manager that the Instance getter has just made can show a
        // dialog at once; it starts hidden, and ShowDialog or ShowStaticMessage enables it.
        Init();
        EndDialog(true);
    }

    private void Start()
    {
        // create black color
        blackTex = new Texture2D(1, 1);
        // A 1x1 texture at 70% opacity, which DrawGUI stretches over ScreenRect as the dim layer.
        blackTex.SetPixel(0, 0, new Color(0, 0, 0, 0.7f));
        blackTex.Apply();
    }

    private void Init()
    {
        skin = GameGUI.Skin;
        // Bottom strip 800 wide and 166 tall, starting at y 314. Its title is replaced by the
        // speaker name or the message title.
        dialogBox = new GBox("Taitoru", skin.GetStyle("boxdialog"));
        dialogBox.SetBounding(new Rect(0, 314, 800, 166));

        // Copies the skin's label style so that the larger font does not change the shared skin.
        GUIStyle newStyle = new GUIStyle(skin.label);
        newStyle.fontSize = 24;
        textBox = new GLabel(string.Empty, newStyle);
        textBox.SetBounding(new Rect(25, 55, 750, 110));
        dialogBox.Add(textBox);
    }

    /// <summary>
    /// A null scene is ignored and leaves the current display as it is. The first step is set up
    /// before the component is enabled, so actors and rects exist before anything is drawn.
    /// </summary>
    public void ShowDialog(DialogScene scene, bool blackLayer = true)
    {
        if (scene != null)
        {
            activeScene = scene;
            activeDialog = activeScene.First;
            RestartDialog();

            this.blackLayer = blackLayer;

            isDialog = true;
            depth = 1;
            EndDialog(false);
        }
    }

    private void NextDialog()
    {
        // Past the last step, Next is null and the whole dialog closes by disabling the component.
        activeDialog = activeDialog.Next;
        if (activeDialog != null)
        {
            RestartDialog();
        }
        else
        {
            EndDialog(true);
        }
    }

    public void Hide()
    {
        enabled = false;
    }

    private void EndDialog(bool end)
    {
        // True hides the manager and false shows it. Update runs only while the component is
        // enabled, and IsDone reads this state.
        enabled = !end;
    }

    private void RestartDialog()
    {
        // set actors
        actors = activeDialog.Actors;
        fullText = activeDialog.Text;

        // Sprite ids above MERCHANT_THANKS (13 to 16) sit at a fixed y of 45. Every other sprite
        // is bottom-aligned, so a sprite 300 pixels tall gets y = ORIGINAL_HEIGHT - 300.
        actorRects = new Rect[actors.Length];
        for (int i = 0; i < actorRects.Length; i++)
        {
            Texture sprite = actorSprites[actors[i].spriteId];
            int y;
            if (actors[i].spriteId > MERCHANT_THANKS) y = 45;
            else y = ORIGINAL_HEIGHT - sprite.height;
            actorRects[i] = new Rect(actors[i].x, y, sprite.width, sprite.height);
        }

        // set speaker name
        int spriteId = actors[0].spriteId;
        int idName;
        if (spriteId < KNIGHT_NORMAL) idName = 0;
        else if (spriteId < EVIL_NORMAL) idName = 1;
        else if (spriteId < MERCHANT_NORMAL) idName = 2;
        else if (spriteId < TAKO_NORMAL) idName = 3;
        else idName = 4;
        dialogBox.Text = actorNames[idName];

        // play sfx and bgm
        if (activeDialog.Bgm.Length > 1)
        {
            SoundManager.Instance.PlayBGM(activeDialog.Bgm, true);
        }
        else if (activeDialog.Bgm.Equals("n"))
        {
            SoundManager.Instance.StopBGM();
        }
        // Any sfx value other than n is played by name.
        if (!activeDialog.Sfx.Equals("n"))
        {
            SoundManager.Instance.PlaySFX(activeDialog.Sfx);
        }

        // Stops the previous step's typing coroutine so that two coroutines never write to textBox
        // at once.
        StopAllCoroutines();
        StartCoroutine(DialogCoroutine());
    }

    /// <summary>
    /// The wait re-reads textDelay every frame. Once input sets it to 0, the inner loop no longer
    /// yields, so the rest of the text is added in that same frame. Setting it to 0 at the end
    /// marks the text as complete.
    /// </summary>
    private IEnumerator DialogCoroutine()
    {
        textDelay = TEXT_DELAY;
        string displayText = string.Empty;
        int idxChar = 0;
        int textLength = fullText.Length;

        Stopwatch stopwatch = new Stopwatch();
        while (idxChar < textLength)
        {
            displayText += fullText[idxChar++];
            textBox.Text = displayText;

            stopwatch.Reset();
            stopwatch.Start();
            while (stopwatch.ElapsedMilliseconds < textDelay)
            {
                yield return null;
            }
        }

        textDelay = 0;
    }

    /// <summary>
    /// Handles input for scene dialogs only. Escape always moves to the next step, even while text
    /// is typing. A new touch first completes the typing text, and only a later touch advances.
    /// Only the first touch is checked.
    /// </summary>
    private void Update()
    {
        if (isDialog)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (textDelay > 0)
                {
                    textDelay = 0;
                }
                NextDialog();
            }
            else if (Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];
                if (touch.phase == TouchPhase.Began)
                {
                    if (textDelay > 0)
                    {
                        textDelay = 0;
                    }
                    else
                    {
                        NextDialog();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the other actors from last to second, then the dim layer over them, then the speaker
    /// and the box on top, so only the speaker stays bright when blackLayer is set.
    /// </summary>
    protected override void DrawGUI()
    {
        GUI.depth = depth;

        for (int i = actors.Length - 1; i > 0; i--)
        {
            GUI.DrawTexture(actorRects[i], actorSprites[actors[i].spriteId]);
        }

        if (blackLayer)
        {
            GUI.DrawTexture(ScreenRect, blackTex);
        }

        GUI.DrawTexture(actorRects[0], actorSprites[actors[0].spriteId]);
        dialogBox.Draw();
    }

    private static Texture LoadTexture(string name)
    {
        // Loads from the Resources folder UI/Story; a missing file gives null.
        return Resources.Load<Texture2D>("UI/Story/" + name);
    }

    /// <summary>
    /// Makes one scene per '@'-separated piece, in order. An empty piece, for example after a
    /// trailing '@', has no '|' fields for ParseScene to read, so the data must not end with '@'.
    /// </summary>
    public DialogScene[] ParseScenes(string scenesData)
    {
        DialogScene[] scenes = null;

        // split scenes
        string[] sceneArray = scenesData.Split(sceneSeparator);
        scenes = new DialogScene[sceneArray.Length];

        // create each scene
        for (int i = 0; i < sceneArray.Length; i++)
        {
            scenes[i] = ParseScene(sceneArray[i]);
        }

        return scenes;
    }

    /// <summary>
    /// Needs actorSprites already loaded by Awake. Each ';' piece must have at least four '|'
    /// fields (bgm, sfx, actors, text); fewer throws IndexOutOfRangeException, and a '|' inside the
    /// text cuts the text short. For example, "-|n|0:120,5:r|Hi" keeps the music, plays no sfx,
    /// puts sprite 0 at x 120 and sprite 5 against the right edge, and shows Hi with sprite 0 as
    /// the speaker.
    /// </summary>
    public static DialogScene ParseScene(string sceneData)
    {
        DialogScene scene = new DialogScene();

        // split dialogs
        string[] dialogArray = sceneData.Split(dialogSeparator);

        // process elements
        for (int i = 0; i < dialogArray.Length; i++)
        {
            string[] element = dialogArray[i].Split(elementSeparator);
            string bgm = element[0];
            string sfx = element[1];
            string[] actorData = element[2].Split(actorSeparator);

            Dialog.Actor[] actors = new Dialog.Actor[actorData.Length];
            for (int j = 0; j < actorData.Length; j++)
            {
                string[] actorFields = actorData[j].Split(actorElementSeparator);
                // The sprite id must be an integer. The x field is either a pixel position, l for
                // the left edge (0), or any other word for right alignment at ORIGINAL_WIDTH minus
                // the sprite width.
                int idx = int.Parse(actorFields[0]);
                int x;
                if (!int.TryParse(actorFields[1], out x))
                {
                    if (actorFields[1].Equals("l")) x = 0;
                    else x = ORIGINAL_WIDTH - actorSprites[idx].width;
                }
                actors[j] = new Dialog.Actor(idx, x);
            }
            string text = element[3];

            scene.AddDialog(new Dialog(actors, text, bgm, sfx));
        }

        return scene;
    }

    /// <summary>
    /// Accepts only the merchant sprites (ids 11 and 12); any other id returns without showing
    /// anything. The sprite is right-aligned at the top and the text appears at once with no
    /// typing. With isDialog false, no input dismisses the message; Hide or a new ShowDialog
    /// replaces it.
    /// </summary>
    public void ShowStaticMessage(string title, string displayText, int spriteId, bool blackLayer = false)
    {
        if (spriteId < MERCHANT_NORMAL || spriteId > MERCHANT_THANKS)
            return;

        Texture sprite = actorSprites[spriteId];
        actors = new Dialog.Actor[] 
        { 
            new Dialog.Actor(spriteId, ORIGINAL_WIDTH - sprite.width) 
        };

        actorRects = new Rect[] 
        { 
            new Rect(actors[0].x, 0, sprite.width, sprite.height) 
        };

        dialogBox.Text = title;
        textBox.Text = displayText;

        this.blackLayer = blackLayer;

        isDialog = false;
        depth = 4;
        EndDialog(false);
    }

    /// <summary>
    /// Advances a running scene dialog; unlike Update, it goes straight to the next step even while
    /// text is still typing.
    /// </summary>
    private void OnTouchEnded(TouchEvent ev)
    {
        if (enabled)
        {
            if (isDialog)
            {
                NextDialog();
            }
        }
    }
}
