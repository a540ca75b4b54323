/*
 * PixieMelee is the base for flying melee enemies. After the base movement it turns gravity off
 * and holds the row height. GetTarget drops stale targets and looks up the main tower for the
 * current row. If that tower is on another row, FlyDownTo descends to it before the pixie moves
 * forward again. Damage from any element other than the two neutral kinds is reduced.
 */
using GameEnum;
using UnityEngine;
using System.Collections;

public abstract class PixieMelee : EnemyMelee {
    protected override void Awake() {
        base.Awake();
        // This runs after base.Awake, so TYPE_MOBILE replaces whatever type the base set.
        unitType = TYPE_MOBILE;
    }

    protected override IEnumerator StartMoving (int targetRow) {
        yield return StartCoroutine (base.StartMoving(targetRow));

        // With gravity off, the pixie hovers at the row height it is snapped to below.
        enemyBody.gravityScale = 0;

        Vector2 pos = Position;
        pos.y = yPos[targetRow];
        Position = pos;
    }

    #region TARGETING

    protected override Unit GetTarget() {
        if (targetUnit != null) {
            // A target is dropped when it is dead or more than 1 unit behind in x. For example,
            // with the pixie at x 5 and the target at x 3.5, the gap of 1.5 exceeds 1.
            if (targetUnit.Health == 0 || Position.x - targetUnit.Position.x > 1) {
                targetUnit = null;
            }
        }

        if (targetUnit == null) {
            Tower mainT = towerManager.GetMainTower(Row);

            if (mainT != null) {
                if (mainT.Row == Row) {
                    if (enemyBody.velocity.x == 0 && Position.x - mainT.Position.x > 1) {
                        Forward(true);
                    }
                } else {
                    // Descending replaces every other coroutine the pixie is running.
                    StopAllCoroutines();
                    StartCoroutine (FlyDownTo (mainT.Row));
                }
            } else if (enemyBody.velocity.x < 0) {
                Move(false);
            }
        } else if (enemyBody.velocity.x == 0) {
            Forward(true);
        }

        return targetUnit;
    }

    protected IEnumerator FlyDownTo (int row) {
        // Disabling the component stops its Update callbacks during the descent.
        enabled = false;

        float targetY = yPos[row];
        enemyBody.velocity = new Vector2 (0, -stat.speed);

        Forward(false);

        foot.SetActive(false);
        attackDelay = true;

        // The loop also ends if the downward velocity is halted, so the coroutine does not wait
        // forever.
        while (Position.y > targetY && enemyBody.velocity.y < 0) {
            yield return new WaitForFixedUpdate();
        }

        enemyBody.velocity = Vector2.zero;

        // Fixed-step motion can overshoot the row height, so y is snapped to it exactly.
        Vector2 pos = Position;
        pos.y = targetY;
        Position = pos;

        attackDelay = false;
        foot.SetActive(true);

        Forward(true);

        enabled = true;
    }

    #endregion TARGETING

    #region OVERRIDE FUNCTION

    /// <summary>
    /// Both neutral kinds pass through unchanged; other elements are cut to 65%. For example, 20
    /// becomes 13.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if(element != AttackType.NEUTRAL && element != AttackType.SKILL_NEUTRAL) {
            dmg = (int)(dmg * 0.65f);
        }

        return dmg;
    }

    #endregion OVERRIDE FUNCTION
}
