/*
 * Runs a boss that attacks towers, heroes and unsupported barracks normally. For any other barrack
 * target it smashes the ground row, destroying every row 0 barrack at 0.2 second intervals. It
 * then leaps up, reappears at x 11 above a random row, falls onto it and walks forward again. The
 * collider stays off from the smash until the landing.
 */
using UnityEngine;
using System.Collections;

public class Minotaur : Boss
{
    private const float ATTACK_DISTANCE = 2f;  // diameter

    private GameObject dustFX;
    private Transform dustTransform;

    private static readonly int jumpUpAnim = Animator.StringToHash("JumpUpAnimation");
    private static readonly int jumpDownAnim = Animator.StringToHash("JumpDownAnimation");
    private static readonly int postJumpDownAnim = Animator.StringToHash("PostJumpDownAnimation");
    private static readonly int specialAnim = Animator.StringToHash("SpecialAnimation");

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
        stat.baseHP = 100000;
        stat.attackPower = 70;
        stat.defense = 10;
        stat.speed = 2f;
        stat.attackDelay = 3f;
        stat.element = GameEnum.AttackType.FIRE;
    }

    protected override IEnumerator StartMoving(int targetRow)
    {
        yield return StartCoroutine(base.StartMoving(targetRow));
        Forward();
    }

    internal override IEnumerator Hit(Unit u, GameEnum.AttackType element)
    {
        yield return StartCoroutine(base.Hit(u, element));
    }

    protected override IEnumerator AttackCycle()
    {
        idle = false;
        attacking = true;

        // The special attack is used only against a barrack that has another barrack below it or
        // that sits on row 0.
        if (target.CompareTag("Tower") || target.CompareTag("Hero") || IsStoneBelow)
        {
            Singleton<SoundManager>.Instance.PlaySFX("MinotaurSpecial");
            StartCoroutine(AttackNormal());
        }
        else
        {
            unitCollider.enabled = false;
            enemyAnimator.Play(specialAnim);
            yield return new WaitForSeconds(0.5f);
            Singleton<SoundManager>.Instance.PlaySFX("MinotaurSpecial");
            // Runs on its own, so the jump below starts while barracks are still being destroyed.
            StartCoroutine(DestroyBarracks());
            target = null;

            attacking = false;
            attackDelay = true;

            Vector2 v = Vector2.zero;
            enemyBody.gravityScale = 0f;
            foot.SetActive(false);

            enemyAnimator.Play(jumpUpAnim);
            yield return new WaitForSeconds(0.18f);
            v.y = 10f;
            enemyBody.velocity = v;

            Vector2 dustPos = dustTransform.localPosition;
            // Unparenting leaves the dust at the take-off spot while the Minotaur rises. The dust
            // is reattached and returned to its saved local position afterwards.
            dustTransform.parent = null;
            dustFX.SetActive(true);
            Singleton<SoundManager>.Instance.PlaySFX("MinotaurGround");
            yield return new WaitForSeconds(0.3f);
            dustFX.SetActive(false);
            dustTransform.parent = unitTransform;
            dustTransform.localPosition = dustPos;

            while (Position.y < 7f)
            {
                yield return null;
            }

            // compute new position
            int[] nPlatform = towerManager.NumPlatforms;
            int row = Random.Range(0, nPlatform.Length + 1);  // 0 ~ 6
            float xNew = 11f;
            // Row is drawn from 0 to the platform row count inclusive. Row 0 gives y 1.285678, and
            // each higher row adds 1.
            float yNew = 1.285678f + row;

            Position = new Vector2(xNew, 7f);
            enemyBody.velocity = Vector2.zero;
            enemyBody.gravityScale = 1f;
            enemyAnimator.Play(jumpDownAnim);

            // Falls under gravity until it passes the target height, then snaps exactly onto it.
            while (Position.y > yNew)
            {
                yield return null;
            }

            Position = new Vector2(xNew, yNew);
            foot.SetActive(true);
            Singleton<SoundManager>.Instance.PlaySFX("MinotaurGround");

            dustFX.SetActive(true);
            enemyAnimator.Play(postJumpDownAnim);
            yield return new WaitForSeconds(0.3f);
            dustFX.SetActive(false);

            attackDelay = false;
            idle = true;
            unitCollider.enabled = true;

            Forward();
        }
    }

    /// <summary>
    /// True only when the target is above row 0 and there is no barrack directly below it in the
    /// same column. A target on row 0 gives false.
    /// </summary>
    private bool IsStoneBelow
    {
        get
        {
            int targetRow = target.Row;
            if (targetRow > 0)
            {
                Barrack b = towerManager.GetBarrack(targetRow - 1, ((Barrack)target).Column);
                return b == null;
            }
            return false;
        }
    }

    /// <summary>
    /// Walks row 0 from column 3 down to column 0. It waits 0.2 seconds after each existing barrack
    /// it destroys, and empty columns cost no wait.
    /// </summary>
    private IEnumerator DestroyBarracks()
    {
        int idx = 3;
        while (idx >= 0)
        {
            Barrack b = towerManager.GetBarrack(0, idx);
            if (b != null)
            {
                b.Health = 0;
                yield return new WaitForSeconds(0.2f);
            }
            idx--;
        }
    }
}
