/*
 * Magic projectile that plays its flight animation when enabled, and on hit plays an optional
 * sound and a 0.2 second hit animation.
 */
using System.Collections;
using UnityEngine;

public class MagicAttack : Projectile
{
	/// <summary>
	/// Optional sound; when left null the hit plays silently.
	/// </summary>
	public AudioClip hitSFX; 
	
	protected static readonly int magicAnim = Animator.StringToHash("MagicAnimation");
	protected static readonly int hitAnim = Animator.StringToHash("MagicHitAnimation");
	
	protected Animator magicAnimator;

    protected override void Awake()
    {
        base.Awake();
        
        magicAnimator = projectileObject.GetComponent<Animator>();
    }

    protected override IEnumerator PreDie()
    {
    	if (hitSFX != null)
    	{
    		Singleton<SoundManager>.Instance.PlaySFX(hitSFX);	
    	}
		magicAnimator.Play(hitAnim);
		
        yield return new WaitForSeconds(0.2f);
    }

	/// <summary>
	/// Virtual so subclasses can add to what happens on enable.
	/// </summary>
	protected virtual void OnEnable()
	{
		magicAnimator.Play(magicAnim);
	}
}
