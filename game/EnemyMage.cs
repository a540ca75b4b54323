/*
 * Abstract mage enemy that casts pooled dark-fire projectiles. It targets the tower line on its
 * row first, and otherwise a melee army ahead on the same row. DoAttackCycle chants for castTime,
 * plays the attack and launches one of two reusable projectiles straight to the left. The
 * projectiles are made in Awake, stay inactive until cast, and are destroyed with the mage.
 */
using System;
using UnityEngine;
using Random = System.Random;
using System.Collections;
using System.Collections.Generic;

public abstract class EnemyMage : EnemyArmy {
    protected GameObject[] magicAttackObjects;
    protected Transform[] magicAttackTransform;
    protected Rigidbody2D[] magicAttackBody;
    protected MagicAttack[] magicAttack;

    protected float castTime;

    protected string attackSFX = "EnemyMageAttack";
    protected static int chantAnim = Animator.StringToHash("ChantAnimation");

    protected override void Awake() {
        base.Awake();
        unitType = TYPE_MAGE;
        // Two projectiles let a new cast start while the previous one is still active.
        magicAttackObjects = new GameObject[2];
        magicAttackTransform = new Transform[2];
        magicAttackBody = new Rigidbody2D[2];
        magicAttack = new MagicAttack[2];

        magicAttackObjects[0] = CreateMagicAttackParticle();
        magicAttackTransform[0] = magicAttackObjects[0].GetComponent<Transform>();
        magicAttackBody[0] = magicAttackObjects[0].GetComponent<Rigidbody2D>();
        magicAttack[0] = magicAttackObjects[0].GetComponent<MagicAttack>();
        magicAttackObjects[0].SetActive(false);

        magicAttackObjects[1] = CreateMagicAttackParticle();
        magicAttackTransform[1] = magicAttackObjects[1].GetComponent<Transform>();
        magicAttackBody[1] = magicAttackObjects[1].GetComponent<Rigidbody2D>();
        magicAttack[1] = magicAttackObjects[1].GetComponent<MagicAttack>();
        magicAttackObjects[1].SetActive(false);

        // Mages can be knocked back from the start.
        borderPassed = true;
    }

    protected override Unit GetTarget() {
        Unit target = towerManager.GetTowerLine(Row);
        if (target == null) {
            target = GetRowArmy(GameManager.GetMelees());
        }
        return target;
    }

    protected override IEnumerator DoAttackCycle(Unit target) {
        Vector3 unitPos = unitTransform.position;

        GameObject magicObject;
        Transform magicTransform;
        Rigidbody2D magicBody;
        MagicAttack magic;

        // Takes slot 1 while slot 0 is still active, otherwise slot 0.
        if (magicAttackObjects[0].activeSelf) {
            magicObject = magicAttackObjects[1];
            magicTransform = magicAttackTransform[1];
            magicBody = magicAttackBody[1];
            magic = magicAttack[1];
        } else {
            magicObject = magicAttackObjects[0];
            magicTransform = magicAttackTransform[0];
            magicBody = magicAttackBody[0];
            magic = magicAttack[0];
        }

        // The spawn point is half a unit left of and 0.3 above the position read when the cycle
        // began, and is set before chanting.
        Vector2 magicPos = unitPos;
        magicPos.x -= 0.5f;
        magicPos.y += 0.3f;
        magicTransform.position = magicPos;

        PlayChant();
        // The cycle lasts castTime + 0.5 s before StartAttack's cooldown begins; the projectile
        // appears 0.3 s into the attack animation.
        yield return new WaitForSeconds(castTime);

        SoundManager.Instance.PlaySFX(attackSFX);
        PlayAttack();
        yield return new WaitForSeconds(0.3f);
        magicObject.SetActive(true);
        // Flies left along a horizontal line at 6 units per second, whatever the target's
        // position.
        magicBody.velocity = new Vector2(-6f, 0);
        magic.SetAttr(this, stat.attackPower, GameEnum.AttackType.NEUTRAL, NONE);

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Marks the mage busy while it chants so that no new attack starts; attacking stays false
    /// until PlayAttack.
    /// </summary>
    protected void PlayChant() {
        idle = false;
        attacking = false;
        enemyAnimator.Play(chantAnim);
    }

    private static GameObject CreateMagicAttackParticle() {
        return (GameObject)Instantiate(Resources.Load("Prefabs/Particles/Enemy/DarkFire"));
    }

    internal override void Destroy() {
        for (int i = 0; i < magicAttackObjects.Length; i++) {
            Destroy(magicAttackObjects[i]);
        }
        base.Destroy();
    }
}
