/*
 * GoblinThief is a melee enemy. Proud mode trades lower attack for more HP. Init sets the rewards
 * and copies the shared STATUS into stat.
 */
using GameEnum;
using UnityEngine;

public class GoblinThief : EnemyMelee {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 125;
            STATUS.attackPower = 8;
            STATUS.defense = 3;
            STATUS.speed = 2.4f;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 70;
            STATUS.attackPower = 12;
            STATUS.defense = 3;
            STATUS.speed = 2.4f;
            STATUS.attackDelay = .5f;
        }

        base.Awake();
    }

    protected override void Init() {
        gold = 75;

        crystal_dropRate = 10;
        crystals = 10;

        stat = STATUS;
    }

    /// <summary>
    /// Damage rises 5% when u is TYPE_NORMAL, truncated to an int. For example, 40 becomes 42.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if(u.Type == TYPE_NORMAL) {
            dmg = (int)(dmg * 1.05f);
        }

        return dmg;
    }
}
