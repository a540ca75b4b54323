/*
 * OgreCatapult is a ranged enemy. Awake picks proud-mode or normal stats. Init builds a pool of
 * two stone projectiles from a Resources prefab and sets the rewards, stat and a 1 s aim time.
 */
using GameEnum;
using UnityEngine;
using System;

public class OgreCatapult : EnemyArcher {
    internal const float AIM_TIME = 1;

    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 200;
            STATUS.attackPower = 30;
            STATUS.defense = 5;
            STATUS.speed = 1;
            STATUS.attackDelay = 1;
        } else {
            STATUS.baseHP = 150;
            STATUS.attackPower = 20;
            STATUS.defense = 5;
            STATUS.speed = 1;
            STATUS.attackDelay = 1;
        }
        
        base.Awake();
    }

    #region INITIALIZE

    protected override void Init() {
        gold = 90;

        crystal_dropRate = 3;
        crystals = 25;

        // These four parallel arrays share one index: slot i holds the object, Transform,
        // Rigidbody2D and Stone component of the same projectile. The pool has two entries.
        arrowObjects = new GameObject[2];
        arrowTransforms = new Transform[2];
        arrowBodies = new Rigidbody2D[2];
        arrows = new Stone[2];

        for(int i = 0; i < arrowObjects.Length; i++) {
            GameObject arrow = CreateArrow();

            arrowTransforms[i] = arrow.GetComponent<Transform>();
            arrowBodies[i] = arrow.GetComponent<Rigidbody2D>();
            arrows[i] = arrow.GetComponent<Stone>();
            
            // Each stone stays inactive after creation, so nothing appears until it is used.
            arrow.SetActive(false);

            arrowObjects[i] = arrow;
        }

        stat = STATUS;

        aimTime = AIM_TIME;
    }

    static GameObject CreateArrow() {
        // Resources.Load returns an Object, which is cast to GameObject. The prefab must sit at
        // this path under a Resources folder for Instantiate to succeed.
        return (GameObject)Instantiate(Resources.Load("Prefabs/Particles/Enemy/Stone"));
    }
    #endregion INITIALIZE

    #region OVERRIDE FUNCTION
    
    /// <summary>
    /// Damage rises 10% when u is TYPE_ARCHER, truncated to an int. For example, 20 becomes 22.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if(u.Type == TYPE_ARCHER) {
            dmg = (int)(dmg * 1.1f);
        }

        return dmg;
    }
    #endregion OVERRIDE FUNCTION
}
