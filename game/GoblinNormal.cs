/*
 * Basic goblin melee enemy. Awake fills the shared STATUS with proud-mode or normal values before
 * the base Awake runs.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class GoblinNormal : EnemyMelee {

    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 50;
            STATUS.attackPower = 7;
            STATUS.defense = 3;
            STATUS.speed = 1.6f;
            STATUS.attackDelay = 0.5f;
        } else {
            STATUS.baseHP = 35;
            STATUS.attackPower = 5;
            STATUS.defense = 3;
            STATUS.speed = 1.6f;
            STATUS.attackDelay = 0.5f;
        }
        base.Awake();
    }

    /// <summary>
    /// Sets the gold and crystal rewards and gives the shared STATUS to stat.
    /// </summary>
    protected override void Init() {
        gold = 25;
        crystal_dropRate = 1;
        crystals = 2;
        stat = STATUS;
    }

}
