/*
 * Runs a two-phase boss whose stats come from STATUS[level]. In phase 0 it walks forward, is
 * shielded by a timed barrier after landing, and on each attack either casts the DarkMjolnir
 * projectile and teleports to a random platform or makes a normal attack; knockback also teleports
 * it. When phase 0 ends at zero HP in ProudMode, PlayDead runs a dialog, reshapes the colliders,
 * swaps the animator, raises level to 1 and drops the king back in. In phase 1 it only casts
 * DarkMjolnir in a loop. Otherwise, or after phase 1, DestroyCoroutine reports the boss death and
 * pools the object.
 */
using UnityEngine;
using System.Collections;

public class EvilKing : Boss
{
    private const float ATTACK_DISTANCE = 1.5f;

    /// <summary>
    /// One entry per phase, indexed by level. PlayDead moves from entry 0 to entry 1.
    /// </summary>
    private Status[] STATUS;
    private GameObject barrierObject;
    private Animator backAnimator;
    private Animator frontAnimator;
    private bool isBarrier;
    /// <summary>
    /// A single projectile instance, created once in Awake and reused by every cast.
    /// </summary>
    private ThroughAttack darkMjolnir;
    private int level;
    /// <summary>
    /// Damage given to the projectile on each cast. EndTutorial raises it to 10000.
    /// </summary>
    private int darkMjolnirDamage = 50;
    /// <summary>
    /// Seconds of chant before each projectile launch.
    /// </summary>
    private float castTime = 2f;

    private static readonly int chantAnim = Animator.StringToHash("ChantAnimation");
    private static readonly int teleAnim = Animator.StringToHash("TeleAnimation");
    private static readonly int teleCompleteAnim = Animator.StringToHash("TeleCompleteAnimation");
    private static readonly int reviveAnim = Animator.StringToHash("ReviveAnimation");
    private static readonly int barrierVanishAnim = Animator.StringToHash("VanishAnimation");

    protected override void Awake()
    {
        base.Awake();
        unitType = TYPE_MAGE;
        borderPassed = false;

        var barrierTransform = unitTransform.Find("Barrier");
        barrierObject = barrierTransform.gameObject;
        backAnimator = barrierTransform.Find("Back").GetComponent<Animator>();
        frontAnimator = barrierTransform.Find("Front").GetComponent<Animator>();
        barrierObject.SetActive(false);

        darkMjolnir = GameManager.CreateObject("Particles/Enemy/DarkMjolnir").GetComponent<ThroughAttack>();
    }

    protected override void Init()
    {
        level = 0;
        attackDistance = ATTACK_DISTANCE;
        // Status is assigned by element, so it is a value type; the copy into stat below does not
        // change the table entries.
        STATUS = new Status[2];

        STATUS[0].baseHP = 20000;
        STATUS[0].attackPower = 30;
        STATUS[0].defense = 1;
        STATUS[0].speed = 1f;
        STATUS[0].attackDelay = 2f;
        STATUS[0].element = GameEnum.AttackType.DARK;

        STATUS[1].baseHP = 30000;
        STATUS[1].attackPower = 50;
        STATUS[1].defense = 12;
        STATUS[1].speed = 1f;
        STATUS[1].attackDelay = 4f;  // 4+2=6 seconds
        STATUS[1].element = GameEnum.AttackType.DARK;

        stat = STATUS[level];
        // In the tutorial the copied stats make the king effectively unkillable; STATUS itself
        // stays unchanged.
        if (GameManager.Tutorial)
        {
            stat.baseHP = 99999;
            stat.defense = 999;
        }
    }

    /// <summary>
    /// Phase 0: after landing it moves forward and raises the barrier, and in the tutorial
    /// schedules the scripted end. Phase 1: it overrides the enabled flag set by the base, waits a
    /// second, pauses the game for a dialog, then resumes and re-enables Update.
    /// </summary>
    protected override IEnumerator StartMoving(int targetRow)
    {
        yield return StartCoroutine(base.StartMoving(targetRow));
        if (level == 0)
        {
            Forward();
            // Started on GameManager rather than on the king, so the king's own StopAllCoroutines
            // calls in Knockback and Update cannot cut the barrier short.
            Singleton<GameManager>.Instance.StartCoroutine(StartBarrier());
            if (GameManager.Tutorial)
            {
                StartCoroutine(EndTutorial());
            }
        }
        else
        {
            enabled = false;
            yield return new WaitForSeconds(1f);

            Singleton<GameManager>.Instance.Pause(false);
            DialogManager dialogManager = DialogManager.Instance;
            dialogManager.ShowDialog(DialogManager.ParseScene("c|n|16:125,1:l|WHAT?!;c|n|1:l,16:125|H-how could it be??;c|n|9:r,1:l,16:125|MUAHAHAHAHAHAH"), true);
            while (!dialogManager.IsDone)
            {
                yield return null;
            }
            Singleton<GameManager>.Instance.Resume();
            Singleton<SoundManager>.Instance.SetBGMVolume(1f);

            enabled = true;
        }
    }

    /// <summary>
    /// Makes the king immune to damage and knockback for 4 seconds, then plays the vanish animation
    /// for 0.3 seconds before hiding the barrier.
    /// </summary>
    private IEnumerator StartBarrier()
    {
        isBarrier = true;
        barrierObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        backAnimator.Play(barrierVanishAnim);
        frontAnimator.Play(barrierVanishAnim);
        yield return new WaitForSeconds(0.3f);
        barrierObject.SetActive(false);
        isBarrier = false;
    }

    /// <summary>
    /// Freezes the king and, after 3 seconds, fires a DarkMjolnir strong enough to end the tutorial
    /// encounter.
    /// </summary>
    private IEnumerator EndTutorial()
    {
        idle = false;
        enabled = false;

        yield return new WaitForSeconds(3f);

        darkMjolnirDamage = 10000;
        yield return StartCoroutine(CastDarkMjolnir());
    }

    /// <summary>
    /// In phase 1 the hit reaction is skipped entirely.
    /// </summary>
    internal override IEnumerator Hit(Unit u, GameEnum.AttackType element)
    {
        if (level == 0)
        {
            yield return StartCoroutine(base.Hit(u, element));
        }
    }

    protected override int ProcessDamage(Unit u, int dmg, GameEnum.AttackType element)
    {
        if (isBarrier)
        {
            return 0;
        }
        return base.ProcessDamage(u, dmg, element);
    }

    /// <summary>
    /// Attacks start only when idle. Phase 0 also needs attackDelay clear, no attack in progress
    /// and a target. Phase 1 needs only attackDelay clear, so it casts whether or not there is a
    /// target. At zero HP, phase 0 in ProudMode revives the king through PlayDead; every other case
    /// destroys him.
    /// </summary>
    protected override void Update()
    {
        if (hp > 0)
        {
            if (idle)
            {
                if (level == 0)
                {
                    if (!attackDelay && !attacking && target != null)
                    {
                        StartCoroutine(AttackCycle());  // EvilKing attacks but teleports back
                    }
                }
                else
                {
                    if (!attackDelay)
                    {
                        StartCoroutine(AttackCycle2());  // dark mjolnir in loop only
                    }
                }
            }
        }
        else
        {
            if (level == 0 && PersonalManager.Instance.ProudMode)
            {
                StopAllCoroutines();
                enabled = false;
                StartCoroutine(PlayDead());
            }
            else
            {
                StopAllCoroutines();
                enabled = false;
                StartCoroutine(DestroyCoroutine());
            }
        }
    }

    /// <summary>
    /// The cast chance out of 10 is 2, rising to 5 below a fifth of base HP. With baseHP 20000 the
    /// threshold is 4000, so at hp 3999 the cast chance is 50 percent. A cast keeps attackDelay set
    /// until the teleport finishes.
    /// </summary>
    protected override IEnumerator AttackCycle()
    {
        idle = false;
        attacking = true;

        int chance = 2;
        if (hp < (stat.baseHP / 5))
        {
            chance = 5;
        }

        if (Random.Range(0, 10) < chance)
        {
            attackDelay = true;
            yield return StartCoroutine(CastDarkMjolnir());
            attacking = false;
            yield return StartCoroutine(TeleportBack());
            attackDelay = false;
            Forward();
        }
        else
        {
            StartCoroutine(AttackNormal());
        }
    }

    /// <summary>
    /// Row is drawn from 0 to the number of platform rows inclusive. Row 0 puts the king at x 11. A
    /// higher row shifts him left by a random whole number of platform widths, below that row's
    /// platform count. For example, with 3 platforms on row 2 the x is 11, about 10.114 or about
    /// 9.229, and y is 3.285678.
    /// </summary>
    private IEnumerator TeleportBack()
    {
        enemyAnimator.Play(teleAnim);
        yield return new WaitForSeconds(0.3f);
        int[] nPlatform = towerManager.NumPlatforms;
        int row = Random.Range(0, nPlatform.Length + 1);  // 0 ~ 6

        // compute new position
        const float PW = 0.88571f;  // platform width
        float xNew = 11f;
        if (row > 0)
        {
            xNew -= Random.Range(0, nPlatform[row - 1]) * PW;
        }
        float yNew = 1.285678f + row;

        Position = new Vector2(xNew, yNew);

        enemyAnimator.Play(teleCompleteAnim);
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Kills the remaining enemies, shows a paused dialog, then floats the king up at 5 units per
    /// second until y reaches 8. It then reshapes the foot and body colliders for the larger phase
    /// 2 sprite, swaps the animator, moves to STATUS[1] and drops back in at x 11.428 on row 0.
    /// </summary>
    private IEnumerator PlayDead()
    {
        idle = false;
        enemyBody.velocity = Vector2.zero;
        GameManager.KillAllEnemies();

        enemyAnimator.Play(hitAnim);
        yield return new WaitForSeconds(0.6f);

        yield return new WaitForSeconds(1f);

        // dialog 1 : We did it!!
        Singleton<SoundManager>.Instance.SetBGMVolume(0.5f);
        Singleton<GameManager>.Instance.Pause(false);
        DialogManager dialogManager = DialogManager.Instance;
        dialogManager.ShowDialog(DialogManager.ParseScene("c|n|0:l,14:125,5:r|WE DID IT!!;c|n|14:125,0:l,5:r|WE DID IT!!;c|n|6:r,0:l,14:125|Wait a minute, I hear something..."), true);
        while (!dialogManager.IsDone)
        {
            yield return null;
        }
        Singleton<GameManager>.Instance.Resume();

        enemyAnimator.Play(reviveAnim);
        yield return new WaitForSeconds(0.4f);

        // rise up in the air for a while
        foot.SetActive(false);
        enemyBody.gravityScale = 0f;
        enemyBody.velocity = new Vector2(0f, +5f);

        while (Position.y < 8f)
        {
            yield return null;
        }
        enemyBody.velocity = Vector2.zero;
        enemyBody.gravityScale = 1f;

        // box collider update
        BoxCollider2D footCollider = foot.GetComponent<BoxCollider2D>();
        footCollider.size = new Vector2(1f, 0.3f);
        footCollider.center = new Vector2(0.3f, 0.2f);
        foot.GetComponent<Transform>().localPosition = new Vector3(-1.9f, -0.15f, 0f);

        unitCollider.size = new Vector2(3.2f, 4.1f);
        unitCollider.center = new Vector2(-2.0f, 2.3f);

        // change to EvilKing2 sprites
        enemyAnimator.runtimeAnimatorController =
            Resources.Load("Sprites/Enemy/EvilKing/2/EvilKing2") as RuntimeAnimatorController;

        // fix hpBar anchor
        hpBar.GetComponent<Transform>().localPosition = new Vector3(-2.1f, +4.6f, 0f);

        // restart at ground
        stat = STATUS[++level];
        // Must follow the stat change so hp is refilled to the phase 2 base HP.
        ResetState();
        Vector2 newPos = Position;
        newPos.x = 11.428f;
        Position = newPos;
        Singleton<SoundManager>.Instance.PlaySFX("MinotaurGround");
        StartAtRow(0);
    }

    /// <summary>
    /// Clears the action flags so Update may act again, and refills hp from the current stat.
    /// </summary>
    private void ResetState()
    {
        idle = true;
        attacking = false;
        attackDelay = false;
        hp = stat.baseHP;
        ShowHPBar(GameSettings.EnemyHP);
    }

    /// <summary>
    /// Plays the chant for castTime seconds, then launches the shared projectile from 0.5 left of
    /// the king at y 4.07, moving left at 7 units per second.
    /// </summary>
    private IEnumerator CastDarkMjolnir()
    {
        enemyAnimator.Play(chantAnim);
        yield return new WaitForSeconds(castTime);
        Singleton<SoundManager>.Instance.PlaySFX("Mjolnir");

        float x = Position.x - 0.5f;
        float y = 4.07f;
        // Damage is set on every cast, so a change to darkMjolnirDamage takes effect on the next
        // cast.
        darkMjolnir.SetAttr(this, darkMjolnirDamage, GameEnum.AttackType.DARK_MJOLNIR);
        darkMjolnir.Position = new Vector3(x, y, 0f);
        darkMjolnir.gameObject.SetActive(true);
        darkMjolnir.Body.velocity = new Vector2(-7f, 0f);
    }

    // attacks without teleport
    private IEnumerator AttackCycle2()
    {
        attackDelay = true;
        idle = false;
        attacking = true;

        yield return StartCoroutine(CastDarkMjolnir());
        enemyAnimator.Play(idleAnim);

        attacking = false;
        idle = true;

        yield return new WaitForSeconds(stat.attackDelay);
        attackDelay = false;
    }

    /// <summary>
    /// Notifies GameManager of the boss death before the shared death and pooling sequence.
    /// </summary>
    protected override IEnumerator DestroyCoroutine()
    {
        Singleton<GameManager>.Instance.OnBossDie();

        yield return StartCoroutine(base.DestroyCoroutine());
    }

    /// <summary>
    /// Ignored when dead or while the barrier is up. Phase 0 cancels everything and teleports.
    /// Phase 1 only interrupts an attack in progress and clears attackDelay, so Update can start a
    /// fresh cast on the next frame.
    /// </summary>
    internal override void Knockback(float vx)
    {
        if (hp > 0 && !isBarrier)
        {
            if (level == 0)
            {
                StopAllCoroutines();
                StartCoroutine(TeleportAndForward());
            }
            else if (attacking)
            {
                StopAllCoroutines();
                enemyAnimator.Play(idleAnim);
                attacking = false;
                idle = true;
                attackDelay = false;
            }
        }
    }

    /// <summary>
    /// Update is off while teleporting, so no attack can start mid-teleport. The flags are then
    /// reset so the normal cycle resumes after moving forward.
    /// </summary>
    private IEnumerator TeleportAndForward()
    {
        enabled = false;
        idle = false;
        attacking = false;
        enemyBody.velocity = Vector2.zero;

        yield return StartCoroutine(TeleportBack());

        // continue usual cycle
        idle = true;
        attacking = false;
        attackDelay = false;

        // start moving forward
        enabled = true;
        Forward();
    }
}
