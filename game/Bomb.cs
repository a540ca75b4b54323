/*
 * Fire bomb that damages every unit it touches and explodes on its first qualifying contact, then
 * disables itself after the explosion animation.
 */
using System.Collections;
using UnityEngine;

public class Bomb : Projectile
{
    protected static readonly int bombAnim = Animator.StringToHash("BombAnimation");
    protected static readonly int explodeAnim = Animator.StringToHash("ExplodeAnimation");

    protected Animator bombAnimator;
    protected BoxCollider2D bombCollider;
    protected bool isActive;

    protected override void Awake()
    {
        base.Awake();

        bombAnimator = GetComponent<Animator>();
        bombCollider = GetComponent<BoxCollider2D>();

        // Set after base.Awake; Projectile.OnDisable later resets element to NEUTRAL.
        element = GameEnum.AttackType.FIRE;
    }

    protected override IEnumerator OnTriggerEnter2D(Collider2D other)
    {
        bool hit = true;
        Unit u = other.GetComponent<Unit>();
        if (u != null)
        {
            // Health is read before damage is applied, so a unit that was already dead does not
            // set off the explosion; a collider without a Unit always counts as a hit.
            hit = u.Health > 0;
            u.ApplyDamage(owner, pow, element);

            if (ailment != 0 && u is Enemy)
            {
                ((Enemy)u).ApplyAilment(ailment);
            }
        }

        // Damage is applied before this check, so units that touch the bomb during the 0.6 second
        // explosion are still damaged, but isActive stops a second explosion.
        if (hit && isActive)
        {
            isActive = false;
            projectileBody.velocity = Vector2.zero;
            // With velocity zeroed and gravity off, the bomb stays in place while the explosion
            // plays.
            projectileBody.gravityScale = 0;
            yield return StartCoroutine(PreDie());
            projectileObject.SetActive(false);
        }
    }

    protected override IEnumerator PreDie()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Bomb");

        bombAnimator.Play(explodeAnim);

        yield return new WaitForSeconds(0.6f);
    }

    private void OnEnable()
    {
        // Re-arms a pooled bomb: it can explode again, it falls again, and its collider is back
        // on.
        isActive = true;
        projectileBody.gravityScale = 1;
        SetCollider(true);
        bombAnimator.Play(bombAnim);
    }

    private void SetColliderSize(float size)
    {
        bombCollider.size = new Vector2(size, size);
    }

    internal void SetCollider(bool enabled)
    {
        bombCollider.enabled = enabled;
    }
}
