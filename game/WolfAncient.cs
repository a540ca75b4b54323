/*
 * WolfAncient derives from EnemyMelee directly, not from Wolf, so it keeps the standard attack.
 * Its stats match in both modes, with the element fixed to NEUTRAL. Init marks it TYPE_MOBILE and
 * sets the rewards and stat.
 */
using GameEnum;
using UnityEngine;

public class WolfAncient : EnemyMelee {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 250;
            STATUS.attackPower = 28;
            STATUS.defense = 5;
            STATUS.speed = 2.8f;
            STATUS.element = AttackType.NEUTRAL;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 250;
            STATUS.attackPower = 28;
            STATUS.defense = 5;
            STATUS.speed = 2.8f;
            STATUS.element = AttackType.NEUTRAL;
            STATUS.attackDelay = .5f;
        }

        base.Awake();
    }

    protected override void Init() {
        unitType = TYPE_MOBILE;

        gold = 75;

        crystal_dropRate = 10;
        crystals = 15;

        stat = STATUS;
    }

    #region OVERRIDE FUNCTION
    
    /// <summary>
    /// Every element except NEUTRAL multiplies damage by UNIT_WIDTH, and the result is truncated to
    /// an int.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if (element != AttackType.NEUTRAL) {
            dmg = (int)(dmg * UNIT_WIDTH);
        }

        return dmg;
    }
    #endregion OVERRIDE FUNCTION
}
