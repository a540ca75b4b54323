/*
 * Dynamite dropped from above onto a target point, where it explodes: it damages only enemy-tagged
 * colliders, and only while its collider is on during the explosion.
 */
using System.Collections;
using UnityEngine;

public class Dynamite : Bomb
{
    protected override IEnumerator OnTriggerEnter2D(Collider2D other)
    {
        // Assumes every Enemy-tagged collider carries a Unit; there is no explosion on contact
        // here, and the explosion comes only from StartThrow.
        if (other.CompareTag("Enemy"))
        {
            Unit u = other.GetComponent<Unit>();
            u.ApplyDamage(owner, pow, element);
        }

        yield break;
    }

    protected override IEnumerator PreDie()
    {
        Singleton<SoundManager>.Instance.PlaySFX("Bomb");

        bombAnimator.Play(explodeAnim);

        yield return new WaitForSeconds(0.4f);
    }

    internal void Throw(Unit owner, Vector2 targetPos, int pow)
    {
        // Passes the current element field on unchanged.
        SetAttr(owner, pow, element);
        // Activating runs Bomb.OnEnable, which turns the collider on, so StartThrow has to turn it
        // off again.
        projectileObject.SetActive(true);

        Singleton<SoundManager>.Instance.PlaySFX("Dynamite");

        StartCoroutine(StartThrow(targetPos));
    }

    private IEnumerator StartThrow(Vector2 targetPos)
    {
        // With the collider off, the falling dynamite hurts nothing on its way down.
        bombCollider.enabled = false;
        projectileBody.velocity = Vector2.zero;
        projectileBody.gravityScale = 1;

        // For target (3, -2) it starts at (3, 7), falls one physics step at a time until y is at
        // or below -2, then snaps to exactly (3, -2); a target at y 7 or above skips the fall.
        Position = new Vector2(targetPos.x, 7);
        while (Position.y > targetPos.y)
        {
            yield return new WaitForFixedUpdate();
        };
        Position = targetPos;
        projectileBody.gravityScale = 0;
        projectileBody.velocity = Vector2.zero;

        // The collider is on only for the 0.4 second explosion, which is the only time enemies
        // take damage.
        bombCollider.enabled = true;
        yield return StartCoroutine(PreDie());

        bombCollider.enabled = false;
        projectileObject.SetActive(false);
    }
}
