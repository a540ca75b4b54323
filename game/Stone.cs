/*
 * Thrown stone that plays its flight animation when enabled, and a rock-hit sound and 0.3 second
 * hit animation before the base class disables it.
 */
using System.Collections;
using UnityEngine;

public class Stone : Projectile
{
	protected static readonly int flyAnim = Animator.StringToHash("StoneAnimation");
	protected static readonly int hitAnim = Animator.StringToHash("StoneHitAnimation");
	
	protected Animator stoneAnimator;
	
    protected override void Awake()
    {
        base.Awake();
        
        this.stoneAnimator = projectileObject.GetComponent<Animator>();
    }

    protected override IEnumerator PreDie()
    {
        Singleton<SoundManager>.Instance.PlaySFX("RockHit");

		stoneAnimator.Play(hitAnim);
		
        // Replaces the base class's 0.5 second delay.
        yield return new WaitForSeconds(0.3f);
    }

	private void OnEnable()
	{
		stoneAnimator.Play(flyAnim);
	}
}
