/*
 * OgreBrute is a melee enemy whose proud-mode stats raise HP and attack and lower speed from 1.6
 * to 1.2. Init sets the "OgreAttack" sound, the rewards and stat.
 */
using GameEnum;
using UnityEngine;

public class OgreBrute : EnemyMelee {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 300;
            STATUS.attackPower = 25;
            STATUS.defense = 5;
            STATUS.speed = 1.2f;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 225;
            STATUS.attackPower = 20;
            STATUS.defense = 5;
            STATUS.speed = 1.6f;
            STATUS.attackDelay = .5f;
        }
        
        base.Awake();
    }

    protected override void Init() {
        attackSFX = "OgreAttack";

        gold = 110;

        crystal_dropRate = 5;
        crystals = 17;

        stat = STATUS;
    }

    /// <summary>
    /// Damage falls 5% when u is TYPE_NORMAL, truncated to an int. For example, 25 becomes 23.75,
    /// which truncates to 23.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if(u.Type == TYPE_NORMAL) {
            dmg = (int)(dmg * 0.95f);
        }

        return dmg;
    }
}
