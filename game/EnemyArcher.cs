/*
 * Abstract archer enemy that shoots pooled arrows at a target chosen by a fixed priority. The
 * EnemyArmy update loop asks GetTarget for a target and runs DoAttackCycle, which aims for
 * aimTime, plays the attack, then launches one of two reusable arrows. The arrows are created in
 * Init, stay inactive until fired, and are destroyed along with the archer.
 */
using System;
using UnityEngine;
using Random = System.Random;
using System.Collections;
using System.Collections.Generic;

public abstract class EnemyArcher : EnemyArmy {
    protected GameObject[] arrowObjects;
    protected Transform[] arrowTransforms;
    protected Rigidbody2D[] arrowBodies;
    protected Projectile[] arrows;

    protected float aimTime;

    protected string attackSFX = "EnemyArcherAttack";

    protected static int aimAnim = Animator.StringToHash("AimAnimation");

    protected override void Awake() {
        unitType = TYPE_ARCHER;
        base.Awake();
        // Archers count as past the border from the start, so Knockback can push them.
        borderPassed = true;
    }

    protected override void Init() {
        // Two arrows let a new shot be prepared while the previous arrow is still flying; each
        // stays inactive until DoAttackCycle fires it.
        arrowObjects = new GameObject[2];
        arrowTransforms = new Transform[2];
        arrowBodies = new Rigidbody2D[2];
        arrows = new Projectile[2];

        for (int i = 0; i < arrowObjects.Length; i++) {
            GameObject arrow = CreateArrow();
            arrowTransforms[i] = arrow.GetComponent<Transform>();
            arrowBodies[i] = arrow.GetComponent<Rigidbody2D>();
            arrows[i] = arrow.GetComponent<ArrowEnemy>();
            arrow.SetActive(false);
            arrowObjects[i] = arrow;
        }
    }

    /// <summary>
    /// Priority: a melee army on the same row to the left; else the living hero on the same row to
    /// the left; else a building on this row; else the first melee army on a lower row to the left;
    /// else the hero on any row if to the left; else the first building found scanning rows
    /// downward to row 0. Returns null when nothing applies.
    /// </summary>
    protected override Unit GetTarget() {
        int row = Row;
        float xpos = Position.x;

        Unit target;
        List<Army> melees = GameManager.GetMelees();
        target = GetRowArmy(melees);
        if (target == null) {
            Hero hero = GameManager.GameHero;
            target = hero;
            if (target == null || target.Health == 0 ||
                target.Row != Row || target.Position.x + UNIT_WIDTH >= xpos) {

                target = towerManager.GetBuilding(row);
                if (target == null) {
                    target = melees.Find(delegate(Army a) {
                        return a != null && a.Row < row && a.Position.x + UNIT_WIDTH < xpos;
                    });
                    if (target == null) {
                        if (hero != null) {
                            if (hero.Position.x + UNIT_WIDTH < xpos) {
                                target = hero;
                            }
                        }

                        for (int i = row - 1; i >= 0 && target == null; i--) {
                            target = towerManager.GetBuilding(i);
                        }
                    }
                }
            }
        }

        return target;
    }

    protected override IEnumerator DoAttackCycle(Unit e) {
        // Uses slot 1 while slot 0 is still active, otherwise slot 0.
        int idx = arrowObjects[0].activeSelf ? 1 : 0;
        // The position is read before aiming, so the shot starts from where the archer stood when
        // the cycle began.
        Vector2 unitPos = unitTransform.position;

        TakeAim();
        yield return new WaitForSeconds(aimTime);

        // attack
        if (e != null) {    // null if target dead while aiming
            SoundManager.Instance.PlaySFX(attackSFX);
            Unit attackTarget = e;

            Vector2 arrowPos = unitPos;
            arrowPos.x -= 0.5f;
            arrowPos.y += 0.5f;
            arrowTransforms[idx].position = arrowPos;

            PlayAttack();
            yield return new WaitForSeconds(0.2f);

            // give arrow a velocity
            arrowObjects[idx].SetActive(true);
            Vector2 targetPos = attackTarget.Position;
            targetPos.x += 0.5f;
            Vector2 v0;
            // Close shots at a lower row fly straight at speed 5. An archer at (10, 2) and a
            // target at (8, 0) give targetPos (8.5, 0), a gap of 1.5, and v0 = (-0.6, -0.8) * 5 =
            // (-3, -4). All other shots take GameManager's initial velocity from the arrow start
            // to the target.
            if (unitPos.x - targetPos.x < 3 && attackTarget.Row < Row) {
                v0 = (targetPos - unitPos).normalized * 5f;
            } else {
                v0 = GameManager.GetInitialVelocity(arrowPos, targetPos);
            }
            arrowBodies[idx].velocity = v0;
            arrows[idx].SetAttr(this, stat.attackPower, GameEnum.AttackType.NEUTRAL, NONE);

            yield return new WaitForSeconds(0.3f);
        }
    }

    private static GameObject CreateArrow() {
        return (GameObject)Instantiate(Resources.Load("Prefabs/Particles/Enemy/Arrow"));
    }

    /// <summary>
    /// The arrows are separate scene objects, so they are destroyed here along with the archer.
    /// </summary>
    internal override void Destroy() {
        for (int i = 0; i < arrowObjects.Length; i++) {
            Destroy(arrowObjects[i]);
        }
        base.Destroy();
    }

    /// <summary>
    /// Clearing idle stops EnemyArmy.Update from starting a new attack while the archer aims;
    /// attacking stays false until PlayAttack.
    /// </summary>
    protected void TakeAim() {
        idle = false;
        attacking = false;
        enemyAnimator.Play(aimAnim);
    }
}
