/*
 * Implements the base sword unit and the combat and action-menu behaviour that KnightClass and
 * HolyKnightClass inherit. The constructor scales the per-level stats by static attack, defense
 * and health modifiers. An attack cycle walks the unit forward from basePos until contact,
 * strikes, then walks it back and snaps it onto basePos. OnTriggerStay2D collects touched enemies
 * and deals the damage. OnTap turns the price, label, handler and confirm tables built in Init
 * into action-window buttons that level the unit up, swap it to a Knight or Warrior, or retire it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwordsmanClass : ArmyClass {
    internal const int PRICE = 200;
    protected static readonly int forwardAnim;
    protected static readonly int backwardAnim;
    protected static readonly int dieAnim;
    private static readonly RuntimeAnimatorController animatorController;
    private static readonly Vector2 COLLIDER_CENTER;
    protected GameObject hpBar;

    private static readonly Status[] STATUS;
    /// <summary>
    /// Enemies gathered for the current strike; ApplyHits clears it after dealing damage.
    /// </summary>
    protected LinkedList<Enemy> hits;
    /// <summary>
    /// When true, enemies touched while a strike is in progress are added to hits as well.
    /// </summary>
    protected bool isArea;
    /// <summary>
    /// False means the current cycle has not struck yet, so the next enemy contact triggers a
    /// strike.
    /// </summary>
    protected bool hasAttack;
    protected string attackSFX = "SwordsmanAttack";
    /// <summary>
    /// The x the unit marches out from and returns to, and the reference point for GetTarget's
    /// range.
    /// </summary>
    protected Vector2 basePos;

    /// <summary>
    /// Shared by every sword unit and its subclasses. The shown code applies them when a unit is
    /// constructed and in each BaseStatus preview, so a later change does not rescale units already
    /// built.
    /// </summary>
    protected static float attackMod = 1.0f;
    protected static float defenseMod = 1.0f;
    protected static float healthMod = 1.0f;


    protected Rigidbody2D body;
    private static readonly string[][] SPRITE_NAMES;

    public SwordsmanClass(Army swordsman, Vector2 basePos, bool hasAttack = true) : base(swordsman) {
        body = swordsman.GetComponent<Rigidbody2D>();
        hpBar = unitTransform.Find("HPBar").gameObject;

        // Scales whatever stat array is set by the time the base constructor returns; HP rounds
        // up, attack and defense truncate. With healthMod and attackMod at 1.5, level 1's 250 HP
        // and 35 attack become 375 and 52.
        for (int i = 0; i < stat.Length; i++) {
            stat[i].baseHP      = Mathf.CeilToInt(healthMod * stat[i].baseHP);
            stat[i].attackPower = (int)(attackMod * stat[i].attackPower);
            stat[i].defense     = (int)(defenseMod * stat[i].defense);
        }

        isArea = false;
        this.hasAttack = hasAttack;
        this.basePos = basePos;
        hits = new LinkedList<Enemy>();

        // Tutorial units get no level 0 defense, which overrides the scaled value.
        if (GameManager.Tutorial) {
            stat[0].defense = 0;
        }
    }

    static SwordsmanClass() {
        forwardAnim  = Animator.StringToHash("ForwardAnimation");
        backwardAnim = Animator.StringToHash("BackwardAnimation");
        dieAnim      = Animator.StringToHash("HitAnimation");
        animatorController = (RuntimeAnimatorController)Resources.Load("Sprites/Character/Swordsman/Swordsman");
        COLLIDER_CENTER = new Vector2(0.75f, 0.45f);

        SPRITE_NAMES = new string[][] {
            new string[] { "btnUpgrade", "btnSales" },
            new string[] { "btnKnight", "btnWarrior", "btnSales" }
        };

        // Level 0 baseHP is PRICE, 200, so the two move together.
        STATUS = new Status[2];
        STATUS[0].baseHP        = PRICE;
        STATUS[0].attackPower   = 30;
        STATUS[0].defense       = 5;
        STATUS[0].speed         = 1.6f;
        STATUS[0].attackDelay   = 2.0f;

        STATUS[1].baseHP        = 250;
        STATUS[1].attackPower   = 35;
        STATUS[1].defense       = 6;
        STATUS[1].speed         = 1.6f;
        STATUS[1].attackDelay   = 2.0f;
    }

    /// <summary>
    /// Level 0 preview using the same rounding as the constructor.
    /// </summary>
    internal static Status BaseStatus {
        get {
            Status s = STATUS[0];
            s.baseHP       = Mathf.CeilToInt(s.baseHP * healthMod);
            s.attackPower  = (int)(s.attackPower      * attackMod);
            s.defense      = (int)(s.defense          * defenseMod);
            return s;
        }
    }

    internal Vector2 BasePosition {
        get { return basePos; }
    }
    internal override int Price { get { return PRICE; } }
    /// <summary>
    /// Negative values clamp to 0; with no getter, reads go through the fields.
    /// </summary>
    internal static float AttackMod {
        set {
            if (value < 0f)
                attackMod = 0f;
            else attackMod = value;
        }
    }

    internal static float DefenseMod {
        set {
            if (value < 0f)
                defenseMod = 0f;
            else defenseMod = value;
        }
    }

    internal static float HealthMod {
        set {
            if (value < 0f)
                healthMod = 0f;
            else healthMod = value;
        }
    }

    protected override string[][] SpriteNames { get { return SPRITE_NAMES; } }

    protected override void Init(Army swordsman) {
        Title = "Swordsman";
        stat = new Status[STATUS.Length];
        for (int i = 0; i < stat.Length; ++i) {
            stat[i] = STATUS[i];
        }
        unitAnimator.runtimeAnimatorController = animatorController;
        unit.GetComponent<BoxCollider2D>().center = COLLIDER_CENTER;

        // Retire shows (int)(100 * 1.5) = 150; the level 1 row has a third button, giving Knight,
        // Warrior and Retire.
        int upgradePrice = 100;
        int retirePrice = (int)(upgradePrice * 1.5);
        prices = new int[][] {
            new int[] { upgradePrice, retirePrice },
            new int[] { 350, 350, retirePrice }
        };

        labelTexts =  new string[][] {
            new string[] { "Upgrade", "Retire" },
            new string[] { "Knight", "Warrior", "Retire" }
        };

        handlers = new GameButton.OnActionEvent[][] {
            new GameButton.OnActionEvent[] {
                TryUpgradeClass,
                Retire
            },
            new GameButton.OnActionEvent[] {
                TryUpgradeKnight,
                TryUpgradeWarrior,
                Retire
            }
        };

        // Confirm actions preview stats: the level 0 upgrade shows stat[1], and the class buttons
        // show the Knight and Warrior BaseStatus; null entries have no preview.
        confirmHandlers = new GameButton.OnActionEvent[][] {
            new GameButton.OnActionEvent[] {
                () => {
                    Status s = stat[1];
                    boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.OTHER);
                    boxClassInfo.ShowOnActionWindow();
                },
                null
            },
            new GameButton.OnActionEvent[] {
                () => {
                    Status s = KnightClass.BaseStatus;
                    boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.OTHER);
                    boxClassInfo.ShowOnActionWindow();
                },
                () => {
                    Status s = WarriorClass.BaseStatus;
                    boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.WARRIOR);
                    boxClassInfo.ShowOnActionWindow();
                },
                null
            }
        };

        // Writes both branches on every call because SPRITE_NAMES is static and shared across
        // instances.
        if (GameManager.Instance.MaxJob == 2) {
            prices[1][0]        = -1;
            prices[1][1]        = -1;
            labelTexts[1][0]    = "Max";
            labelTexts[1][1]    = "Max";
            handlers[1][0]      = CloseActionWindow;
            handlers[1][1]      = CloseActionWindow;
            SPRITE_NAMES[1][0]  = "btnBuletLocked";
            SPRITE_NAMES[1][1]  = "btnBuletLocked";
        } else {
            prices[1][0]        = 350;
            prices[1][1]        = 350;
            labelTexts[1][0]    = "Knight";
            labelTexts[1][1]    = "Warrior";
            handlers[1][0]      = TryUpgradeKnight;
            handlers[1][1]      = TryUpgradeWarrior;
            SPRITE_NAMES[1][0]  = "btnKnight";
            SPRITE_NAMES[1][1]  = "btnWarrior";
        }
    }

    /// <summary>
    /// Picks the first enemy in the unit's row that is more than 0.7 to the right of basePos, else
    /// the boss under the same distance rule but with no row check. With basePos.x at 2, an enemy
    /// at 2.5 gives 1.8 and is skipped, and one at 3 gives 2.3 and is chosen.
    /// </summary>
    protected override Enemy GetTarget() {
        List<Enemy> enemies = GameManager.GetEnemies();
        Enemy target = enemies.Find((Enemy e) =>
                e.Row == unit.Row &&
                e.Position.x - 0.7f > basePos.x);
        if (target == null) {
            target = GameManager.Boss;
            if (target != null) {
                if (target.Position.x - 0.7f <= basePos.x)
                    target = null;
            }
        }
        return target;
    }

    /// <summary>
    /// At zero or less health the body stops, every coroutine on the unit is stopped so that Die is
    /// the only one started here, and the window closes.
    /// </summary>
    internal override void Update() {
        if (unit.Health > 0)
            base.Update();
        else {
            body.velocity = Vector2.zero;
            unit.StopAllCoroutines();
            unit.enabled = false;
            CloseActionWindow();
            unit.StartCoroutine(Die());
        }
    }

    /// <summary>
    /// Marches out from basePos.x only if the body is not already moving left; otherwise it goes
    /// straight to the walk back.
    /// </summary>
    protected override IEnumerator DoAttackCycle(Enemy e) {
        float startX = basePos.x;
        if (body.velocity.x >= 0.0f) {
            hasAttack = false;
            PlayForward();
            // OnTriggerStay2D zeroes the velocity on contact, which ends this wait. If the target
            // disappears first, the cycle ends where the unit stands, without walking back.
            while (body.velocity.x > 0f) {
                if (GetTarget() == null) {
                    body.velocity = Vector2.zero;
                    yield break;
                }
                yield return null;
            }
            // attacking is set by the contact that started the strike; the 0.5 s wait lets the
            // swing play before the flag is cleared.
            if (attacking) {
                SoundManager.Instance.PlaySFX(attackSFX);
                PlayAttack();
                yield return new WaitForSeconds(0.5f);
                attacking = false;
            }
        }
        PlayBackward();
        while (unit.Position.x > startX) {
            // A contact during the walk back zeroes the velocity, so PlayBackward is called again
            // after the swing to resume walking.
            if (attacking) {
                SoundManager.Instance.PlaySFX(attackSFX);
                PlayAttack();
                yield return new WaitForSeconds(0.5f);
                attacking = false;
                PlayBackward();
            }
            else
                yield return null;
        }
        // Frame steps overshoot startX: at speed 1.6 and 0.02 s frames, the last step can pass it
        // by up to 0.032, so x is snapped back and the body stopped.
        Vector3 pos = unit.Position;
        pos.x = startX;
        unit.Position = pos;
        body.velocity = Vector2.zero;
    }

    protected void PlayForward() {
        // Uses the current level's speed and changes only x, so any y velocity is kept.
        Vector2 v = body.velocity;
        v.x = stat[level].speed;
        body.velocity = v;
        unitAnimator.Play(forwardAnim);
    }
    protected void PlayBackward() {
        Vector2 v = body.velocity;
        v.x = -stat[level].speed;
        body.velocity = v;
        unitAnimator.Play(backwardAnim);
    }

    internal override IEnumerator Hit(Unit u) {
        yield break;
    }

    internal override IEnumerator OnTriggerStay2D(Collider2D other) {
        // Ignores Particle colliders and does nothing while idle.
        if (!other.CompareTag("Particle")) {
            if (!idle) {
                if (other.CompareTag("Enemy")) {
                    // Collects an enemy when no strike has happened yet in this cycle, or when an
                    // area strike is in progress; hits.Find keeps each enemy in the list only
                    // once.
                    if (!hasAttack || (attacking && isArea)) {
                        var h = other.GetComponent<Enemy>();
                        if (hits.Find(h) == null)
                            hits.AddLast(h);
                        // The first contact starts the strike, then waits one frame so that, for
                        // area units, other enemies touched in that frame join hits before damage.
                        // Counterable is true only around ApplyHits.
                        if (!hasAttack) {
                            attacking = true;
                            hasAttack = true;
                            yield return null;
                            unit.Counterable = true;
                            ApplyHits();
                            unit.Counterable = false;
                        }
                        // Zeroing the velocity ends the forward wait in DoAttackCycle.
                        body.velocity = Vector2.zero;
                        yield break;
                    }
                }
                // Any other contact while moving forward also halts the march.
                if (body.velocity.x > 0) {
                    body.velocity = Vector2.zero;
                }
            }
        }
    }

    /// <summary>
    /// The null checks skip enemies destroyed since they were collected. Damage uses the current
    /// level's attack power and element, and the list is emptied for the next strike.
    /// </summary>
    private void ApplyHits() {
        foreach (Enemy e in hits) {
            if (e != null)
                e.ApplyDamage(unit, stat[level].attackPower, stat[level].element);
        }
        hits.Clear();
    }

    /// <summary>
    /// Builds one button per sprite name in the current level's row. From the first wave on every
    /// button is live; before it, buttons labelled Heal or priced 0 are locked and only close the
    /// window.
    /// </summary>
    internal override void OnTap(TouchEvent ev) {
        string[][] spriteNames = SpriteNames;

        PlayUIManager pui = PlayUIManager.Instance;

        actionWindow = pui.GetActionWindow(unit);
        actionWindow.SetInfo(Title, unit.UnitName, unit.Health, unit.BaseHealth);
        boxClassInfo = pui.GetBoxClassInfo();

        int buttonCount = spriteNames[level].Length;
        GameLabelButton[] botButtons = actionWindow.Show(buttonCount);

        if (GameManager.WaveNumber > 0) {
            for (int i = 0; i < botButtons.Length; ++i) {
                string         spriteInit    = spriteNames[level][i];
                Sprite[]       sprites       = new Sprite[] { pui.GetSprite(spriteInit), pui.GetSprite(spriteInit + "Selected") };
                GameButton.OnActionEvent handler = handlers[level][i];
                GameButton.OnActionEvent confirm = confirmHandlers[level][i];
                string         text          = labelTexts[level][i];

                // Positive prices are appended as a second line; a negative price marks a locked
                // entry and removes the confirm step.
                if (prices[level][i] > 0) {
                    text += "\n$" + GUIManager.FormatNumber(prices[level][i]);
                }

                botButtons[i].SetSprite(sprites[0], sprites[1]);
                botButtons[i].SetText(text);
                botButtons[i].SetActionListener(handler, confirm);
                botButtons[i].SetLink(null);

                if (prices[level][i] < 0) botButtons[i].RemoveConfirm();
            }

            // During the tutorial upgrade step, the second button is forced to a locked one.
            if (GameManager.Tutorial && TutorialScene.Instance.IsTutorialUpgrade) {
                botButtons[1].SetSprite(
                     pui.GetSprite("btnBuletLocked"),
                     pui.GetSprite("btnBuletLockedSelected"));
                botButtons[1].SetText("Locked");
                botButtons[1].SetActionListener(
                    CloseActionWindow,
                    null);
                botButtons[1].RemoveConfirm();
            }
        }
        else {
            Sprite           sprite            = pui.GetSprite("btnBuletLocked");
            Sprite           spriteSelected    = pui.GetSprite("btnBuletLockedSelected");
            for (int i = 0; i < botButtons.Length; ++i) {
                string labelText = labelTexts[level][i];

                // A Heal button or a zero price, such as the Holy Knight's fly buttons, is locked
                // before the first wave.
                if (labelText.Equals("Heal") || prices[level][i] == 0) {
                    string text = "Locked";
                    botButtons[i].SetSprite(sprite, spriteSelected);
                    botButtons[i].SetText(text);
                    botButtons[i].SetActionListener(
                        CloseActionWindow,
                        null);
                    botButtons[i].SetLink(null);
                    botButtons[i].RemoveConfirm();
                }
                else {
                    string               spriteInit      = spriteNames[level][i];
                    Sprite[]             sprites         = new Sprite[] { pui.GetSprite(spriteInit), pui.GetSprite(spriteInit + "Selected") };
                    GameButton.OnActionEvent               handler         = handlers[level][i];
                    GameButton.OnActionEvent               confirm         = confirmHandlers[level][i];

                    if (prices[level][i] > 0) {
                        labelText += "\n$" + GUIManager.FormatNumber(prices[level][i]);
                    }

                    botButtons[i].SetSprite(sprites[0], sprites[1]);
                    botButtons[i].SetText(labelText);
                    botButtons[i].SetActionListener(
                        handler,
                        confirm);
                    botButtons[i].SetLink(null);

                    if (prices[level][i] < 0) botButtons[i].RemoveConfirm();
                }
            }
        }

        // With tap-to-confirm off, every button acts on the first tap.
        if (!GameSettings.TapToConfirm) {
            for (int i = 0; i < botButtons.Length; ++i) {
                botButtons[i].RemoveConfirm();
            }
        }
    }

    /// <summary>
    /// Charges column 0 of the MaxLevel row. On success a KnightClass takes over the same unit with
    /// its basePos and hasAttack, and army 11 is marked hired only once.
    /// </summary>
    private void TryUpgradeKnight () {
        CloseActionWindow();
        if (UseMoney(prices[MaxLevel][0])) {
            KnightClass knight = new KnightClass(unit, basePos, hasAttack);
            unit.NotifyClassChanged(knight);

            PersonalManager pm = PersonalManager.Instance;
            if (!pm.IsArmyHired(11))
                pm.SetArmyHired(11);
        }
        else {
            SoundManager.Instance.PlaySFX("Failed");
            NotificationBox.Instance.Show("Not enough gold", 1.0f);
        }
    }

    /// <summary>
    /// Same as TryUpgradeKnight but for WarriorClass, using column 1 and army 12.
    /// </summary>
    private void TryUpgradeWarrior () {
        CloseActionWindow();
        if (UseMoney(prices[MaxLevel][1])) {
            WarriorClass warrior = new WarriorClass(unit, basePos, hasAttack);
            unit.NotifyClassChanged(warrior);

            PersonalManager pm = PersonalManager.Instance;
            if (!pm.IsArmyHired(12))
                pm.SetArmyHired(12);
        }
        else {
            SoundManager.Instance.PlaySFX("Failed");
            NotificationBox.Instance.Show("Not enough gold", 1.0f);
        }
    }

    /// <summary>
    /// Levels up within this class for the price in column 0 of the current level's row, and shows
    /// a level-up effect at the unit's position.
    /// </summary>
    protected void TryUpgradeClass() {
        CloseActionWindow();
        if (UseMoney(prices[level][0])) {
            UpgradeClass();
            ParticlePoolManager.Instance.ShowLevelUp(unit.Position);
        }
        else {
            SoundManager.Instance.PlaySFX("Failed");
            NotificationBox.Instance.Show("Not enough gold", 1.0f);
        }
    }

    protected void Retire() {
        CloseActionWindow();
        unit.Retire();
    }

    /// <summary>
    /// Plays the animation hashed from "HitAnimation" for one second before destroying the unit.
    /// </summary>
    protected override IEnumerator Die() {
        unitAnimator.Play(dieAnim);
        yield return new WaitForSeconds(1.0f);
        unit.Destroy();
    }

    internal override void Destroy() { }

    internal override void ShowHPBar(bool show) {
        hpBar.SetActive(show);
    }
}
