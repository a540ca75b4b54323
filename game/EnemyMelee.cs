/*
 * Abstract melee enemy that walks left and fights what it touches. Touching a tower, barrack or
 * hero while walking stops it and stores that unit as targetUnit. GetTarget then keeps or drops
 * the target and resumes or stops walking, and DoAttackCycle damages the target directly. Hit
 * answers a normal-type attacker with a counter and a knockback before walking on.
 */
using System;
using UnityEngine;
using Random = System.Random;
using System.Collections;
using System.Collections.Generic;

public abstract class EnemyMelee : EnemyArmy {
    protected Unit targetUnit;

    protected string attackSFX;

    protected static readonly int forwardAnim = Animator.StringToHash("ForwardAnimation");
    protected static readonly int damageAnim = Animator.StringToHash("DamageAnimation");

    protected override void Awake() {
        base.Awake();
        unitType = TYPE_NORMAL;
        // Starts before the border, so Knockback has no effect until borderPassed is set.
        borderPassed = false;

        // A subclass may set attackSFX in a field initializer; otherwise the default sound is
        // used.
        if (attackSFX == null) {
            attackSFX = "GoblinAttack";
        }
    }

    protected override IEnumerator StartMoving(int targetRow) {
        yield return StartCoroutine(base.StartMoving(targetRow));
        Forward(true);
    }

    internal override void ResumeUpdate() {
        base.ResumeUpdate();
        Forward(true);
    }

    /// <summary>
    /// idle follows walk, so a walking unit counts as idle and EnemyArmy.Update keeps looking for
    /// targets.
    /// </summary>
    protected void Forward(bool walk) {
        Move(walk);
        idle = walk;
    }

    protected void Move(bool walk) {
        if (walk) {
            Vector2 vv = enemyBody.velocity;
            vv.x = -Speed;
            enemyBody.velocity = vv;
            enemyAnimator.Play(forwardAnim);
        } else {
            Vector2 vv = enemyBody.velocity;
            vv.x = 0;
            enemyBody.velocity = vv;
            enemyAnimator.Play(idleAnim);
        }
    }

    protected override Unit GetTarget() {
        if (targetUnit != null) {
            // Drops a dead target or one more than 1.5 units to the left: at x 5, a target at 3.2
            // is 1.8 away and is dropped.
            if (targetUnit.Health == 0 || Position.x - targetUnit.Position.x > 1.5f) {
                targetUnit = null;
            }
        }

        if (targetUnit == null) {
            // Without a target, the unit looks for a building on this row, then on the next. It
            // walks while that building is more than 1.5 units away, and stops if there is none.
            Building b = towerManager.GetBuilding(Row);
            if (b == null) { b = towerManager.GetBuilding(Row + 1); }
            if (b != null) {
                if (Position.x - b.Position.x > 1.5f) {
                    if (enemyBody.velocity.x == 0) {
                        Forward(true);
                    }
                }
            } else {
                if (enemyBody.velocity.x < 0) {
                    Move(false);
                }
            }
        } else {
            // With a target, the unit is set walking again; DoAttackCycle stops it with
            // Forward(false) when the attack begins.
            if (enemyBody.velocity.x == 0) {
                Forward(true);
            }
        }

        return targetUnit;
    }

    protected override IEnumerator DoAttackCycle(Unit target) {
        Forward(false);
        attacking = true;
        SoundManager.Instance.PlaySFX(attackSFX);
        PlayAttack();
        // Damage is applied at once, at the start of the animation.
        target.ApplyDamage(this, stat.attackPower, GameEnum.AttackType.NEUTRAL);
        yield return new WaitForSeconds(0.5f);
        attacking = false;
    }

    /// <summary>
    /// Reacts only to normal-type attackers and not to SKILL_NEUTRAL hits. A counterable attacker
    /// takes one counter hit and loses its counterable flag. The unit then stands for 0.4 s, is
    /// knocked back at 3 units per second, shows damage for 0.5 s, forgets its target and walks on.
    /// </summary>
    internal override IEnumerator Hit(Unit u, GameEnum.AttackType element) {
        if (u == null || u.Type != TYPE_NORMAL) yield break;

        if (element == GameEnum.AttackType.SKILL_NEUTRAL) yield break;

        Forward(false);
        attacking = true;
        if (u != null && u.Counterable) {
            u.Counterable = false;
            u.ApplyDamage(this, stat.attackPower, stat.element);
        }
        enemyBody.velocity = Vector2.zero;
        PlayAttack();
        yield return new WaitForSeconds(0.4f);

        Knockback(3f);
        enemyAnimator.Play(damageAnim);
        yield return new WaitForSeconds(0.5f);

        attacking = false;
        targetUnit = null;
        Forward(true);
    }

    protected void OnTriggerStay2D(Collider2D other) {
        // Only while walking (idle true) does contact with a tower, barrack or hero stop the unit
        // and make that unit the target.
        if (idle) {
            if (other.CompareTag("Tower") || other.CompareTag("Barrack") || other.CompareTag("Hero")) {
                enemyBody.velocity = Vector2.zero;
                targetUnit = other.GetComponent<Unit>();
                attacking = false;
            }
        }
    }

    protected override void OnTriggerExit2D(Collider2D other) {
        // Losing contact with a tower or hero clears the target; every other tag, barracks
        // included, goes to the base handler.
        if (other.CompareTag("Tower") || other.CompareTag("Hero")) {
            targetUnit = null;
        } else {
            base.OnTriggerExit2D(other);
        }
    }

}
