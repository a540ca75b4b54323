/*
 * Builds and drives the in-game bar of ten buttons, in this index order: barrack, swordsman, four
 * princess spells, hero, inventory, fast forward and pause. Init creates every button locked, then
 * enables a starting subset based on tutorial, no-melee and tako-challenge rules, and other code
 * later calls UnlockButton, UnlockAllButtons or DisableButton. The arrays handlers, buttonSprites
 * and initialButtonStates share those indices. Buttons 2 to 6 also carry cooldown overlays, driven
 * by ShowDelay, SetDelayText and RemoveDelay with indices 0 to 4.
 */
using UnityEngine;

public class PlayBox : MonoBehaviour
{
    /// <summary>
    /// Button indices within the bar.
    /// </summary>
    internal const int CREATE_BARRACK = 0, CREATE_SWORDSMAN = 1, BLAST = 2, INVENTORY = 7;
    /// <summary>
    /// Which buttons this level allows at all; UnlockAllButtons enables only these.
    /// </summary>
    private bool[] initialButtonStates;
    private Transform boxTransform;
    private BoxCollider2D boxCollider;

    private PanelButton[] buttons;
    private string[] buttonSprites;

    private InventoryBox inventory;

    private GameButton.OnActionEvent[] handlers;
    private GameObject[] delayLayer;
    private GameObject[] delayTextObject;
    private TextMesh[] delayText;

    private GameObject levelBox;
    private TextMesh levelText;

    private PlayUIManager playUI;

    private void Awake()
    {
        boxTransform = GetComponent<Transform>();
        boxCollider = GetComponent<BoxCollider2D>();

        // Unity calls Start only once the component is enabled, so setup waits until other code
        // enables it.
        enabled = false;
    }

    private void Start()
    {
        playUI = Singleton<PlayUIManager>.Instance;

        Init();

        Singleton<InputManager>.Instance.AddTapOtherHandler(OnTap);
    }
    
    private void Init()
    {
        Princess princess = GameManager.Princess;
        Hero hero = GameManager.GameHero;

        // The tutorial allows only pause (index 9) at first.
        if(GameManager.Tutorial)
        {
            initialButtonStates = new[] {false, false, false, false, false, false, false, false, false, true};
        }
        else
        {
            initialButtonStates = new[] {true, true, true, princess.MeteorUnlocked, princess.HealUnlocked, princess.MjolnirUnlocked, hero != null, true, true, true};
        }

        // The hero slot starts null and gets the hero's action below only when a hero exists.
        handlers = new GameButton.OnActionEvent[] {
            Singleton<TowerManager>.Instance.ShowBarrackSelectors, 
            Singleton<GameManager>.Instance.ShowSwordsmanSelectors, 
            princess.CastWindBlast,
            princess.CastMeteor,
            princess.CastHealWind,
            princess.CastMjolnir,
            null,
            ShowInventoryBox,
            ToggleFastForward,
            Pause
        };

        string heroButtonSprite = "btnLocked";

        // Any hero that is neither melee nor archer gets the mage sprite.
        if (initialButtonStates[6])
        {
            handlers[6] = hero.DoAction;
            if (hero is HeroMelee)
            {
                heroButtonSprite = "btnHeroKnight";
            }
            else if (hero is HeroArcher)
            {
                heroButtonSprite = "btnHeroArcher";
            }
            else
            {
                heroButtonSprite = "btnHeroMage";
            }
        }

        buttonSprites = new[] { "btnBarrack", "btnSwordman", "btnWindBlast", "btnMeteor", "btnHeal", "btnMyolnir", heroButtonSprite, "btnInventory", "btnFastForward", "btnOptions" };

        // Spells 3 to 5 and the hero button become inert locked slots when unavailable, so a later
        // UnlockButton still shows them locked and does nothing on tap.
        for (int i = 3; i < 7; i++)
        {
            if (!initialButtonStates[i])
            {
                buttonSprites[i] = "btnLocked";
                handlers[i] = null;
            }
        }

        buttons = new PanelButton[10];

        Transform[] transforms = new Transform[buttons.Length];
        // Every button starts with the locked sprite and no listener; the children must be named
        // Button0 to Button9.
        for (int i = 0; i < handlers.Length; i++)
        {
            transforms[i] = boxTransform.Find("Button" + i);
            buttons[i] = new PanelButton(transforms[i].gameObject, playUI.GetSprite("btnLocked"), playUI.GetSprite("btnLockedSelected"));
            buttons[i].SetActionListener(null);
        }

        // By default only barrack and swordsman start live; no-melee shrinks this to barrack
        // alone.
        int start = 0;
        int end = 2;

        if (Singleton<GameManager>.Instance.NoMelee)
        {
            initialButtonStates[CREATE_SWORDSMAN] = false;
            end--;
        }

        // The tako challenge drops the barrack and makes every allowed button from index 2 on live
        // at once.
        if(GameManager.TakoChallenge)
        {
            initialButtonStates[CREATE_BARRACK] = false;
            start = 2;
            end = buttons.Length;
        }

        for (int i = start; i < end; i++)
        {
            if (initialButtonStates[i])
            {
                buttons[i].SetSprite(playUI.GetSprite(buttonSprites[i]), playUI.GetSprite(buttonSprites[i] + "Selected"));
                buttons[i].SetActionListener(handlers[i]);
            }
        }

        // Pause is wired here whatever the flags say.
        buttons[9].SetSprite(playUI.GetSprite(buttonSprites[9]), playUI.GetSprite(buttonSprites[9] + "Selected"));
        buttons[9].SetActionListener(handlers[9]);

        delayLayer = new GameObject[5];
        delayTextObject = new GameObject[delayLayer.Length];
        delayText = new TextMesh[delayLayer.Length];

        int dIdx = 0;
        // Buttons 2 to 6 map to delay indices 0 to 4, so delay 4 belongs to the hero button.
        for (int i = 2; i < 7; i++)
        {
            delayLayer[dIdx] = transforms[i].Find("BlackLayer").gameObject;

            delayTextObject[dIdx] = transforms[i].Find("DelayText").gameObject;
            delayTextObject[dIdx].GetComponent<MeshRenderer>().sortingOrder = -9;

            delayText[dIdx] = delayTextObject[dIdx].GetComponent<TextMesh>();

            dIdx ++;
        }

        Transform levelTransform = transforms[6].Find("LevelBox");

        levelBox = levelTransform.gameObject;

        levelText = levelTransform.Find("LevelText").GetComponent<TextMesh>();
        levelText.GetComponent<MeshRenderer>().sortingOrder = -9;
        // Hidden until UnlockAllButtons or RemoveDelay(4) shows it.
        levelBox.SetActive(false);
    }

    private void Pause()
    {
        Singleton<GameManager>.Instance.Pause(true);
    }

    private void OnTap(TouchEvent ev)
    {
        // A consumed tap inside the bar closes all open play UI, except a tap on an active hero
        // button.
        if (ev.Consumed && boxCollider.OverlapPoint(ev.WorldPos))
        {
            if (initialButtonStates[6] && buttons[6].Contains(ev.WorldPos))
            {
                return;
            }

            Singleton<PlayUIManager>.Instance.CloseAllPlayUI();
        }
    }

    internal void UnlockButton(int buttonIdx)
    {
        buttons[buttonIdx].SetSprite(playUI.GetSprite(buttonSprites[buttonIdx]), playUI.GetSprite(buttonSprites[buttonIdx] + "Selected"));
        buttons[buttonIdx].SetActionListener(handlers[buttonIdx]);
    }

    /// <summary>
    /// Shows the button's real sprite but removes its action.
    /// </summary>
    internal void DisableButton(int buttonIdx)
    {
        buttons[buttonIdx].SetSprite(playUI.GetSprite(buttonSprites[buttonIdx]), playUI.GetSprite(buttonSprites[buttonIdx] + "Selected"));
        buttons[buttonIdx].SetActionListener(null);
    }

    internal void UnlockAllButtons()
    {
        PlayUIManager playUIMgr = Singleton<PlayUIManager>.Instance;
        for (int i = 0; i < buttons.Length; i++)
        {
            if (initialButtonStates[i])
            {
                buttons[i].SetSprite(playUIMgr.GetSprite(buttonSprites[i]), playUIMgr.GetSprite(buttonSprites[i] + "Selected"));
                buttons[i].SetActionListener(handlers[i]);
            }
        }

        if(initialButtonStates[6])
        {
            levelText.text = GameManager.GameHero.Level.ToString();
            levelBox.SetActive(true);
        }
    }

    internal void ShowDelay(int delayIdx)
    {
        delayLayer[delayIdx].SetActive(true);
        delayTextObject[delayIdx].SetActive(true);
        // The hero's cooldown hides its level badge.
        if (delayIdx == 4)
        {
            levelBox.SetActive(false);
        }
    }

    internal void SetLevelText(int lv)
    {
        // Only single digits 0 to 9 are shown; other values leave the old text.
        if(lv >= 0 && lv <= 9)
        {
            levelText.text = lv.ToString();
        }
    }

    internal void SetDelayText(int delayIdx, int delay)
    {
        delayText[delayIdx].text = string.Empty + delay;
    }

    internal void RemoveDelay(int delayIdx)
    {
        if (delayLayer[delayIdx].activeSelf)
        {
            delayLayer[delayIdx].SetActive(false);
            delayTextObject[delayIdx].SetActive(false);
        }
        if (delayIdx == 4)
        {
            levelBox.SetActive(true);
        }
    }

    internal void ToggleFastForward()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.ToggleFastForward();

        PlayUIManager playUIMgr = Singleton<PlayUIManager>.Instance;
        string btnSprite;
        // While fast forward is on, the button shows the normal-speed sprite.
        if(gameManager.FastForward)
        {
            btnSprite = "btnNormalSpeed";
        }
        else
        {
            btnSprite = buttonSprites[8];
        }
        buttons[8].SetSprite(playUIMgr.GetSprite(btnSprite), playUIMgr.GetSprite(btnSprite + "Selected"));
    }

    internal void SetEnabled(bool enabled)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetTouchEnabled(enabled);
        }
    }

    private void ShowInventoryBox()
    {
        // Turns off touch on every bar button while the inventory is open.
        SetEnabled(false);

        if (inventory == null)
        {
            // The box is created once, on first open, and reused after that.
            inventory = GameManager.CreateObject("PlayUI/InventoryBox").GetComponent<InventoryBox>();
            inventory.Parent = this;
        }
        inventory.SetActive(true);
    }

    internal void HideInventory()
    {
        // Requires the box to exist; ShowInventoryBox creates it.
        inventory.Hide();
    }

    internal bool InventoryShown
    {
        get
        {
            return inventory != null && inventory.IsActive;
        }
    }
}
