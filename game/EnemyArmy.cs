/*
 * Base class for enemy soldiers. While the unit is alive and the game is not won, Update asks the
 * subclass's GetTarget for a target whenever the unit is idle, not attacking and off cooldown.
 * StartAttack then runs the subclass's DoAttackCycle followed by the attack delay. Freeze, slow
 * and poison run as timed coroutines that change Speed, AttackDelay and health, and RenderAilments
 * tints the sprite to match. On death or victory, Update tears the unit down once.
 */
using System;
using UnityEngine;
using Random = System.Random;
using System.Collections;
using System.Collections.Generic;

public abstract class EnemyArmy : Enemy {
    /// <summary>
    /// Ailment durations in seconds.
    /// </summary>
    private const float FROZEN_TIME = 10f, POISON_TIME = 10f, SLOW_TIME = 8f;

    private static readonly Color FREEZE_COLOR = new Color(0, 150f/255, 1, 1);
    private static readonly Color POISON_COLOR = new Color(45f/255, 106f/255, 83f/255, 1);

    protected static readonly int attackAnim = Animator.StringToHash("AttackAnimation");

    protected bool freeze, slow, poison;
    private float freezeElapsedTime, freezeTime, poisonElapsedTime, poisonTime, nextPoisonTime, slowElapsedTime, slowTime;

    protected abstract Unit GetTarget();
    protected abstract IEnumerator DoAttackCycle(Unit target);

    /// <summary>
    /// Freeze and slow multiply together: a base speed of 1.6 gives 0.48 when frozen, 0.8 when
    /// slowed and 0.24 with both.
    /// </summary>
    protected override float Speed {
        get {
            float ret = stat.speed;
            if (freeze) ret *= 0.3f;
            if (slow) ret *= 0.5f;
            return ret;
        }
    }

    /// <summary>
    /// Freeze and slow each double the delay, so 0.5 s becomes 2 s with both.
    /// </summary>
    protected override float AttackDelay {
        get {
            float delay = stat.attackDelay;
            if (freeze) delay *= 2;
            if (slow) delay *= 2;
            return delay;
        }
    }

    protected override void Start() {
        base.Start();
        StartCoroutine(RenderAilments());
    }

    internal override void Reset() {
        base.Reset();
        freeze = slow = poison = false;
        StartCoroutine(RenderAilments());
    }

    private void Update() {
        // The else branch runs on death and also when the game is won; disabling the component
        // makes it run only once.
        if (hp > 0 && !gameManager.Win) {
            if (idle && !attacking && !attackDelay) {
                Unit e = GetTarget();
                if (e != null) {
                    StartCoroutine(StartAttack(e));
                }
            }
        } else {
            StopAllCoroutines();
            enabled = false;

            Singleton<GameManager>.Instance.UnregisterUnit(this, killer);

            Hero h = GameManager.GameHero;
            // Only a kill by the hero grants experience, equal to this unit's gold value.
            if (h != null && killer == h) {
                h.AddExp(gold);
            }

            StartCoroutine(DestroyCoroutine());
        }
    }

    internal override void ResumeUpdate() {
        // Clears the cooldown flag in case the coroutine that resets it was stopped; if the flag
        // stayed true, Update would never attack again.
        attackDelay = false;
        base.ResumeUpdate();
    }

    /// <summary>
    /// Runs the subclass's attack to its end, returns to idle, then holds attackDelay for
    /// AttackDelay seconds, and only then can Update start the next attack.
    /// </summary>
    protected IEnumerator StartAttack(Unit target) {
        yield return StartCoroutine(DoAttackCycle(target));

        Idle();
        attackDelay = true;
        yield return new WaitForSeconds(AttackDelay);
        attackDelay = false;
    }

    protected void PlayAttack() {
        idle = false;
        attacking = true;
        enemyAnimator.Play(attackAnim);
    }

    /// <summary>
    /// Returns the first army in list order that is on this row and whose x + UNIT_WIDTH is still
    /// left of this unit. Null entries are skipped, and null is returned when none qualifies.
    /// </summary>
    protected Army GetRowArmy(List<Army> la) {
        float xpos = Position.x;
        return la.Find(delegate(Army a) {
            return a != null && a.Row == Row && a.Position.x + UNIT_WIDTH < xpos;
        });
    }

    /// <summary>
    /// Applies a changed Speed only while the unit is moving left. A stopped unit keeps zero
    /// velocity until something next sets its velocity from Speed.
    /// </summary>
    private void UpdateMoveSpeed() {
        if (enemyBody.velocity.x < 0) {
            Vector2 vv = enemyBody.velocity;
            vv.x = -Speed;
            enemyBody.velocity = vv;
        }
    }

    /// <summary>
    /// Unknown codes are ignored.
    /// </summary>
    internal override void ApplyAilment(int code) {
        switch (code) {
            case FREEZE: StartCoroutine(StartFreeze()); break;
            case POISON: StartCoroutine(StartPoisoned()); break;
            case SLOW: StartCoroutine(StartSlow()); break;
        }
    }

    private IEnumerator StartFreeze() {
        // A repeat freeze only resets the running coroutine's elapsed time, extending the freeze
        // to a full 10 seconds from now; this new coroutine then ends at once.
        if (freeze) {
            freezeElapsedTime = 0;
        } else {
            enemyRenderer.color = FREEZE_COLOR;
            freezeElapsedTime = 0;
            freezeTime = FROZEN_TIME;
            freeze = true;
            UpdateMoveSpeed();
            while (freeze && freezeElapsedTime < freezeTime) {
                freezeElapsedTime += Time.deltaTime;
                yield return null;
            }
            freeze = false;
            UpdateMoveSpeed();
        }
    }

    private IEnumerator StartPoisoned() {
        // Reapplying restarts the ticks with the elapsed time. Each tick deals 10% of base health,
        // truncated. Ticks come at about 0, 2, 4, 6 and 8 seconds, so five ticks in total.
        nextPoisonTime = 0;
        int poisonDmg = (int)(0.1f * BaseHealth);
        if (poison) {
            poisonElapsedTime = 0;
        } else {
            poisonElapsedTime = 0;
            poisonTime = POISON_TIME;
            poison = true;
            while (poison && poisonElapsedTime < poisonTime) {
                poisonElapsedTime += Time.deltaTime;

                if (poisonElapsedTime > nextPoisonTime) {
                    // With BaseHealth 35, each tick takes (int)3.5 = 3, which is 15 over the five
                    // ticks.
                    Health -= poisonDmg;
                    nextPoisonTime += 2f;
                }

                yield return null;
            }
            poison = false;
        }
    }

    private IEnumerator StartSlow() {
        // As with freeze, a repeat slow restarts the 8-second timer of the coroutine already
        // running.
        if (slow) {
            slowElapsedTime = 0;
        } else {
            slowElapsedTime = 0;
            slowTime = SLOW_TIME;
            slow = true;
            UpdateMoveSpeed();
            while (slow && slowElapsedTime < slowTime) {
                slowElapsedTime += Time.deltaTime;
                yield return null;
            }
            slow = false;
            UpdateMoveSpeed();
        }
    }

    /// <summary>
    /// Runs until health reaches zero. With both freeze and poison, the tint alternates between the
    /// two colors every half second; slow has no tint.
    /// </summary>
    private IEnumerator RenderAilments() {
        while (hp > 0) {
            bool noAilment = !(freeze || poison);

            if (noAilment) {
                enemyRenderer.color = Color.white;
            } else {
                if (freeze) {
                    enemyRenderer.color = FREEZE_COLOR;
                    yield return new WaitForSeconds(0.5f);
                }

                if (poison) {
                    enemyRenderer.color = POISON_COLOR;
                    yield return new WaitForSeconds(0.5f);
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    internal override void Knockback(float vx) {
        // Only units past the border are pushed. The x velocity is replaced, so a positive vx
        // moves the enemy back to the right against its leftward walk.
        if (borderPassed) {
            Vector2 vel = enemyBody.velocity;
            vel.x = vx;
            enemyBody.velocity = vel;
        }
    }

}
