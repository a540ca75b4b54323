/*
 * Ice wall building that falls under gravity, freezing and damaging enemies on the way down. When
 * it lands it registers with the tower manager and melts by 10 health per second. It unregisters
 * and disables itself once its health reaches zero.
 */
using System.Collections;
using UnityEngine;

public class IceWall : Building
{
    private static readonly int magicAnim = Animator.StringToHash("MagicAnimation");
    private static readonly int hitAnim = Animator.StringToHash("MagicHitAnimation");
    private static readonly int hitAnim2 = Animator.StringToHash("MagicHitAnimation2");

    private GameObject projectileObject;
    private Transform projectileTransform;

    private Rigidbody2D iceBody;
    private Animator magicAnimator;

    private bool fall = false;
    private Unit owner;
    private int pow;

    internal override int Defense
    {
        get
        {
            // Fixed defense value, whatever the base building's value is.
            return 3;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Assigned after base.Awake, so it replaces whatever value the base set.
        baseHP = 2000;

        iceBody = unitObject.GetComponent<Rigidbody2D>();
        magicAnimator = unitObject.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        // Each activation of a pooled wall restores full health and starts a new fall.
        Health = BaseHealth;
        iceBody.gravityScale = 1;
        fall = true;

        magicAnimator.Play(magicAnim);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Landing stops the fall, registers the wall with the tower manager, and starts melting.
        if (other.CompareTag("Ground"))
        {
            iceBody.gravityScale = 0;
            iceBody.velocity = Vector2.zero;
            fall = false;
            Singleton<TowerManager>.Instance.RegisterIceWall(this);

            magicAnimator.Play(hitAnim);

            StartCoroutine(StartMelt());
        }
        else if (fall && other.CompareTag("Enemy"))
        {
            Enemy e = other.GetComponent<Enemy>();
            e.ApplyDamage(owner, pow, GameEnum.AttackType.ICE);
            e.ApplyAilment(Enemy.FREEZE);
        }
    }

    private void Update()
    {
        // Checked every frame, so the wall is removed whether it reaches zero health by melting or
        // by other damage.
        if (hp <= 0)
        {
            Singleton<TowerManager>.Instance.UnregisterIceWall(this);
            unitObject.SetActive(false);
        }
    }

    private IEnumerator StartMelt()
    {
        // OnTriggerEnter2D sets fall to false before starting this coroutine, so the loop does
        // run.
        if (!fall)
        {
            // If BaseHealth is 2000, hp50 is 1000; melting alone goes below it at 990 after 101
            // seconds and reaches zero after 200 seconds.
            int hp50 = BaseHealth / 2;
            bool above50 = true;
            
            while (hp > 0)
            {
                yield return new WaitForSeconds(1);
                Health = hp - 10;
                // The second hit animation plays once per activation, the first time health is
                // below half.
                if (above50 && hp < hp50)
                {
                    above50 = false;
                    magicAnimator.Play(hitAnim2);
                }
            }
        }
    }

    /// <summary>
    /// Left empty so tapping an ice wall does nothing.
    /// </summary>
    protected override void OnTap(TouchEvent ev)
    {   
    }

    /// <summary>
    /// Must be called before the wall falls, or falling hits use a null owner and zero power.
    /// </summary>
    internal void SetAttr(Unit owner, int pow)
    {
        this.owner = owner;
        this.pow = pow;
    }

    internal override string Title
    {
        get
        {
            // No title and no HP bar are shown for an ice wall.
            return string.Empty;
        }
    }

    internal override void ShowHPBar(bool show)
    {
        
    }
}
