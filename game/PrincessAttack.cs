/*
 * Magic attack that returns itself to the particle pool each time it is disabled.
 */
using UnityEngine;

public class PrincessAttack : MagicAttack 
{	
	protected override void OnDisable()
	{
	    // The base reset runs first, so the pooled object comes back cleared.
	    base.OnDisable();
	    ParticlePoolManager.Instance.Add(this);
	}
}
