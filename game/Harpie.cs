/*
 * Runs a boss that attacks towers and heroes normally but treats other targets with a dive. It
 * rises above the field, places itself over a column and falls through it, zeroing the health of
 * the barracks it passes. It then flies diagonally back to the right edge at a random row and
 * walks forward again. The collider, HP bar and foot stay off from the dive until it lands back.
 */
using UnityEngine;
using System.Collections;

public class Harpie : Boss
{
    private const float ATTACK_DISTANCE = 2f;  // diameter

    private GameObject dustFX;
    private Transform dustTransform;

    private static readonly int specialAnim = Animator.StringToHash("SpecialAnimation");
    private static readonly int diveAnim = Animator.StringToHash("DiveAnimation");

    protected override void Awake()
    {
        base.Awake();

        dustTransform = unitTransform.Find("DustEffect");
        dustFX = dustTransform.gameObject;
        dustFX.SetActive(false);

        unitType = TYPE_NORMAL;
        borderPassed = false;
    }

    protected override void Init()
    {
        attackDistance = ATTACK_DISTANCE;
        stat.baseHP = 70000;
        stat.attackPower = 90;
        stat.defense = 10;
        stat.speed = 2f;
        stat.attackDelay = 2f;
        stat.element = GameEnum.AttackType.FIRE;
    }

    protected override IEnumerator StartMoving(int targetRow)
    {
        yield return StartCoroutine(base.StartMoving(targetRow));
        Forward();
    }

    private void FlyUp()
    {
        enemyBody.gravityScale = 0f;
        enemyBody.velocity = new Vector2(0f, 10f);
    }

    /// <summary>
    /// A non-tower, non-hero target is cast to Barrack in this branch, so only a barrack is
    /// expected here.
    /// </summary>
    protected override IEnumerator AttackCycle()
    {
        idle = false;
        attacking = true;

        if (target.CompareTag("Tower") || target.CompareTag("Hero"))  // well...
        {
            StartCoroutine(AttackNormal());
        }
        else
        {
            foot.SetActive(false);
            enemyAnimator.Play(specialAnim);

            // The special animation lifts the Harpie; the loop waits until it is at least at y 7.
            while (Position.y < 7f)
            {
                yield return new WaitForFixedUpdate();
            }

            // A random column is used only if it has a barrack in row 0; otherwise the current
            // target's column is used.
            int targetCol = Random.Range(0, TowerManager.NWIDTH);
            if (towerManager.GetBarrack(0, targetCol) == null)
            {
                targetCol = ((Barrack)target).Column;
            }
            int targetRow = 4;

            unitCollider.enabled = false;
            hpBar.SetActive(false);

            float towerWidth = towerManager.TowerWidth;
            // Centers the Harpie over the chosen column. For example, with tower width 1 and
            // column 2, x is StartXBarrack plus 2.5.
            Position = new Vector2(towerManager.StartXBarrack + 0.5f * towerWidth + targetCol * towerWidth, 7f);
            enemyAnimator.Play(diveAnim);
            enemyBody.velocity = Vector2.zero;
            enemyBody.gravityScale = 1f;

            // Falls under gravity. Each frame in which Row is below targetRow, the barrack at
            // targetRow is destroyed and targetRow moves one row down. Starting from 4, at most
            // one barrack is destroyed per frame.
            while (Position.y > 0f)
            {
                if (Row < targetRow)
                {
                    Barrack b = towerManager.GetBarrack(targetRow--, targetCol);
                    if (b != null)
                    {
                        b.Health = 0;
                    }
                }
                yield return null;
            }
            // Dropping the target means the next attack needs a new target.
            target = null;

            // start climbing up on a new column
            attacking = false;
            attackDelay = true;

            // compute new position
            int[] nPlatform = towerManager.NumPlatforms;
            int row = Random.Range(0, nPlatform.Length + 1);  // 0 ~ 6
            float xNew = 11.2f;
            // Row is drawn from 0 to the platform row count inclusive, and y rises one unit per
            // row from the ground height.
            float yNew = 1.285678f + row;

            // flew downward, now climbing up and move back
            Position = new Vector2(Position.x, 1.285678f);

            Vector2 dir = new Vector2(xNew - Position.x, yNew - Position.y);
            dir.Normalize();
            // Flips the sprite and turns it so its up axis points against the flight direction
            // while it flies back diagonally at 10 units per second.
            unitTransform.localScale = new Vector3(-1f, 1f, 0f);
            unitTransform.up = -dir;
            enemyAnimator.Play(diveAnim);
            enemyBody.gravityScale = 0f;
            enemyBody.velocity = dir * 10f;

            // Flies until it reaches x 11.2, then restores orientation, snaps to the chosen row
            // and re-enables collision, the HP bar and the foot.
            while (Position.x < xNew)
            {
                yield return new WaitForFixedUpdate();
            }
            unitTransform.localScale = new Vector3(1f, 1f, 0f);
            unitTransform.up = Vector3.up;
            Position = new Vector2(xNew, yNew);
            unitCollider.enabled = true;
            hpBar.SetActive(true);
            foot.SetActive(true);
            enemyBody.velocity = Vector2.zero;
            enemyBody.gravityScale = 1f;

            attackDelay = false;
            idle = true;
            Forward();
        }
    }
}
