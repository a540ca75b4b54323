/*
 * Projectile that damages every unit it passes through and ends only at the window border, where
 * it runs PreDie and disables itself.
 */
using System.Collections;
using UnityEngine;

public class ThroughAttack : Projectile
{
    protected override IEnumerator OnTriggerEnter2D(Collider2D other)
    {
        if (projectileBody.isKinematic) yield break;

        Unit u = other.GetComponent<Unit>();
        if (u != null)
        {
            // Damage is dealt whatever the unit's health, and no ailment is applied.
            u.ApplyDamage(owner, pow, element);
        }
        else if (other.CompareTag("WindowBorder"))
        {
            // Going kinematic at the border stops any further damage during PreDie.
            projectileBody.isKinematic = true;
            yield return StartCoroutine(PreDie());
            projectileObject.SetActive(false);
        }
    }
}
