/*
 * Arrow that turns to face its direction of flight and, on its first hit, sticks to the struck
 * object for up to half a second before disabling itself.
 */
using System.Collections;
using UnityEngine;

public class Arrow : Projectile
{
    protected Vector3 eulerAngles;

    private void FixedUpdate()
    {
        // Steering stops once the body is kinematic after a hit, so the stuck arrow keeps its last
        // angle.
        if (!projectileBody.isKinematic)
        {
            projectileTransform.right = projectileBody.velocity;
        }
    }

    private void OnEnable()
    {
        eulerAngles = Vector3.zero;
    }

    protected override IEnumerator OnTriggerEnter2D(Collider2D other)
    {
        if (projectileBody.isKinematic) yield break;
        
        if (DoHit(other))
        {
            projectileBody.isKinematic = true;
            // The sticking phase takes the place of the base class's PreDie delay.
            yield return StartCoroutine(Follow(other.transform));
            projectileObject.SetActive(false);
        }
    }

    protected IEnumerator Follow(Transform t)
    {
        // The offset captured at impact keeps the arrow on the spot it struck while the target
        // moves.
        Vector3 offset = projectileTransform.position - t.position;

        float elapsedTime = 0;
        while (elapsedTime < 0.5f)
        {
            yield return null;

            // A destroyed target ends the follow early; the caller still disables the arrow
            // afterwards.
            if (t == null)
            {
                yield break;
            }

            elapsedTime += Time.deltaTime;

            projectileTransform.position = t.position + offset;
        }
    }
}
