/*
 * Pass-through lightning attack that damages every unit it touches and shows an effect on each,
 * then returns to the pool at the window border.
 */
using System.Collections;
using UnityEngine;

public class Mjolnir : ThroughAttack
{
    protected override void Awake()
    {
        base.Awake();
        // Set after base.Awake so every strike uses the Mjolnir element.
        element = GameEnum.AttackType.MJOLNIR;
    }

    protected override IEnumerator OnTriggerEnter2D(Collider2D other)
    {
        if (projectileBody.isKinematic) yield break;

        Unit u = other.GetComponent<Unit>();
        if (u != null)
        {
            u.ApplyDamage(owner, pow, element);
            Vector2 fxPos = u.Position;
            // The effect sits 0.1 to the right of the unit: a unit at (4, 0) gets the effect at
            // (4.1, 0).
            fxPos.x += 0.1f;
            ParticlePoolManager.Instance.ShowMjolnirFX(fxPos);
        }
        else if (other.CompareTag("WindowBorder"))
        {
            projectileBody.isKinematic = true;
            // PreDie puts the object back in the pool before it is disabled, with no delay.
            yield return StartCoroutine(PreDie());
            projectileObject.SetActive(false);
        }
    }

    protected override IEnumerator PreDie()
    {
        ParticlePoolManager.Instance.Add(this);

        yield break;
    }
}
