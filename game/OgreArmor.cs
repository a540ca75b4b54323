/*
 * OgreArmor is a heavy melee enemy. Awake picks proud-mode or normal stats into the shared STATUS.
 * Init sets the "OgreAttack" sound, the rewards and stat.
 */
using GameEnum;
using UnityEngine;

public class OgreArmor : EnemyMelee {
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 250;
            STATUS.attackPower = 15;
            STATUS.defense = 10;
            STATUS.speed = 0.8f;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 180;
            STATUS.attackPower = 15;
            STATUS.defense = 8;
            STATUS.speed = 0.8f;
            STATUS.attackDelay = .5f;
        }

        base.Awake();
    }

    protected override void Init() {
        attackSFX = "OgreAttack";

        gold = 100;

        crystal_dropRate = 5;
        crystals = 15;

        stat = STATUS;
    }
    #region OVERRIDE FUNCTION

    /// <summary>
    /// Damage falls to 75% when u is TYPE_ARCHER, truncated to an int. For example, 15 becomes
    /// 11.25, which truncates to 11.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if(u.Type == TYPE_ARCHER) {
            dmg = (int)(dmg * 0.75f);
        }

        return dmg;
    }

    #endregion OVERRIDE FUNCTION
}
