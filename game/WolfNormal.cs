/*
 * WolfNormal is the basic Wolf with no damage modifier. Awake picks proud-mode or normal stats
 * into the shared STATUS. Init sets the rewards and stat.
 */
using GameEnum;
using UnityEngine;

public class WolfNormal : Wolf {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 125;
            STATUS.attackPower = 12;
            STATUS.defense = 3;
            STATUS.speed = 2.4f;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 70;
            STATUS.attackPower = 9;
            STATUS.defense = 3;
            STATUS.speed = 2.4f;
            STATUS.attackDelay = .5f;
        }

        base.Awake();
    }

    protected override void Init() {
        gold = 50;

        crystal_dropRate = 10;
        crystals = 8;

        stat = STATUS;
    }
}
