/*
 * Defines the Holy Knight tier of the sword line. It keeps the Knight's combat and heal, adds
 * stronger level stats, and adds two buttons that shift the unit 1.0 world units up or down. Init
 * fills the per-level stat, price, label, handler and confirm tables that the inherited OnTap
 * turns into action-window buttons, and turns the two fly buttons into locked entries when MaxJob
 * is 5. A fly runs as a coroutine on the unit and sets isChangeLane, which blocks a second fly and
 * makes contact handling skip until the move ends.
 */
using UnityEngine;
using System.Collections;

public class HolyKnightClass : KnightClass {
    internal const int PRICE = 700;
    private static RuntimeAnimatorController animatorController;
    private static readonly Vector2 COLLIDER_CENTER;
    /// <summary>
    /// True only while StartFly is running; FlyUp, FlyDown and OnTriggerStay2D all check it.
    /// </summary>
    private bool isChangeLane;

    private static readonly Status[] STATUS;
    /// <summary>
    /// Static, so every Holy Knight shares it; Init rewrites columns 2 and 3 on each call to match
    /// the current MaxJob.
    /// </summary>
    private static readonly string[][] SPRITE_NAMES;

    public HolyKnightClass(Army swordsman, Vector2 basePos, bool hasAttack) : base(swordsman, basePos, hasAttack) { }

    static HolyKnightClass() {
        animatorController = (RuntimeAnimatorController)Resources.Load("Sprites/Character/HolyKnight/HolyKnight");
        COLLIDER_CENTER = new Vector2(0.75f, 0.45f);
        SPRITE_NAMES = new string[][] {
            new string[] { "btnUpgrade", "btnSales", "btnSpecialHolyKnightTurun", "btnSpecialHolyKnightNaek" },
            new string[] { "btnHealUnit", "btnSales", "btnSpecialHolyKnightTurun", "btnSpecialHolyKnightNaek" }
        };

        // Level 0 and level 1 stats, indexed by the unit's level; the copies Init puts in stat are
        // then scaled by the Swordsman modifiers in the SwordsmanClass constructor.
        STATUS = new Status[2];
        STATUS[0].baseHP        = 550;
        STATUS[0].attackPower   = 50;
        STATUS[0].defense       = 35;
        STATUS[0].speed         = 1.2f;
        STATUS[0].attackDelay   = 2.0f;

        STATUS[1].baseHP        = 750;
        STATUS[1].attackPower   = 60;
        STATUS[1].defense       = 45;
        STATUS[1].speed         = 1.6f;
        STATUS[1].attackDelay   = 2.0f;
    }

    /// <summary>
    /// Level 0 stats scaled the same way the SwordsmanClass constructor scales a live unit: HP
    /// rounds up, attack and defense truncate. With attackMod 1.25, attack 50 gives 62.5 and
    /// becomes 62, so the preview matches the unit that is bought.
    /// </summary>
    internal static Status BaseStatus {
        get {
            Status s = STATUS[0];
            s.baseHP       = Mathf.CeilToInt(s.baseHP * SwordsmanClass.healthMod);
            s.attackPower  = (int)(s.attackPower      * SwordsmanClass.attackMod);
            s.defense      = (int)(s.defense          * SwordsmanClass.defenseMod);
            return s;
        }
    }

    internal override int Price { get { return PRICE; } }
    public override string Title {
        get {
            // level is zero-based, so level 0 shows "Lv. 1"; at MaxLevel the suffix is "MAX".
            return title + " - " + (level == MaxLevel ? "MAX" : "Lv. " + (level + 1));
        }
        protected set { base.Title = value; }
    }

    protected override string[][] SpriteNames { get { return SPRITE_NAMES; } }

    protected override void Init(Army swordsman) {
        Title = "Holy Knight";
        unitAnimator.runtimeAnimatorController = animatorController;
        unit.GetComponent<BoxCollider2D>().center = COLLIDER_CENTER;

        stat = new Status[STATUS.Length];
        for (int i = 0; i < stat.Length; ++i) {
            stat[i] = STATUS[i];
        }

        // Row index is the level and column index the button: upgrade or heal, retire, fly down,
        // fly up. Columns 2 and 3 are set again below; a price of 0 shows no price text and locks
        // the button while WaveNumber is 0 or less, and -1 also removes the confirm step.
        int holyKnightPrice = 1000;
        int price = 525;
        prices = new int[][] {
            new int[] { holyKnightPrice, price, 0, 0 },
            new int[] { holyKnightPrice, price, 0, 0 }
        };

        labelTexts = new string[][] {
            new string[] { "Upgrade", "Retire", "Fly Down", "Fly Up" },
            new string[] { "Heal", "Retire", "Fly Down", "Fly Up" }
        };

        handlers = new GameButton.OnActionEvent[][] {
            new GameButton.OnActionEvent[] {
                TryUpgradeClass,
                Retire,
                FlyDown,
                FlyUp
            },
            new GameButton.OnActionEvent[] {
                TryHeal,
                Retire,
                FlyDown,
                FlyUp
            }
        };

        // Only the level 0 upgrade button has a confirm action, which previews the level 1 stats;
        // the level 1 row is four nulls.
        confirmHandlers = new GameButton.OnActionEvent[][] {
            new GameButton.OnActionEvent[] {
                () => {
                    Status s = stat[1];
                    boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.HOLYKNIGHT);
                    boxClassInfo.ShowOnActionWindow();
                },
                null,
                null,
                null
            },
            new GameButton.OnActionEvent[4]
        };

        // Both branches write every fly cell, so the shared SPRITE_NAMES always matches the MaxJob
        // that the latest Init saw.
        if (GameManager.Instance.MaxJob == 5) {
            prices[0][2] = -1;
            prices[1][2] = -1;
            prices[0][3] = -1;
            prices[1][3] = -1;

            labelTexts[0][2] = "Locked";
            labelTexts[1][2] = "Locked";
            labelTexts[0][3] = "Locked";
            labelTexts[1][3] = "Locked";

            handlers[0][2] = CloseActionWindow;
            handlers[1][2] = CloseActionWindow;
            handlers[0][3] = CloseActionWindow;
            handlers[1][3] = CloseActionWindow;

            SPRITE_NAMES[0][2] = "btnBuletLocked";
            SPRITE_NAMES[1][2] = "btnBuletLocked";
            SPRITE_NAMES[0][3] = "btnBuletLocked";
            SPRITE_NAMES[1][3] = "btnBuletLocked";
        } else {
            prices[0][2] = 0;
            prices[1][2] = 0;
            prices[0][3] = 0;
            prices[1][3] = 0;

            labelTexts[0][2] = "Fly Down";
            labelTexts[1][2] = "Fly Down";
            labelTexts[0][3] = "Fly Up";
            labelTexts[1][3] = "Fly Up";

            handlers[0][2] = FlyDown;
            handlers[1][2] = FlyDown;
            handlers[0][3] = FlyUp;
            handlers[1][3] = FlyUp;

            SPRITE_NAMES[0][2] = "btnSpecialHolyKnightTurun";
            SPRITE_NAMES[1][2] = "btnSpecialHolyKnightTurun";
            SPRITE_NAMES[0][3] = "btnSpecialHolyKnightNaek";
            SPRITE_NAMES[1][3] = "btnSpecialHolyKnightNaek";
        }
    }

    internal override IEnumerator OnTriggerStay2D(Collider2D other) {
        // While flying, contacts are ignored entirely, so the unit neither strikes nor has its
        // velocity zeroed; otherwise the Swordsman handling runs as a coroutine on the unit and is
        // awaited.
        if (!isChangeLane) yield return unit.StartCoroutine(base.OnTriggerStay2D(other));
    }

    /// <summary>
    /// Allowed only when not already flying and not on the top row. Stops every coroutine on the
    /// unit, including an attack cycle, and clears attacking and hasAttack so a later contact can
    /// start a fresh strike.
    /// </summary>
    private void FlyUp() {
        if (!isChangeLane && unit.Row < TowerManager.Instance.NumTowers - 1) {
            unit.StopAllCoroutines();
            attacking = false;
            hasAttack = false;
            unit.StartCoroutine(StartFly(true));
        }
        else NotificationBox.Instance.Show("Unable to Fly Up", 1.0f);
    }
    /// <summary>
    /// Mirror of FlyUp, with row 0 as the limit.
    /// </summary>
    private void FlyDown() {
        if (!isChangeLane && unit.Row > 0) {
            unit.StopAllCoroutines();
            attacking = false;
            hasAttack = false;
            unit.StartCoroutine(StartFly(false));
        }
        else NotificationBox.Instance.Show("Unable to Fly Down", 1.0f);
    }
    private IEnumerator StartFly(bool up) {
        CloseActionWindow();
        body.velocity = Vector2.zero;
        isChangeLane = true;
        idle = false;
        Idle();

        Vector3 unitPos = unit.Position;
        float startY = unitPos.y;
        float targetY;
        if (up) targetY = unitPos.y + 1.0f;
        else targetY = unitPos.y - 1.0f;

        // The move lasts half a second: t is elapsedTime * 2, and Lerp clamps t to 1, so the last
        // frame lands exactly on targetY. With 0.2 s frames, y moves 0.4, then 0.8, then t is 1.2
        // and y sits the full 1.0 away, which ends the loop.
        float elapsedTime = 0.0f;
        while (elapsedTime < 0.5f) {
            yield return null;
            elapsedTime += Time.deltaTime;
            unitPos.y = Mathf.Lerp(startY, targetY, elapsedTime * 2.0f);
            unit.Position = unitPos;
        }

        // idle becomes true here, so SwordsmanClass.OnTriggerStay2D ignores contacts after landing
        // until idle is cleared again.
        idle = true;
        isChangeLane = false;
    }
}
