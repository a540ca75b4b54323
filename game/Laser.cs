/*
 * Laser projectile that plays its flight animation when enabled and a 0.2 second hit animation
 * before the base class disables it.
 */
using System.Collections;
using UnityEngine;

public class Laser : Projectile
{
	private static readonly int laserAnim = Animator.StringToHash("LaserAnimation");
	private static readonly int hitAnim = Animator.StringToHash("LaserHitAnimation");
	
	private Animator laserAnimator;

    protected override void Awake()
    {
        base.Awake();
        
        this.laserAnimator = projectileObject.GetComponent<Animator>();
    }

    protected override IEnumerator PreDie()
    {
		laserAnimator.Play(hitAnim);
		
        // This shorter wait takes the place of the base class's 0.5 second delay before disabling.
        yield return new WaitForSeconds(0.2f);
    }

	private void OnEnable()
	{
		laserAnimator.Play(laserAnim);
	}
}
