/*
 * PixieSpeed is a fast flying melee enemy on PixieMelee, with identical stats in both modes. Init
 * sets the rewards and stat.
 */
using GameEnum;
using UnityEngine;

public class PixieSpeed : PixieMelee {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 100;
            STATUS.attackPower = 8;
            STATUS.defense = 2;
            STATUS.speed = 3;
            STATUS.attackDelay = 0.5f;
        } else {
            STATUS.baseHP = 100;
            STATUS.attackPower = 8;
            STATUS.defense = 2;
            STATUS.speed = 3;
            STATUS.attackDelay = 0.5f;
        }

        base.Awake();
    }

    protected override void Init() {
        gold = 75;

        crystal_dropRate = 15;
        crystals = 10;

        stat = STATUS;
    }

    /// <summary>
    /// Both neutral kinds pass through unchanged; other elements are cut to 60%, overriding
    /// PixieMelee's 65%. For example, 13 becomes 7.8, which truncates to 7.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if (element != AttackType.NEUTRAL && element != AttackType.SKILL_NEUTRAL) {
            dmg = (int)(dmg * 0.6f);
        }

        return dmg;
    }
}
