/*
 * OgreShaman is a mage enemy with a 1 s cast time. Awake picks proud-mode or normal stats into the
 * shared STATUS. Init sets the rewards, stat and castTime.
 */
using GameEnum;
using UnityEngine;

public class OgreShaman : EnemyMage {
    internal const float CAST_TIME = 1;

    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 100;
            STATUS.attackPower = 24;
            STATUS.defense = 2;
            STATUS.speed = 8;
            STATUS.attackDelay = 1;
        } else {
            STATUS.baseHP = 75;
            STATUS.attackPower = 15;
            STATUS.defense = 2;
            STATUS.speed = 8;
            STATUS.attackDelay = 1;
        }

        base.Awake();
    }

    protected override void Init() {
        gold = 40;

        crystal_dropRate = 7;
        crystals = 3;

        stat = STATUS;

        castTime = CAST_TIME;
    }

    /// <summary>
    /// Both neutral kinds pass through unchanged; any other element loses 5%. For example, 24
    /// becomes 22.8, which truncates to 22.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if (element != AttackType.NEUTRAL && element != AttackType.SKILL_NEUTRAL) {
            dmg = (int)(dmg * 0.95f);
        }

        return dmg;
    }
}
