/*
 * Controls a mage unit that casts four cooldown-limited skills (Wind Blast, Meteor, Heal Wind and
 * Mjolnir). In tap-based play, tapping it opens an action window and a button ring whose four
 * slots are filled from the handler and sprite arrays built in Awake. A cast runs a coroutine that
 * marks the unit busy, starts a per-skill countdown that greys out the matching slot, plays the
 * effect and then returns to idle. Tapping a skill that is still cooling down opens a paid offer
 * that can clear the countdown. In TakoChallenge mode, holding a touch inside the game area fires
 * repeated magic bolts from Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class Princess : Unit {
    /// <summary>
    /// Number of meteors spawned per Meteor cast; OnMeteorDie compares its count against this to
    /// know when the last one has gone.
    /// </summary>
    internal const int METEOR_NUMBER = 11;
    /// <summary>
    /// Default cooldowns in seconds, since each countdown loop waits one second per step; Awake
    /// uses shorter values when the fourth upgrade is owned.
    /// </summary>
    const int WINDBLAST_DELAY = 15;
    const int METEOR_DELAY = 30;
    const int HEAL_DELAY = 45;
    const int MJOLNIR_DELAY = 60;
    /// <summary>
    /// Attack power given to each meteor and to the Mjolnir projectile.
    /// </summary>
    const int METEOR_POWER = 100;
    const int MJOLNIR_POWER = 200;

    SpriteRenderer bgRenderer;
    /// <summary>
    /// Animator state hashes are computed once and shared by all instances, so Play does not hash
    /// the names every cast.
    /// </summary>
    static readonly int idleAnim = Animator.StringToHash("IdleAnimation");
    static readonly int chantAnim = Animator.StringToHash("ChantAnimation");
    static readonly int attackAnim = Animator.StringToHash("AttackAnimation");

    private Animator princessAnimator;
    private GameObject mjolnir;
    private Transform mjolnirTransform;
    private GameObject windBlast;
    private Transform windTransform;
    private ActionWindow actionWindow;
    private ButtonRing ring;
    private Status stat;

    /// <summary>
    /// Cooldown lengths in seconds chosen in Awake; the countdown coroutines copy them into the
    /// matching *DelayLeft field.
    /// </summary>
    private int windBlastDelay;
    private int meteorDelay;
    private int healWindDelay;
    private int mjolnirDelay;
    private bool meteorUnlocked;
    private bool healUnlocked;
    private bool mjolnirUnlocked;

    private string[] spriteNames;
    private string[] labelTexts;
    protected GameButton.OnActionEvent[] handlers;
    private GameManager gameManager;
    private InputManager inputManager;
    private SoundManager soundManager;

    /// <summary>
    /// True when no cast or attack is running; casts, attacks and Update all check it before
    /// starting anything.
    /// </summary>
    private bool idle;
    /// <summary>
    /// Set while a skill's countdown runs; a cast request on a delayed skill goes to its Bypass
    /// coroutine instead.
    /// </summary>
    private bool delayWindBlast;
    private bool delayMeteor;
    private bool delayMjolnir;
    private bool delayHealWind;
    /// <summary>
    /// Seconds left on each countdown, shown on the buttons and multiplied by 125 to price a
    /// bypass.
    /// </summary>
    private int windBlastDelayLeft;
    private int meteorDelayLeft;
    private int mjolnirDelayLeft;
    private int healDelayLeft;
    /// <summary>
    /// Count of meteors from the current cast that have reported their end through OnMeteorDie.
    /// </summary>
    private int meteorHits;
    private SpriteRenderer blackLayerRenderer;
    private Transform specialCutscene;
    private SpriteRenderer specialCutsceneRenderer;
    private Transform specialSkillFXTransform;

    private Tower assignedTower;

    /// <summary>
    /// State shared by every ChangeBackground call, so a newer call can retarget a fade that is
    /// already running.
    /// </summary>
    private bool bgTransition;
    private float elapsedTime;
    private float toAlpha;

    /// <summary>
    /// Health and defense come from the stat block set in Awake.
    /// </summary>
    internal override int BaseHealth {
        get { return stat.baseHP; }
    }

    internal override int Defense {
        get { return stat.defense; }
    }

    /// <summary>
    /// Hits end immediately with no effect, so this unit never loses health here; the action window
    /// shows the assigned tower's health instead.
    /// </summary>
    internal override IEnumerator Hit(Unit u, GameEnum.AttackType element) {
        yield break;
    }

    internal override string Title {
        get { return "Princess"; }
    }

    internal bool MeteorUnlocked {
        get { return meteorUnlocked; }
    }

    internal bool HealUnlocked {
        get { return healUnlocked; }
    }

    internal bool MjolnirUnlocked {
        get { return mjolnirUnlocked; }
    }

    /// <summary>
    /// Sets fixed stats and builds the four slot arrays from the saved upgrade states; slot order
    /// is 0 Wind Blast, 1 Meteor, 2 Mjolnir, 3 Heal Wind.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        unitName = "Rena";
        unitType = TYPE_MAGE;

        princessAnimator = GetComponent<Animator>();

        stat.baseHP = 400;
        stat.attackPower = 500;
        stat.defense = 4;
        stat.element = GameEnum.AttackType.FIRE;
        stat.speed = 3;
        stat.attackDelay = 0.1f;

        idle = true;

        PersonalManager pMgr = PersonalManager.Instance;
        // Index 0 unlocks Meteor, 1 Heal Wind, 2 Mjolnir, and 3 shortens every cooldown by a fifth
        // (for example 15 s becomes 12 s and 60 s becomes 48 s).
        bool[] upgrades = pMgr.GetUpgradeStates(PersonalManager.UPGRADE_PRINCESS);
        meteorUnlocked = upgrades[0];
        healUnlocked = upgrades[1];
        mjolnirUnlocked = upgrades[2];
        if (upgrades[3]) {
            windBlastDelay = 12;
            meteorDelay = 24;
            healWindDelay = 36;
            mjolnirDelay = 48;
        } else {
            windBlastDelay = WINDBLAST_DELAY;
            meteorDelay = METEOR_DELAY;
            healWindDelay = HEAL_DELAY;
            mjolnirDelay = MJOLNIR_DELAY;
        }

        labelTexts = new string[4];
        spriteNames = new string[4];
        handlers = new GameButton.OnActionEvent[4];

        labelTexts[0] = "Wind Blast";
        spriteNames[0] = "btnWindBlastBulet";
        handlers[0] = CastWindBlast;
        // idx marks the first slot to fill as locked; it starts at 4, so nothing is locked when
        // Meteor and Heal Wind are both unlocked.
        int idx = labelTexts.Length;

        if (meteorUnlocked) {
            labelTexts[1] = "Meteor";
            spriteNames[1] = "btnMeteorBulet";
            handlers[1] = CastMeteor;

            // Heal Wind is only offered when Meteor is unlocked, and Mjolnir only when Heal Wind
            // is, so the unlocks take effect as a chain.
            if (healUnlocked) {
                labelTexts[3] = "Heal Wind";
                spriteNames[3] = "btnHealBulet";
                handlers[3] = CastHealWind;

                if (mjolnirUnlocked) {
                    labelTexts[2] = "Mjolnir";
                    spriteNames[2] = "btnMyolnirBulet";
                    handlers[2] = CastMjolnir;
                } else {
                    labelTexts[2] = "Locked";
                    spriteNames[2] = "btnBuletLocked";
                    handlers[2] = HideAllPlayUI;
                }
            } else {
                // Meteor unlocked without Heal Wind locks slots 2 and 3 in the loop below,
                // whatever the Mjolnir flag says.
                idx = 2;
            }
        } else {
            // Without Meteor, every slot from 1 upward is locked, leaving Wind Blast as the only
            // skill.
            idx = 1;
        }

        // Locked slots get the locked sprite and a handler that only closes the menus.
        for (int i = idx; i < labelTexts.Length; i++) {
            labelTexts[i] = "Locked";
            spriteNames[i] = "btnBuletLocked";
            handlers[i] = HideAllPlayUI;
        }
    }

    /// <summary>
    /// Looks up the skill background renderer and the managers, then picks the input scheme for the
    /// mode.
    /// </summary>
    protected override void Start() {
        base.Start();
        bgRenderer = GameObject.Find("BGSkill").GetComponent<SpriteRenderer>();
        gameManager = Singleton<GameManager>.Instance;
        inputManager = Singleton<InputManager>.Instance;
        soundManager = Singleton<SoundManager>.Instance;

        // TakoChallenge uses raw touch tracking and enables the component so Update can fire
        // attacks; other modes use tap menus and disable Update.
        if (GameManager.TakoChallenge) {
            inputManager.AddTouchBeganHandler(OnTouchBegan);
            inputManager.AddTouchMovedHandler(OnTouchMoved);
            inputManager.AddTouchEndedHandler(OnTouchEnded);
            enabled = true;
        } else {
            inputManager.AddTapPlayHandler(OnTap);
            enabled = false;
        }
    }

    /// <summary>
    /// Closes the menus first; while a cast is running the request is dropped, and while the skill
    /// is cooling down a bypass offer is shown instead.
    /// </summary>
    internal void CastWindBlast() {
        HideAllPlayUI();

        if (idle) {
            if (!delayWindBlast) {
                StartCoroutine(StartCastWindBlast());
                gameManager.OnWindBlast();
            } else {
                StartCoroutine(BypassWindBlastDelay());
            }
        }
    }

    internal void CastMeteor() {
        HideAllPlayUI();

        if (idle) {
            if (!delayMeteor) {
                StartCoroutine(StartCastMeteor());
                gameManager.OnMeteor();
            } else {
                StartCoroutine(BypassMeteorDelay());
            }
        }
    }

    internal void CastHealWind() {
        HideAllPlayUI();

        if (idle) {
            if (!delayHealWind) {
                StartCoroutine(StartCastHeal());
                gameManager.OnHealWind();
            } else {
                StartCoroutine(BypassHealWindDelay());
            }
        }
    }

    internal void CastMjolnir() {
        HideAllPlayUI();

        if (idle) {
            if (!delayMjolnir) {
                StartCoroutine(PreMjolnir());
                gameManager.OnMjolnir();
            } else {
                StartCoroutine(BypassMjolnirDelay());
            }
        }
    }

    private IEnumerator StartCastWindBlast() {
        idle = false;
        // Started by name so BypassWindBlastDelay can stop it with StopCoroutine by the same name.
        StartCoroutine("CountWindBlastDelay");
        StartCoroutine(ChangeBackground(1f));

        // Waits for the 0.3 s chant before the effect appears.
        yield return StartCoroutine(StartCast());
            
        Idle();
        Singleton<SoundManager>.Instance.PlaySFX("WindBlast");
        Transform windBlast = ParticlePoolManager.Instance.GetWindBlast();
        // Places the effect offset from the unit by its collider size.
        Vector2 pos = Position + unitCollider.size;
        windBlast.position = new Vector3(pos.x, pos.y, 0);
        windBlast.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        List<Enemy> enemies = GameManager.GetEnemies();
        List<Enemy> melees = new List<Enemy>(enemies.Count);

        // Only melee enemies are frozen and pushed back 12; they stay in a separate list so
        // exactly those can be resumed after 0.5 s.
        foreach (Enemy e in enemies) {
            if (e != null && e is EnemyMelee) {
                e.FreezeUpdate();
                e.Knockback(12);
                melees.Add(e);
            }
        }

        Boss boss = GameManager.Boss;

        if (boss != null) {
            boss.Knockback(12);
        }

        yield return new WaitForSeconds(0.5f);

        // Null checks cover enemies removed while frozen.
        foreach (Enemy e in melees) {
            if (e != null) {
                e.ResumeUpdate();
            }
        }

        // The whole cast takes about 0.3 + 0.1 + 0.5 + 0.6 = 1.5 s before the background fades
        // back and the unit is idle again.
        yield return new WaitForSeconds(0.6f);
        windBlast.gameObject.SetActive(false);
        StartCoroutine(ChangeBackground(0f));
        idle = true;
    }

    /// <summary>
    /// The background is not faded back here; OnMeteorDie does that once every meteor has reported
    /// its end.
    /// </summary>
    private IEnumerator StartCastMeteor() {
        idle = false;
        StartCoroutine("CountMeteorDelay");
        StartCoroutine(ChangeBackground(1f));

        yield return StartCoroutine(StartCast());

        Idle();
        // Reset before spawning so the count matches only this cast's meteors.
        meteorHits = 0;
        float x = 1f;
        float y = 8.2f;

        // Eleven meteors start at y 8.2 and x = 1, 2 … 11, one every 0.3 s, so spawning takes
        // about 3.3 s.
        for (int i = 0; i < METEOR_NUMBER; i++) {
            Meteor m = ParticlePoolManager.Instance.GetMeteor();
            m.SetAttr(this,
                      METEOR_POWER,
                      GameEnum.AttackType.FIRE,
                      Enemy.NONE);
            m.Position = new Vector3(x, y, 0);
            m.SetOnMeteorDie(OnMeteorDie);
            m.gameObject.SetActive(true);
            x++;

            yield return new WaitForSeconds(0.3f);
        }

        idle = true;
    }

    /// <summary>
    /// Heals each living tower and barracks in turn, moving the single heal effect to each and
    /// waiting 0.4 s between them, then refills melee units and the hero.
    /// </summary>
    private IEnumerator StartCastHeal() {
        idle = false;
        StartCoroutine("CountHealWindDelay");
        StartCoroutine(ChangeBackground(1f));

        yield return StartCoroutine(StartCast());

        Idle();

        Transform healWind = ParticlePoolManager.Instance.GetHealWind();
        healWind.gameObject.SetActive(true);

        Tower[] targets = Singleton<TowerManager>.Instance.GetTowers();

        // Towers are visited from the last array entry to the first; only non-null towers with
        // health above zero are reset.
        for (int i = targets.Length - 1; i >= 0; i--) {
            if (targets[i] != null && targets[i].Health > 0) {
                soundManager.PlaySFX("PrincessHeal");
                Vector3 pos = targets[i].Position;
                // The effect sits 0.44 to the right of each target.
                pos.x += 0.44f;
                healWind.position = pos;
                targets[i].Reset();
                yield return new WaitForSeconds(0.4f);
            }
        }

        // Barracks are visited from first to last, with the same 0.4 s step per living barracks.
        targets = Singleton<TowerManager>.Instance.GetBarracks();

        for (int i = 0; i < targets.Length; i++) {
            if (targets[i] != null && targets[i].Health > 0) {
                soundManager.PlaySFX("PrincessHeal");
                Vector3 pos = targets[i].Position;
                pos.x += 0.44f;
                healWind.position = pos;
                targets[i].Reset();
                yield return new WaitForSeconds(0.4f);
            }
        }

        List<Army> melees = GameManager.GetMelees();

        // One heal sound for the whole melee group, played when the list is non-empty, even if
        // none of its units is alive.
        if (melees.Count > 0) {
            soundManager.PlaySFX("PrincessHeal");
        }

        // Living melee units are set straight to full health; dead ones are skipped.
        foreach (Army a in melees) {
            if (a != null && a.Health > 0) {
                a.Health = a.BaseHealth;
            }
        }

        Unit hero = GameManager.GameHero;

        if (hero != null && hero.Health > 0) {
            soundManager.PlaySFX("PrincessHeal");
            hero.Health = hero.BaseHealth;
        }

        healWind.gameObject.SetActive(false);
        StartCoroutine(ChangeBackground(0f));
        idle = true;
    }

    /// <summary>
    /// Plays the Mjolnir cut-in and then the cast itself; the countdown only starts inside
    /// StartCastMjolnir, after the cut-in.
    /// </summary>
    private IEnumerator PreMjolnir() {
        // The cut-in objects are created on the first use and kept inactive between uses.
        if (specialCutscene == null) {
            GameObject o = GameManager.CreateObject("PlayUI/CutscenePrincess");
            specialCutscene = o.GetComponent<Transform>();
            specialCutsceneRenderer = o.GetComponent<SpriteRenderer>();
            o.SetActive(false);
            o = GameManager.CreateObject("PlayUI/BlackLayer");
            blackLayerRenderer = o.GetComponent<SpriteRenderer>();
            o.SetActive(false);
            o = GameManager.CreateObject("Particles/SpecialSkillFX");
            specialSkillFXTransform = o.GetComponent<Transform>();
            o.SetActive(false);
        }

        // Marked busy before the animation so no other cast or attack can start during the cut-in.
        idle = false;
        specialSkillFXTransform.gameObject.SetActive(true);
        float yTarget = Position.y;
        Vector2 fxPos = Position;
        fxPos.x += 0.2f;
        fxPos.y = 7;
        specialSkillFXTransform.position = fxPos;
        float elapsedTime = 0f;

        // The effect falls from y 7 to the unit's y in 0.5 s of game time; Lerp clamps, so r above
        // 1 stays at the target.
        while (elapsedTime < 0.5f) {
            yield return null;
            elapsedTime += Time.deltaTime;
            float r = elapsedTime * 2;
            fxPos.y = Mathf.Lerp(7, yTarget, r);
            specialSkillFXTransform.position = fxPos;
        }

        // The game is paused for the cut-in, which is why the following phases are timed with a
        // Stopwatch in real time instead of Time.deltaTime.
        gameManager.Pause();
        float startY = -2f;
        float endY = 0f;
        Singleton<SoundManager>.Instance.PlaySFX("SpecialFX");
        blackLayerRenderer.gameObject.SetActive(true);
        specialCutscene.gameObject.SetActive(true);
        Color cLayer = blackLayerRenderer.color;
        cLayer.a = 0f;
        blackLayerRenderer.color = cLayer;
        Color cCutscene = specialCutsceneRenderer.color;
        cCutscene.a = 0f;
        specialCutsceneRenderer.color = cCutscene;
        Vector3 pos = specialCutscene.position;
        pos.y = startY;
        specialCutscene.position = pos;
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        // Phase one, 500 ms: the overlay and portrait fade to alpha 0.8 and the portrait rises
        // from y -2 to -1, with r capped at 1.
        while (stopwatch.ElapsedMilliseconds < 500) {
            yield return null;
            float r = stopwatch.ElapsedMilliseconds / 500f;
            cLayer.a = Mathf.Lerp(0f, 0.8f, r);
            cCutscene.a = Mathf.Lerp(0f, 0.8f, r);
            pos.y = startY + (r > 1f ? 1f : r);
            blackLayerRenderer.color = cLayer;
            specialCutsceneRenderer.color = cCutscene;
            specialCutscene.position = pos;
        }

        startY = pos.y;
        stopwatch.Reset();
        stopwatch.Start();

        // Phase two, 400 ms: r is divided by 1000 and capped at 0.4, so the portrait drifts up a
        // further 0.4, from -1 to about -0.6.
        while (stopwatch.ElapsedMilliseconds < 400) {
            yield return null;
            float r = stopwatch.ElapsedMilliseconds / 1000f;
            pos.y = startY + (r > 0.4f ? 0.4f : r);
            specialCutscene.position = pos;
        }

        stopwatch.Reset();
        stopwatch.Start();

        // Phase three, 250 ms: both fade from 0.8 to 0 while the portrait eases toward y 0.
        while (stopwatch.ElapsedMilliseconds < 250) {
            yield return null;
            float r = stopwatch.ElapsedMilliseconds / 250f;
            cLayer.a = Mathf.Lerp(0.8f, 0f, r);
            cCutscene.a = Mathf.Lerp(0.8f, 0f, r);
            pos.y = Mathf.Lerp(pos.y, endY, r);
            blackLayerRenderer.color = cLayer;
            specialCutsceneRenderer.color = cCutscene;
            specialCutscene.position = pos;
        }

        stopwatch.Stop();
        specialCutscene.gameObject.SetActive(false);
        blackLayerRenderer.gameObject.SetActive(false);
        specialSkillFXTransform.gameObject.SetActive(false);
        // Play resumes before the projectile is fired, and the cut-in objects are hidden again for
        // the next use.
        gameManager.Resume();
        yield return StartCoroutine(StartCastMjolnir());
    }

    private IEnumerator StartCastMjolnir() {
        idle = false;
        StartCoroutine("CountMjolnirDelay");

        yield return StartCoroutine(StartCast());

        Idle();
        // The hammer starts at (1, 4.07) and moves right at 7 units per second; idle is restored
        // at once because the projectile then moves on its own.
        float x = 1f;
        float y = 4.07f;

        Singleton<SoundManager>.Instance.PlaySFX("Mjolnir");
        Mjolnir m = ParticlePoolManager.Instance.GetMjolnir();
        m.SetAttr(this,
                  MJOLNIR_POWER,
                  GameEnum.AttackType.NEUTRAL,
                  Enemy.NONE);
        m.Position = new Vector3(x, y, 0);
        m.gameObject.SetActive(true);
        m.Body.velocity = new Vector2(7, 0);
        idle = true;
    }

    /// <summary>
    /// Counts the Wind Blast cooldown down in one-second steps on slot 0, updating the button text
    /// on each step and clearing the delay display at zero.
    /// </summary>
    private IEnumerator CountWindBlastDelay() {
        // Also marks the unit busy; StartCastWindBlast sets idle back to true at its end.
        idle = false;
        delayWindBlast = true;
        int i = 0;

        ShowDelay(i);
        windBlastDelayLeft = windBlastDelay;

        // For a 15 s cooldown the text shows 15 down to 1, then the delay is removed after about
        // 15 s.
        while (windBlastDelayLeft > 0) {
            SetDelayText(i, windBlastDelayLeft);
            yield return new WaitForSeconds(1f);
            windBlastDelayLeft--;
        }

        // Forced to zero so a later menu open shows no leftover time.
        windBlastDelayLeft = 0;
        delayWindBlast = false;
        RemoveDelay(i);
    }

    /// <summary>
    /// The same countdown for Meteor on slot 1; Heal Wind below uses slot 3 and Mjolnir uses slot
    /// 2, matching the handler layout from Awake.
    /// </summary>
    private IEnumerator CountMeteorDelay() {
        delayMeteor = true;
        int i = 1;

        ShowDelay(i);
        meteorDelayLeft = meteorDelay;

        while (meteorDelayLeft > 0) {
            SetDelayText(i, meteorDelayLeft);
            yield return new WaitForSeconds(1f);
            meteorDelayLeft--;
        }

        meteorDelayLeft = 0;
        delayMeteor = false;
        RemoveDelay(i);
    }

    private IEnumerator CountHealWindDelay() {
        delayHealWind = true;
        int i = 3;

        ShowDelay(i);
        healDelayLeft = healWindDelay;

        while (healDelayLeft > 0) {
            SetDelayText(i, healDelayLeft);
            yield return new WaitForSeconds(1f);
            healDelayLeft--;
        }

        healDelayLeft = 0;
        delayHealWind = false;
        RemoveDelay(i);
    }

    private IEnumerator CountMjolnirDelay() {
        delayMjolnir = true;
        int i = 2;

        ShowDelay(i);
        mjolnirDelayLeft = mjolnirDelay;

        while (mjolnirDelayLeft > 0) {
            SetDelayText(i, mjolnirDelayLeft);
            yield return new WaitForSeconds(1f);
            mjolnirDelayLeft--;
        }

        mjolnirDelayLeft = 0;
        delayMjolnir = false;
        RemoveDelay(i);
    }

    /// <summary>
    /// Plays the chant and yields for 0.3 s; callers wait on it before showing their effect.
    /// </summary>
    private IEnumerator StartCast() {
        princessAnimator.Play(chantAnim);
        yield return new WaitForSeconds(0.3f);
    }

    private void Idle() {
        princessAnimator.Play(idleAnim);
    }

    /// <summary>
    /// Hides the ring and action window if they exist; locked slots use this as their whole
    /// handler.
    /// </summary>
    protected void HideAllPlayUI() {
        if (ring != null) {
            ring.gameObject.SetActive(false);
        }

        if (actionWindow != null) {
            actionWindow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the tap menu when an unconsumed tap lands on the unit, marking the tap consumed; the
    /// early check makes this handler ignore taps that are already consumed.
    /// </summary>
    protected override void OnTap(TouchEvent ev) {
        if (!ev.Consumed) {
            Vector3 tp = ev.WorldPos;

            if (Contains(tp)) {
                ev.Consumed = true;
                int slotCount = spriteNames.Length;
                PlayUIManager ui = Singleton<PlayUIManager>.Instance;
                actionWindow = ui.GetActionWindow(this);
                // The window shows the assigned tower's health, so SetTower must have been called
                // before the first tap.
                actionWindow.SetInfo(Title, UnitName, assignedTower.Health, assignedTower.BaseHealth);
                GameLabelButton[] buttons = actionWindow.Show(slotCount);
                ring = ui.ShowButtonRing(slotCount, unitTransform);
                GameButton[] all = ring.GetButtons();

                // Before the first wave every slot is shown locked; from wave 1 on, slots show
                // their skills and cooldowns.
                if (GameManager.WaveNumber > 0) {
                    // Both arrays follow slot order (0 Wind Blast, 1 Meteor, 2 Mjolnir, 3 Heal
                    // Wind), so index i lines up with handlers[i].
                    bool[] delays = new bool[] {
                        delayWindBlast,
                        delayMeteor,
                        delayMjolnir,
                        delayHealWind
                    };
                    int[] delayLeft = new int[] {
                        windBlastDelayLeft,
                        meteorDelayLeft,
                        mjolnirDelayLeft,
                        healDelayLeft
                    };
                    bool tapToConfirm = GameSettings.TapToConfirm;

                    for (int i = 0; i < buttons.Length; i++) {
                        string name = spriteNames[i];
                        Sprite[] sprites = new Sprite[] {
                            ui.GetSprite(name),
                            ui.GetSprite(name + "Selected")
                        };
                        GameButton.OnActionEvent handler = handlers[i];
                        string text = labelTexts[i];

                        buttons[i].SetSprite(sprites[0], sprites[1]);
                        buttons[i].SetText(text);
                        buttons[i].SetActionListener(handler);

                        all[i].SetSprite(sprites[0], sprites[1]);
                        all[i].SetActionListener(handler);

                        // The window button and the ring button are linked to each other for each
                        // slot.
                        buttons[i].SetLink(all[i]);
                        all[i].SetLink(buttons[i].GetButton());

                        // A cooling slot shows its remaining time and loses the confirm step, so
                        // one tap goes straight to the bypass offer.
                        if (delays[i]) {
                            ShowDelay(i);
                            SetDelayText(i, delayLeft[i]);
                            buttons[i].RemoveConfirm();
                            all[i].RemoveConfirm();
                        } else if (!tapToConfirm ||
                                   handler == HideAllPlayUI) {
                            buttons[i].RemoveConfirm();
                            all[i].RemoveConfirm();
                        }
                    }
                } else {
                    // Every slot gets the locked sprite and the close handler, with no confirm
                    // step.
                    Sprite sprite = ui.GetSprite("btnBuletLocked");
                    Sprite spriteSelected = ui.GetSprite("btnBuletLockedSelected");
                    string text = "Locked";

                    for (int i = 0; i < buttons.Length; i++) {
                        buttons[i].SetSprite(sprite, spriteSelected);
                        buttons[i].SetText(text);
                        buttons[i].SetActionListener(HideAllPlayUI);
                        all[i].SetSprite(sprite, spriteSelected);
                        all[i].SetActionListener(HideAllPlayUI);
                        buttons[i].SetLink(all[i]);
                        all[i].SetLink(buttons[i].GetButton());
                        buttons[i].RemoveConfirm();
                        all[i].RemoveConfirm();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the delay overlays and drops the menu references; ShowDelay and the other helpers
    /// then only update PlayBoxUI until the next tap.
    /// </summary>
    internal override void RemoveUIControl() {
        if (actionWindow != null) {
            actionWindow.RemoveDelayButtons(4);
            ring.RemoveDelayButtons();
            actionWindow = null;
            ring = null;
        }
    }

    /// <summary>
    /// Forwards a slot's delay state to the ring and window when they exist, and always to
    /// PlayBoxUI.
    /// </summary>
    private void ShowDelay(int i) {
        if (actionWindow != null) {
            ring.SetDelayButton(i);
            actionWindow.SetDelayButton(4, i);
        }

        // PlayBoxUI takes slots 2 and 3 swapped, so Mjolnir (2) becomes 3 and Heal Wind (3)
        // becomes 2; slots 0 and 1 pass through.
        if (i == 2) {
            i = 3;
        } else if (i == 3) {
            i = 2;
        }

        GameManager.PlayBoxUI.ShowDelay(i);
    }

    /// <summary>
    /// Same forwarding and 2/3 swap as ShowDelay, used when a countdown ends or is bought out.
    /// </summary>
    private void RemoveDelay(int i) {
        if (actionWindow != null) {
            ring.RemoveDelayButton(i);
            actionWindow.RemoveDelayButton(4, i);
        }

        if (i == 2) {
            i = 3;
        } else if (i == 3) {
            i = 2;
        }

        GameManager.PlayBoxUI.RemoveDelay(i);
    }

    /// <summary>
    /// Same forwarding and 2/3 swap, carrying the seconds left.
    /// </summary>
    private void SetDelayText(int i, int d) {
        if (actionWindow != null) {
            ring.SetDelayText(i, d);
            actionWindow.SetDelayText(4, i, d);
        }

        if (i == 2) {
            i = 3;
        } else if (i == 3) {
            i = 2;
        }

        GameManager.PlayBoxUI.SetDelayText(i, d);
    }

    /// <summary>
    /// Removes all four input handlers whichever mode registered them, then reports the death
    /// before the base teardown.
    /// </summary>
    internal override void Destroy() {
        if (inputManager != null) {
            inputManager.RemoveTapPlayHandler(OnTap);
            inputManager.RemoveTouchBeganHandler(OnTouchBegan);
            inputManager.RemoveTouchMovedHandler(OnTouchMoved);
            inputManager.RemoveTouchEndedHandler(OnTouchEnded);
        }

        if (gameManager != null) {
            gameManager.OnPrincessDie();
        }

        base.Destroy();
    }

    internal void SetTower(Tower t) {
        assignedTower = t;
    }

    /// <summary>
    /// Called once per meteor; the background returns to normal only when the count reaches 11.
    /// </summary>
    void OnMeteorDie() {
        meteorHits++;

        if (meteorHits == METEOR_NUMBER) {
            StartCoroutine(ChangeBackground(0f));
        }
    }

    /// <summary>
    /// Fades the skill background to the given alpha over one second; a call made during a fade
    /// only resets the clock and target, so the running loop finishes toward the newer value.
    /// </summary>
    IEnumerator ChangeBackground(float alpha) {
        toAlpha = alpha;

        if (bgTransition) {
            elapsedTime = 0f;
        } else {
            bgTransition = true;
            // The start alpha is taken once per fade; a retargeted fade keeps its original start,
            // for example 1 toward 0 even if it was first heading up.
            float fromAlpha = bgRenderer.color.a;
            Color c = bgRenderer.color;
            elapsedTime = 0f;

            while (elapsedTime < 1f) {
                yield return null;
                elapsedTime += Time.deltaTime;
                // elapsedTime runs from 0 to 1, so it is the Lerp factor directly.
                c.a = Mathf.Lerp(fromAlpha, toAlpha, elapsedTime);
                bgRenderer.color = c;
            }

            bgTransition = false;
        }
    }

    /// <summary>
    /// True only while a window exists and is active.
    /// </summary>
    internal override bool ActionWindowShown {
        get {
            return actionWindow != null && actionWindow.IsActive;
        }
    }

    internal override void UpdateWindow() {
        if (ActionWindowShown) {
            actionWindow.SetInfoHP(assignedTower.Health, assignedTower.BaseHealth);
        }
    }

    internal override void ShowHPBar(bool show) {
        if (assignedTower != null) {
            assignedTower.ShowHPBar(show);
        }
    }

    bool touched;
    Vector2 touchPos;

    /// <summary>
    /// Tracking starts only for touches inside the game area; moves then update the target even
    /// outside it, until the touch ends.
    /// </summary>
    void OnTouchBegan(TouchEvent ev) {
        if (gameManager.Contains(ev.WorldPos)) {
            touched = true;
            touchPos = ev.WorldPos;
        }
    }

    void OnTouchMoved(TouchEvent ev) {
        touchPos = ev.WorldPos;
    }

    void OnTouchEnded(TouchEvent ev) {
        touched = false;
    }

    /// <summary>
    /// Fires one bolt toward the target: creates the projectile when the pool returns null, shows
    /// the attack pose for 0.2 s, then launches from 0.5 right and 0.3 above the unit.
    /// </summary>
    IEnumerator NewGameAttack(Vector2 targetPos) {
        idle = false;
        MagicAttack matk = ParticlePoolManager.Instance.GetPrincessAttack();

        if (matk == null) {
            GameObject o = GameManager.CreateObject("Particles/Character/PrincessAttack");
            matk = o.GetComponent<MagicAttack>();
            o.SetActive(false);
        }

        soundManager.PlaySFX("Laser");
        princessAnimator.Play(attackAnim);
        yield return new WaitForSeconds(0.2f);
        Transform t = matk.GetComponent<Transform>();
        Vector2 pos = Position;
        pos.x += 0.5f;
        pos.y += 0.3f;
        t.position = pos;
        Vector2 dir = targetPos - pos;

        // A zero direction cannot be normalized, so a tap on the launch point fires straight
        // right.
        if (dir == Vector2.zero) {
            dir = Vector2.right;
        } else {
            dir.Normalize();
        }

        t.right = dir;
        matk.gameObject.SetActive(true);
        matk.SetAttr(this,
                     stat.attackPower,
                     stat.element,
                     Enemy.NONE);
        // Bolts fly at 20 units per second along the normalized direction.
        matk.Body.velocity = dir * 20f;
        Idle();
        // The unit becomes idle again after attackDelay, so holding a touch fires about once every
        // 0.3 s (0.2 s pose plus 0.1 s delay).
        yield return new WaitForSeconds(stat.attackDelay);
        idle = true;
    }

    /// <summary>
    /// Runs only while the component is enabled, which Start sets in TakoChallenge mode; each frame
    /// with a held touch and an idle unit starts one attack.
    /// </summary>
    void Update() {
        if (touched && idle) {
            StartCoroutine(NewGameAttack(touchPos));
        }
    }

    /// <summary>
    /// Pauses play and offers to skip the remaining Wind Blast cooldown for 125 per second left,
    /// for example 10 s left costs 1250; in the tutorial no offer is made and the failure notice
    /// shows at once.
    /// </summary>
    private IEnumerator BypassWindBlastDelay() {
        if (!GameManager.Tutorial) {
            gameManager.Pause();
            PopupBuyMenu popupBuy = GameManager.PopupBuy;
            int cost = 125 * windBlastDelayLeft;
            popupBuy.OfferCast("Wind Blast", cost);

            // Polls each frame until the popup closes.
            while (popupBuy.Showing) {
                yield return null;
            }

            gameManager.Resume();

            // After a successful purchase the named countdown is stopped, its state cleared, the
            // delay display removed and the cast retried, which now passes the cooldown check.
            if (popupBuy.Success) {
                StopCoroutine("CountWindBlastDelay");
                windBlastDelayLeft = 0;
                delayWindBlast = false;
                RemoveDelay(0);
                CastWindBlast();
                yield break;
            }
        }

        Singleton<SoundManager>.Instance.PlaySFX("Failed");
        NotificationBox.Instance.ShowSkillDelay(
            "Wind Blast");
    }

    /// <summary>
    /// Meteor bypass with the same pricing and flow, except that it is also offered during the
    /// tutorial.
    /// </summary>
    private IEnumerator BypassMeteorDelay() {
        gameManager.Pause();
        PopupBuyMenu popupBuy = GameManager.PopupBuy;
        int cost = 125 * meteorDelayLeft;
        popupBuy.OfferCast("Meteor", cost);

        while (popupBuy.Showing) {
            yield return null;
        }

        gameManager.Resume();

        if (popupBuy.Success) {
            StopCoroutine("CountMeteorDelay");
            meteorDelayLeft = 0;
            delayMeteor = false;
            RemoveDelay(1);
            CastMeteor();
        } else {
            Singleton<SoundManager>.Instance.PlaySFX("Failed");
            NotificationBox.Instance.ShowSkillDelay(
                "Meteor");
        }
    }

    /// <summary>
    /// Heal Wind bypass; clears slot 3 on success.
    /// </summary>
    private IEnumerator BypassHealWindDelay() {
        gameManager.Pause();
        PopupBuyMenu popupBuy = GameManager.PopupBuy;
        int cost = 125 * healDelayLeft;
        popupBuy.OfferCast("Heal Wind", cost);

        while (popupBuy.Showing) {
            yield return null;
        }

        gameManager.Resume();

        if (popupBuy.Success) {
            StopCoroutine("CountHealWindDelay");
            healDelayLeft = 0;
            delayHealWind = false;
            RemoveDelay(3);
            CastHealWind();
        } else {
            Singleton<SoundManager>.Instance.PlaySFX("Failed");
            NotificationBox.Instance.ShowSkillDelay(
                "Heal Wind");
        }
    }

    /// <summary>
    /// Mjolnir bypass; clears slot 2 on success, and the retried cast replays the cut-in.
    /// </summary>
    private IEnumerator BypassMjolnirDelay() {
        gameManager.Pause();
        PopupBuyMenu popupBuy = GameManager.PopupBuy;
        int cost = 125 * mjolnirDelayLeft;
        popupBuy.OfferCast("Mjolnir", cost);

        while (popupBuy.Showing) {
            yield return null;
        }

        gameManager.Resume();

        if (popupBuy.Success) {
            StopCoroutine("CountMjolnirDelay");
            mjolnirDelayLeft = 0;
            delayMjolnir = false;
            RemoveDelay(2);
            CastMjolnir();
        } else {
            Singleton<SoundManager>.Instance.PlaySFX("Failed");
            NotificationBox.Instance.ShowSkillDelay(
                "Mjolnir");
        }
    }

    /// <summary>
    /// Registers OnTap with the input manager.
    /// </summary>
    internal void SetTapHandler() {
        Singleton<InputManager>.Instance.AddTapPlayHandler(OnTap);
    }
}
