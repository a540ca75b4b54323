/*
 * PixieNormal is a flying melee enemy on PixieMelee. Init sets the rewards and copies the shared
 * STATUS into stat.
 */
using GameEnum;
using UnityEngine;

public class PixieNormal : PixieMelee {
    internal static Status STATUS;

    protected override void Awake() {
        // Both branches assign identical values, so proud mode does not change this enemy's stats.
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 50;
            STATUS.attackPower = 8;
            STATUS.defense = 5;
            STATUS.speed = 2.4f;
            STATUS.attackDelay = 0.5f;
        } else {
            STATUS.baseHP = 50;
            STATUS.attackPower = 8;
            STATUS.defense = 5;
            STATUS.speed = 2.4f;
            STATUS.attackDelay = 0.5f;
        }

        base.Awake();
    }

    protected override void Init() {
        gold = 50;

        crystal_dropRate = 15;
        crystals = 5;

        stat = STATUS;
    }
}
