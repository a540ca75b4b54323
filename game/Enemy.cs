/*
 * Holds the shared behaviour of every enemy unit: setup, landing in a row, death with gold and
 * crystal rewards, and return to a pool. Awake collects child objects and components, calls the
 * subclass Init to fill stat and gold, and leaves the component disabled. StartAtRow drops the
 * enemy under gravity until it lands on its row, and only then enables Update, which lives in
 * subclasses. Die and DestroyCoroutine pay rewards, fade the sprite and hand the object back to
 * GameManager. Reset returns it to the disabled, weightless state for reuse.
 */
using UnityEngine;
using System.Collections;

public abstract class Enemy : Unit
{
    /// <summary>
    /// Codes for ApplyAilment; each subclass decides what a code does.
    /// </summary>
    internal const int NONE = 0;
    internal const int FREEZE = 1;
    internal const int SLOW = 2;
    internal const int POISON = 3;

    protected SpriteRenderer enemyRenderer;
    protected bool idle;
    protected bool attacking;
    protected bool attackDelay;
    /// <summary>
    /// Current stats; filled by the subclass Init, and read by Speed, AttackDelay, BaseHealth and
    /// Defense.
    /// </summary>
    protected Status stat;
    protected int gold;
    /// <summary>
    /// Percent chance from 0 to 100, compared against a roll of 1 to 100 in Die.
    /// </summary>
    protected int crystal_dropRate;
    protected int crystals;

    protected GameObject hpBar;
    protected GameObject foot;
    protected Rigidbody2D enemyBody;
    protected Animator enemyAnimator;

    /// <summary>
    /// Set to true when the enemy leaves a WindowBorder trigger, and false when it enters one or on
    /// Reset.
    /// </summary>
    protected bool borderPassed;
    protected TowerManager towerManager;

    protected static readonly int idleAnim = Animator.StringToHash("IdleAnimation");
    protected static readonly int hitAnim = Animator.StringToHash("HitAnimation");
    protected static readonly int winAnim = Animator.StringToHash("WinAnimation");

    /// <summary>
    /// Resting y coordinate for each row. StartMoving snaps to yPos[targetRow], so targetRow must
    /// be 0 to 4.
    /// </summary>
    protected static readonly float[] yPos = new float[] { 1.265f, 2.37f, 3.37f, 4.37f, 5.37f };
    /// <summary>
    /// Static and shared by all enemies; the first Awake to run fills it.
    /// </summary>
    protected static GameManager gameManager;

    protected abstract void Init();
    internal abstract void ApplyAilment(int code);
    internal abstract void Knockback(float vx);

    #region -- Getters & Setters --
    public bool Attacking
    {
        get
        {
            return attacking;
        }
        set
        {
            attacking = value;
        }
    }

    protected virtual float Speed
    {
        get
        {
            return stat.speed;
        }
    }

    internal Vector2 MoveSpeed
    {
        get
        {
            return enemyBody.velocity;
        }
    }

    protected virtual float AttackDelay
    {
        get
        {
            return stat.attackDelay;
        }
    }

    internal override int BaseHealth
    {
        get
        {
            return stat.baseHP;
        }
    }

    internal override int Defense
    {
        get
        {
            return stat.defense;
        }
    }
    #endregion -- Getters & Setters --

    #region -- Start & Init --
    /// <summary>
    /// Init must run after the components are found and before the gold scaling, because Init is
    /// what sets gold. For example, gold 25 becomes 20 outside ProudMode, and gold 7 becomes 5
    /// because the cast truncates 5.6.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (gameManager == null)
        {
            gameManager = Singleton<GameManager>.Instance;
        }

        foot = unitTransform.Find("Foot").gameObject;
        hpBar = unitTransform.Find("HPBar").gameObject;
        enemyAnimator = GetComponent<Animator>();
        enemyBody = GetComponent<Rigidbody2D>();
        enemyRenderer = GetComponent<SpriteRenderer>();

        Init();

        if (!PersonalManager.Instance.ProudMode)
        {
            gold = (int)(gold * 0.8f);
        }

        borderPassed = false;
        enemyBody.gravityScale = 0f;
        // Update stays off until StartMoving has landed the enemy on its row.
        enabled = false;
    }

    protected override void Start()
    {
        towerManager = Singleton<TowerManager>.Instance;
        base.Start();
    }

    /// <summary>
    /// Cancels every running coroutine on this enemy, which includes attacks and movement, and
    /// stops it in place. ResumeUpdate is the counterpart and sets idle so the next Update can pick
    /// a new action.
    /// </summary>
    internal virtual void FreezeUpdate()
    {
        StopAllCoroutines();
        enabled = false;
        idle = false;
        attacking = false;

        enemyBody.velocity = Vector2.zero;
    }

    internal virtual void ResumeUpdate()
    {
        idle = true;
        attacking = false;
        attackDelay = false;
        enabled = true;
    }

    /// <summary>
    /// Waits for the whole death sequence, then registers with the pool and hides the object.
    /// </summary>
    protected virtual IEnumerator DestroyCoroutine()
    {
        yield return StartCoroutine(Die());

        Singleton<GameManager>.Instance.AddPool(this);
        gameObject.SetActive(false);
    }

    protected IEnumerator Die()
    {
        // Gold is paid at the start of the death, before the fade and the crystal roll.
        Singleton<GameManager>.Instance.AddGold(gold);

        hpBar.SetActive(false);
        // The collider is turned off and gravity is turned on, so the corpse falls out of play
        // without being hit again.
        unitCollider.enabled = false;
        enemyBody.velocity = Vector2.zero;
        enemyBody.gravityScale = 1f;

        enemyAnimator.Play(hitAnim);
        // Bosses get no generic death sound here.
        if (name.Contains("Pixie"))
        {
            Singleton<SoundManager>.Instance.PlaySFX("PixieDie");
        }
        else if (!(this is Boss))
        {
            Singleton<SoundManager>.Instance.PlaySFX("GoblinDie");
        }

        Color c = enemyRenderer.color;
        float elapsedTime = 0f;
        // Fades alpha linearly from 1 to 0 over about one second. Lerp clamps, so a long last
        // frame cannot push alpha below 0.
        while (elapsedTime < 1f)
        {
            yield return null;
            elapsedTime += Time.deltaTime;
            c.a = Mathf.Lerp(1f, 0f, elapsedTime);
            enemyRenderer.color = c;
        }
        // Alpha is restored after the fade so the pooled object is visible when it is reused.
        c.a = 1f;
        enemyRenderer.color = c;

        // drop crystal
        int r = Random.Range(1, 101);  // 1~100
        // With crystal_dropRate 30, rolls 1 to 30 drop, which is 30 percent. A rate of 0 never
        // drops and 100 always drops.
        if (r <= crystal_dropRate)
        {
            Singleton<GameManager>.Instance.AddCrystals(crystals);

            // Show drop crystal image
            DropCrystal dc = ParticlePoolManager.Instance.GetDropCrystal();
            // Puts the crystal image slightly up and to the left of the enemy.
            Vector2 dcPos = Position;
            dcPos.x -= 0.4f;
            dcPos.y += 0.4f;
            dc.Position = dcPos;
            dc.Show(crystals);
        }
    }
    #endregion -- Start & Init --

    internal void Idle()
    {
        idle = true;
        attacking = false;
        enemyAnimator.Play(idleAnim);
    }

    internal void ShowVictoryPose()
    {
        enemyAnimator.Play(winAnim);
    }

    protected static RuntimeAnimatorController LoadAnimator(string path)
    {
        return Resources.Load<RuntimeAnimatorController>("Sprites/Enemy/" + path);
    }

    internal override IEnumerator Hit(Unit u, GameEnum.AttackType element)
    {
        // do nothing
        yield break;
    }

    protected override void OnTap(TouchEvent ev)
    {
        // do nothing
    }

    internal override void RemoveUIControl()
    {

    }

    internal override string Title
    {
        get
        {
            return string.Empty;
        }
    }

    #region -- Private Methods --
    /// <summary>
    /// Refills hp from the current stat, which matters after EvilKing switches stat, and restarts
    /// movement from scratch.
    /// </summary>
    internal void StartAtRow(int targetRow)
    {
        hp = stat.baseHP;
        StopAllCoroutines();
        StartCoroutine(StartMoving(targetRow));
    }

    #region -- Moving & Enable --
    /// <summary>
    /// Drops the enemy under gravity with its collider and foot off until Row reaches targetRow.
    /// The foot is then enabled and the enemy waits until it stops falling, snaps to the row height
    /// and enables Update.
    /// </summary>
    protected virtual IEnumerator StartMoving(int targetRow)
    {
        enabled = false;

        unitCollider.enabled = false;
        enemyBody.gravityScale = 1f;
        Vector2 v = enemyBody.velocity;
        v.x = 0f;
        enemyBody.velocity = v;
        foot.SetActive(false);
        Idle();
        // Attack checks that require attackDelay to be clear, as in EvilKing.Update, wait until
        // landing.
        attackDelay = true;

        while (Row > targetRow)
        {
            yield return null;
        }

        foot.SetActive(true);
        // Waits until the downward velocity ends, meaning the enemy has landed.
        while (enemyBody.velocity.y < 0)
        {
            yield return null;
        }
        if (this is EnemyArcher || this is EnemyMage)
        {
            if (!name.Contains("Pixie"))
            {
                Singleton<SoundManager>.Instance.PlaySFX("EnemyGrounded");
            }
        }
        Vector2 pos = Position;
        pos.y = yPos[targetRow];
        Position = pos;

        attackDelay = false;
        unitCollider.enabled = true;
        enabled = true;
    }
    #endregion -- Moving & Enable --

    #region -- Collider --
    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("WindowBorder"))
        {
            borderPassed = false;
            // Only rightward motion is cancelled at the border; leftward motion continues.
            if (enemyBody.velocity.x > 0)
            {
                Vector2 v = enemyBody.velocity;
                v.x = 0f;
                enemyBody.velocity = v;
            }
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("WindowBorder"))
        {
            borderPassed = true;
        }
    }
    #endregion -- Collider --
    #endregion -- Private Methods --

    internal override void ShowHPBar(bool show)
    {
        if (show && Health == 0)
        {
            return; // HP bar flickering bug fix
        }
        hpBar.SetActive(show);
    }

    internal int ID
    {
        get;
        set;
    }

    /// <summary>
    /// Returns the enemy to its pooled state: full health, no coroutines, weightless, stopped and
    /// disabled.
    /// </summary>
    internal virtual void Reset()
    {
        StopAllCoroutines();
        hp = BaseHealth;
        idle = false;
        attacking = false;
        borderPassed = false;

        enemyBody.velocity = Vector2.zero;
        enemyBody.gravityScale = 0f;

        enabled = false;
        ShowHPBar(GameSettings.EnemyHP);
    }
}
