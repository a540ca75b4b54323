/*
 * WolfBrute is a Wolf with a tougher proud-mode profile. Init sets the rewards and copies the
 * shared STATUS into stat.
 */
using GameEnum;
using UnityEngine;

public class WolfBrute : Wolf {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 175;
            STATUS.attackPower = 22;
            STATUS.defense = 2;
            STATUS.speed = 2.4f;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 125;
            STATUS.attackPower = 18;
            STATUS.defense = 2;
            STATUS.speed = 2.4f;
            STATUS.attackDelay = .5f;
        }

        base.Awake();
    }

    protected override void Init() {
        gold = 60;

        crystal_dropRate = 10;
        crystals = 10;

        stat = STATUS;
    }

    /// <summary>
    /// Damage falls to 80% when u is TYPE_ARCHER, truncated to an int. For example, 18 becomes
    /// 14.4, which truncates to 14.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if(u.Type == TYPE_ARCHER) {
            dmg = (int)(dmg * 0.8f);
        }

        return dmg;
    }
}
