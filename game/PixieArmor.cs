/*
 * PixieArmor is a flying melee enemy built on PixieMelee. Awake fills the shared STATUS, with
 * proud mode adding only HP. Init sets the unit type to TYPE_MOBILE, the rewards and stat.
 */
using GameEnum;
using UnityEngine;

public class PixieArmor : PixieMelee {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 120;
            STATUS.attackPower = 10;
            STATUS.defense = 4;
            STATUS.speed = 2;
            STATUS.attackDelay = 0.5f;
        } else {
            STATUS.baseHP = 90;
            STATUS.attackPower = 10;
            STATUS.defense = 4;
            STATUS.speed = 2;
            STATUS.attackDelay = 0.5f;
        }

        base.Awake();
    }

    protected override void Init() {
        unitType = TYPE_MOBILE;

        gold = 90;

        crystal_dropRate = 15;
        crystals = 10;

        stat = STATUS;
    }
}
