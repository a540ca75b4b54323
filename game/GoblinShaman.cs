/*
 * GoblinShaman is a mage enemy with a 1 s cast time. Awake picks proud-mode or normal stats into
 * the shared STATUS. Init sets the rewards, stat and castTime.
 */
using GameEnum;
using UnityEngine;

public class GoblinShaman : EnemyMage {
    internal const float CAST_TIME = 1;

    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 60;
            STATUS.attackPower = 12;
            STATUS.defense = 1;
            STATUS.speed = 10;
            STATUS.attackDelay = 1;
        } else {
            STATUS.baseHP = 40;
            STATUS.attackPower = 10;
            STATUS.defense = 2;
            STATUS.speed = 10;
            STATUS.attackDelay = 1.2f;
        }

        base.Awake();
    }

    protected override void Init() {
        gold = 35;

        crystal_dropRate = 5;
        crystals = 5;

        stat = STATUS;

        castTime = CAST_TIME;
    }

    #region OVERRIDE FUNCTION

    /// <summary>
    /// Every element except NEUTRAL, SKILL_NEUTRAL included, loses 10%. For example, 15 becomes
    /// 13.5, which truncates to 13.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if (element != AttackType.NEUTRAL) {
            dmg = (int)(dmg * 0.9f);
        }

        return dmg;
    }

    #endregion OVERRIDE FUNCTION
}
