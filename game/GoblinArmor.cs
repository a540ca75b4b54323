/*
 * Armored goblin melee enemy. Awake fills the shared STATUS with proud-mode or normal values
 * before the base Awake runs, and Init gives it to stat along with the rewards.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class GoblinArmor : EnemyMelee {

    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 150;
            STATUS.attackPower = 12;
            STATUS.defense = 7;
            STATUS.speed = 1.2f;
            STATUS.attackDelay = 0.5f;
        } else {
            STATUS.baseHP = 100;
            STATUS.attackPower = 9;
            STATUS.defense = 4;
            STATUS.speed = 1.2f;
            STATUS.attackDelay = 0.5f;
        }
        base.Awake();
    }

    protected override void Init() {
        gold = 40;
        crystal_dropRate = 10;
        crystals = 5;
        stat = STATUS;
    }

    protected override int ProcessDamage(Unit u, int dmg, GameEnum.AttackType element) {
        if (u.Type == TYPE_ARCHER) {
            // Hits from archer-type attackers are cut to 80%, truncated: 9 becomes (int)7.2 = 7.
            // Other attackers deal full damage.
            dmg = (int)(dmg * 0.8f);
        }
        return dmg;
    }

}
