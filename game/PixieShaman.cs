/*
 * PixieShaman is a flying mage with a 0.8 s cast time. Proud mode raises only attack power. Init
 * sets the rewards, stat and castTime. StartMoving turns gravity on only while the base movement
 * runs, so the shaman hovers afterwards.
 */
using GameEnum;
using UnityEngine;
using System.Collections;

public class PixieShaman : EnemyMage {
    internal const float CAST_TIME = .8f;

    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 50;
            STATUS.attackPower = 35;
            STATUS.defense = 1;
            STATUS.speed = 10;
            STATUS.attackDelay = 1;
        } else {
            STATUS.baseHP = 50;
            STATUS.attackPower = 25;
            STATUS.defense = 1;
            STATUS.speed = 10;
            STATUS.attackDelay = 1;
        }

        base.Awake();
    }

    protected override void Init() {
        gold = 75;

        crystal_dropRate = 15;
        crystals = 20;

        stat = STATUS;

        castTime = CAST_TIME;
    }

    protected override IEnumerator StartMoving (int targetRow) {
        enemyBody.gravityScale = 1;

        yield return StartCoroutine (base.StartMoving(targetRow));

        enemyBody.gravityScale = 0;
    }

    #region OVERRIDE FUNCTION

    /// <summary>
    /// Every element except NEUTRAL, SKILL_NEUTRAL included, is halved. For example, 25 becomes
    /// 12.5, which truncates to 12.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if (element != AttackType.NEUTRAL) {
            dmg = (int)(dmg * 0.5f);
        }

        return dmg;
    }
    #endregion OVERRIDE FUNCTION
}
