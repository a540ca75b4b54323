/*
 * PixieScout is a flying archer. Init pools two ArrowEnemy projectiles and sets a 0.5 s aim time.
 * StartMoving turns gravity on for the base movement and off afterward. Damage from most elements
 * is heavily reduced.
 */
using GameEnum;
using UnityEngine;
using System.Collections;

public class PixieScout : EnemyArcher {
    internal const float AIM_TIME = .5f;

    internal static Status STATUS;

    protected override void Awake() {
        if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 75;
            STATUS.attackPower = 4;
            STATUS.defense = 2;
            STATUS.speed = 10;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 75;
            STATUS.attackPower = 4;
            STATUS.defense = 2;
            STATUS.speed = 10;
            STATUS.attackDelay = .5f;
        }

        base.Awake();
    }

    #region INITIALIZE

    protected override void Init() {
        gold = 65;

        crystal_dropRate = 15;
        crystals = 10;

        // These four parallel arrays share one index per pooled arrow, with two arrows in the
        // pool. Each arrow stays inactive after creation.
        arrowObjects = new GameObject[2];
        arrowTransforms = new Transform[2];
        arrowBodies = new Rigidbody2D[2];
        arrows = new ArrowEnemy[2];

        for(int i = 0; i < arrowObjects.Length; i++) {
            GameObject arrow = CreateArrow();

            arrowTransforms[i] = arrow.GetComponent<Transform>();
            arrowBodies[i] = arrow.GetComponent<Rigidbody2D>();
            arrows[i] = arrow.GetComponent<ArrowEnemy>();

            arrow.SetActive(false);

            arrowObjects[i] = arrow;
        }

        stat = STATUS;

        aimTime = AIM_TIME;
    }

    static GameObject CreateArrow() {
        return (GameObject)Instantiate(Resources.Load("Prefabs/Particles/Enemy/Arrow"));
    }
    #endregion INITIALIZE

    protected override IEnumerator StartMoving (int targetRow) {
        // Gravity applies only while the base movement runs. Afterwards the pixie hovers wherever
        // that movement left it, with no snap to the row height.
        enemyBody.gravityScale = 1;

        yield return StartCoroutine (base.StartMoving(targetRow));

        enemyBody.gravityScale = 0;
    }

    #region OVERRIDE FUNCTION

    /// <summary>
    /// Every element except NEUTRAL, SKILL_NEUTRAL included, is cut to 35%. For example, 20 becomes
    /// 7.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if (element != AttackType.NEUTRAL) {
            dmg = (int)(dmg * 0.35f);
        }

        return dmg;
    }
    #endregion OVERRIDE FUNCTION
}
