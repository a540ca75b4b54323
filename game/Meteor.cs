/*
 * Falling fire meteor that damages enemies it passes through and ends on touching the ground. It
 * runs an optional one-time callback, plays its impact animation, then returns to one of two
 * pools.
 */
using System.Collections;
using UnityEngine;

public class Meteor : Projectile
{
	public delegate void MeteorDieEvent ();
    /// <summary>
    /// Holds at most one handler; a later SetOnMeteorDie replaces the earlier one.
    /// </summary>
    private MeteorDieEvent OnMeteorDie;

	private static readonly int meteorAnim = Animator.StringToHash("MeteorAnimation");
	private static readonly int meteorHitAnim = Animator.StringToHash("MeteorHitAnimation");
	
	/// <summary>
	/// Chooses which pool the meteor goes back to after impact.
	/// </summary>
	public bool takoMeteor;
	
	private Animator meteorAnimator;

    protected override void Awake()
    {
        base.Awake();

        this.meteorAnimator = GetComponent<Animator>();
        element = GameEnum.AttackType.FIRE;

        // The base Awake already deactivates the object, so this is a second deactivation.
        projectileObject.SetActive(false);
    }

    protected override IEnumerator OnTriggerEnter2D(Collider2D other)
    {
        // Once it has landed the meteor is kinematic, and later contacts are ignored until
        // OnDisable clears that flag.
        if (projectileBody.isKinematic) yield break;

        if (other.CompareTag("Enemy"))
        {
            Unit u = other.GetComponent<Unit>();
            u.ApplyDamage(owner, pow, element);
        }
        else if (other.CompareTag("Ground"))
        {
            projectileBody.isKinematic = true;

            yield return StartCoroutine(PreDie());

            // The meteor is disabled before it is pooled.
            projectileObject.SetActive(false);

            if (takoMeteor)
            {
                ParticlePoolManager.Instance.AddTakoMeteor(this);
            }
            else
            {
                ParticlePoolManager.Instance.Add(this);
            }
        }
    }
    
    internal void SetOnMeteorDie (MeteorDieEvent handler)
    {
        OnMeteorDie = handler;
    }

    protected override IEnumerator PreDie()
    {
        if (OnMeteorDie != null)
        {
            OnMeteorDie();
            // Cleared after use so a pooled meteor cannot run an earlier handler again.
            OnMeteorDie = null;
        }
        
		meteorAnimator.Play(meteorHitAnim);

        yield return new WaitForSeconds(0.4f);
    }

	private void OnEnable()
	{
        Singleton<SoundManager>.Instance.PlaySFX("Meteor");

        meteorAnimator.Play(meteorAnim);
	}
}
