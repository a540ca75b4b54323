/*
 * Boss extends Enemy with a patrol, counter and attack loop. ForwardCoroutine walks the boss left
 * and pauses, over and over, while idle is true. OnTriggerStay2D picks a tower, barrack or hero to
 * target and stops the boss. Update then starts the subclass's AttackCycle once the boss is idle,
 * off cooldown and not attacking. Hit answers melee blows with a counter. When hp reaches 0,
 * Update stops every coroutine, disables itself and runs DestroyCoroutine, which tells GameManager
 * the boss died before the base teardown.
 */
using UnityEngine;
using System.Collections;

public abstract class Boss : Enemy {
    #region CONFIG

    protected float attackDistance;

    #endregion CONFIG

    protected Unit target;

    #region ANIMATION

    protected readonly int forwardAnim = Animator.StringToHash("ForwardAnimation");
    protected readonly int attackAnim = Animator.StringToHash("AttackAnimation");

    #endregion ANIMATION

    #region PUBLIC FUNCTION

    /// <summary>
    /// Forward stops all coroutines first, so any attack in progress is dropped when the boss
    /// resumes.
    /// </summary>
    internal override void ResumeUpdate() {
        base.ResumeUpdate();
        
        Forward();
    }
    
    #endregion PUBLIC FUNCTION
    
    #region MOVEMENT

    /// <summary>
    /// Stopping first keeps a single ForwardCoroutine running; two copies would fight over the
    /// velocity.
    /// </summary>
    protected void Forward() {
        StopAllCoroutines();
        StartCoroutine(ForwardCoroutine());
    }

    protected IEnumerator ForwardCoroutine() {
        idle = true;
        
        // Negative speed moves the boss toward lower x. Copying the whole velocity and changing
        // only x leaves the vertical component as the body has it.
        float spd = -Speed;
        Vector2 v = enemyBody.velocity;
        
        // Each pass moves for 1 s and stands for 3 s. With Speed 2 the boss covers about 2 units
        // every 4 s. The loop ends when idle is set false, as Hit's counter does.
        while (idle) {
            enemyAnimator.Play(forwardAnim);
            v.x = spd;
            enemyBody.velocity = v;

            yield return new WaitForSeconds(1);

            enemyAnimator.Play(idleAnim);
            v.x = 0;
            enemyBody.velocity = v;

            yield return new WaitForSeconds(3);
        }
    }
    
    #endregion MOVEMENT
    
    #region COMBAT

    #region SELF DEFENSE
    
    /// <summary>
    /// A counter needs all of these: the boss is idle, the attacker is tagged Melee and is
    /// Counterable, and the element is not SKILL_NEUTRAL. Clearing Counterable stops the same
    /// attacker from triggering a second counter. After the cooldown, the boss patrols again if its
    /// target is gone, dead or too far left. For example, with the boss at x 10, the target at x 7
    /// and attackDistance 2, the gap of 3 exceeds 2, so Forward runs.
    /// </summary>
    internal override IEnumerator Hit(Unit u, GameEnum.AttackType element) {
        if (!idle || u == null || !u.CompareTag("Melee") || element == GameEnum.AttackType.SKILL_NEUTRAL) yield break;
        
        if (u.Counterable) {
            idle = false;
            
            u.Counterable = false;
            enemyBody.velocity = Vector2.zero;
            attacking = true;
            
            u.ApplyDamage(this, stat.attackPower, stat.element);
            enemyAnimator.Play(attackAnim);
            
            yield return new WaitForSeconds(0.5f);
            
            Idle();
            attackDelay = true;

            yield return new WaitForSeconds(stat.attackDelay);
            attackDelay = false;

            if (target == null || target.Health == 0 || Position.x - target.Position.x > attackDistance) {
                target = null;
                Forward();
            } else {
                Idle();
            }
        }
    }
    
    #endregion SELF DEFENSE
    
    #region ATTACK
    
    /// <summary>
    /// The StopAllCoroutines call ends ForwardCoroutine before the attack cycle starts. On death,
    /// setting enabled to false stops later Update calls, so DestroyCoroutine starts only once.
    /// </summary>
    protected virtual void Update() {
        if (hp > 0) {
            if (idle) {
                if (!attackDelay && !attacking) {
                    if (target != null) {
                        StopAllCoroutines();
                        StartCoroutine(AttackCycle());
                    }
                }
            }
        } else {
            StopAllCoroutines();
            enabled = false;
            StartCoroutine(DestroyCoroutine());
        }
    }

    protected abstract IEnumerator AttackCycle();
    
    /// <summary>
    /// While several units overlap, the one with the greatest x is kept as the target. The boss's
    /// velocity is zeroed on every physics step of contact.
    /// </summary>
    protected void OnTriggerStay2D (Collider2D other) {
        if (idle) {
            if(other.CompareTag("Tower") || other.CompareTag("Barrack") || other.CompareTag("Hero")) {
                Unit u = other.GetComponent<Unit>();

                if(target == null || u.Position.x > target.Position.x) {
                    target = u;
                }
                
                enemyBody.velocity = Vector2.zero;
            }
        }
    }
    
    #endregion ATTACK

    /// <summary>
    /// Damage is always NEUTRAL, whatever stat.element holds. The target is cleared after the 0.5 s
    /// swing, so OnTriggerStay2D must find it again during the cooldown, or the boss goes back to
    /// patrolling.
    /// </summary>
    protected IEnumerator AttackNormal() {
        target.ApplyDamage(this, stat.attackPower, GameEnum.AttackType.NEUTRAL);
        enemyAnimator.Play(attackAnim);
        
        yield return new WaitForSeconds(0.5f);
        
        target = null;

        Idle();

        attacking = false;

        attackDelay = true;
        
        yield return new WaitForSeconds(stat.attackDelay);
        attackDelay = false;

        if (target == null || target.Health == 0 || Position.x - target.Position.x > attackDistance) {
            target = null;
            Forward();
        }
    }
    
    #endregion COMBAT
    
    #region OVERRIDE FUNCTION
    
    internal override void ApplyAilment (int code) {

    }

    internal override void Knockback(float vx) {

    }

    protected override IEnumerator DestroyCoroutine() {
        Singleton<GameManager>.Instance.OnBossDie();

        yield return StartCoroutine (base.DestroyCoroutine());
    }

    #endregion OVERRIDE FUNCTION
}
