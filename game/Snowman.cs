/*
 * Snowman dropped from above that freezes enemies it touches without damaging them, then melts
 * with an effect when it reaches the ground.
 */
using System.Collections;
using UnityEngine;

public class Snowman : Projectile
{
    private static readonly int defaultAnim = Animator.StringToHash("SnowmanAnimation");
    private static readonly int meltAnim = Animator.StringToHash("SnowmanMeltAnimation");

    private GameObject meltFX;
	private Animator snowmanAnimator;

    protected override void Awake()
    {
        base.Awake();

        snowmanAnimator = GetComponent<Animator>();
        // The prefab must have a child named "Effect", or Awake throws.
        meltFX = projectileTransform.Find("Effect").gameObject;
        meltFX.SetActive(false);
    }

    protected override IEnumerator OnTriggerEnter2D(Collider2D other)
    {
        // On touching ground it stops in place, shows the melt effect for 0.3 seconds, and then
        // disables itself.
        if (other.CompareTag("Ground"))
        {
            projectileBody.isKinematic = true;
            projectileBody.velocity = Vector2.zero;
            yield return StartCoroutine(PreDie());
            
            projectileObject.SetActive(false);
        }
        else if (other.CompareTag("Enemy"))
        {
            // Enemy contact only freezes; nothing stops the fall, and no damage is dealt.
            Enemy e = other.GetComponent<Enemy>();
            e.ApplyAilment(Enemy.FREEZE);
        }
    }

    protected override IEnumerator PreDie()
    {
        meltFX.SetActive(true);
        snowmanAnimator.Play(meltAnim);

        yield return new WaitForSeconds(0.3f);

        meltFX.SetActive(false);
    }

    private void OnEnable()
    {
        snowmanAnimator.Play(defaultAnim);
    }

    internal void Drop(float x)
    {
        // Starts at height 7 above the given x and falls under its Rigidbody2D.
        Position = new Vector2(x, 7);
        projectileObject.SetActive(true);
    }
}
