/*
 * OgreNormal is a basic melee enemy with no damage modifier. Awake picks proud-mode or normal
 * stats into the shared STATUS. Init sets the "OgreAttack" sound, small gold and crystal rewards,
 * and stat.
 */
using GameEnum;
using UnityEngine;

public class OgreNormal : EnemyMelee {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 150;
            STATUS.attackPower = 15;
            STATUS.defense = 5;
            STATUS.speed = 0.8f;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 100;
            STATUS.attackPower = 10;
            STATUS.defense = 5;
            STATUS.speed = 0.8f;
            STATUS.attackDelay = .5f;
        }

        base.Awake();
    }

    protected override void Init() {
        attackSFX = "OgreAttack";

        gold = 30;

        crystal_dropRate = 2;
        crystals = 2;

        stat = STATUS;
    }
}
