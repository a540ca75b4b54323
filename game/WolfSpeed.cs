/*
 * WolfSpeed is the fastest Wolf, at speed 3.2. Proud mode raises HP and attack. Init sets the
 * rewards and copies STATUS into stat, and no damage modifier applies.
 */
using GameEnum;
using UnityEngine;

public class WolfSpeed : Wolf {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 120;
            STATUS.attackPower = 15;
            STATUS.defense = 2;
            STATUS.speed = 3.2f;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 90;
            STATUS.attackPower = 13;
            STATUS.defense = 2;
            STATUS.speed = 3.2f;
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
}
