/*
 * GoblinScout is an archer enemy. Awake fills the shared STATUS from the proud-mode flag before
 * calling base.Awake. Init calls base.Init, then sets the gold and crystal rewards, copies STATUS
 * into stat and sets the aim time.
 */
using GameEnum;
using UnityEngine;

public class GoblinScout : EnemyArcher {

    internal const float AIM_TIME = .5f;

    /// <summary>
    /// STATUS is static, so every GoblinScout shares it. Each Awake rewrites it before anything
    /// reads it.
    /// </summary>
    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 75;
            STATUS.attackPower = 3;
            STATUS.defense = 2;
            STATUS.speed = 5;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 60;
            STATUS.attackPower = 7;
            STATUS.defense = 4;
            STATUS.speed = 4;
            STATUS.attackDelay = .7f;
        }

        base.Awake();
    }

    protected override void Init() {
        base.Init();

        gold = 35;

        crystal_dropRate = 5;
        crystals = 5;

        stat = STATUS;

        aimTime = AIM_TIME;
    }

    static GameObject CreateArrow() {
        return (GameObject)Instantiate(Resources.Load("Prefabs/Particles/Enemy/Arrow"));
    }

    #region OVERRIDE FUNCTION

    /// <summary>
    /// Damage rises 5% when u is TYPE_NORMAL, truncated to an int. For example, 20 becomes 21, but
    /// 7 becomes 7.35, which truncates back to 7.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if(u.Type == TYPE_NORMAL) {
            dmg = (int)(dmg * 1.05f);
        }

        return dmg;
    }

    #endregion OVERRIDE FUNCTION
}
