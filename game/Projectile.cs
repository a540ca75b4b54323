/*
 * Base projectile holding the owner, power, element and ailment set by SetAttr. It deals one hit
 * through DoHit, waits in PreDie, then disables itself. OnDisable clears its state so pooled
 * objects can be used again. Subclasses change the hit rules in OnTriggerEnter2D and the ending in
 * PreDie.
 */
using System.Collections;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    protected GameObject projectileObject;
    protected Transform projectileTransform;
	protected Rigidbody2D projectileBody;

    protected Unit owner;
    protected int pow;
    protected GameEnum.AttackType element;
    protected int ailment;

    internal Vector2 Position
	{
		get { return projectileTransform.position; }
		set { projectileTransform.position = value; }
	}

    internal Rigidbody2D Body
    {
        get { return projectileBody; }
    }

    protected virtual void Awake()
	{ 
        projectileObject = gameObject;
        projectileTransform = projectileObject.GetComponent<Transform>();
        projectileBody = projectileObject.GetComponent<Rigidbody2D>();

        // Projectiles start inactive and are activated by whatever launches them.
        projectileObject.SetActive(false);
	}

    /// <summary>
    /// Returns true when the collider is not a unit, or when the unit had health above zero before
    /// this damage; a unit that was already dead takes damage but does not end the projectile.
    /// </summary>
    protected bool DoHit(Collider2D other)
    {
        bool hit = true;
        Unit u = other.GetComponent<Unit>();
        if (u != null)
        {
            hit = u.Health > 0;
            u.ApplyDamage(owner, pow, element);

            // Ailments apply only to enemies and only when set to something other than NONE.
            if (ailment != Enemy.NONE && u is Enemy)
            {
                ((Enemy)u).ApplyAilment(ailment);
            }
        }

        return hit;
    }
    
    protected virtual IEnumerator OnTriggerEnter2D (Collider2D other)
    {
        // The kinematic flag marks a projectile that has already hit, so it cannot hit twice.
        if (projectileBody.isKinematic) yield break;
        
        if (DoHit(other))
        {
            // Setting kinematic here stops later contacts during PreDie from hitting again.
            projectileBody.isKinematic = true;
            yield return StartCoroutine(PreDie());
            projectileObject.SetActive(false);
        }
    }

    protected virtual IEnumerator PreDie()
    {
        yield return new WaitForSeconds(0.5f);
    }

    protected virtual void OnDisable()
    {
        // OnDisable resets owner, power, element, velocity and the kinematic flag, but leaves
        // ailment as it is.
        owner = null;
        pow = 0;
        element =  GameEnum.AttackType.NEUTRAL;
        projectileBody.velocity = Vector2.zero;
        projectileBody.isKinematic = false;
    }

    /// <summary>
    /// Called before activation to arm the projectile; element and ailment default to NEUTRAL and
    /// 0.
    /// </summary>
    internal void SetAttr(Unit owner, int pow, GameEnum.AttackType element = GameEnum.AttackType.NEUTRAL, int ailment = 0)
    {
        this.owner = owner;
        this.pow = pow;
        this.element = element;
        this.ailment = ailment;
    }
}
