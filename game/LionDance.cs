/*
 * Fire attack that passes through enemies, hitting each and showing a fire effect, and leaves at
 * the window border.
 */
using System.Collections;
using UnityEngine;

public class LionDance : ThroughAttack
{
    protected override void Awake()
    {
        base.Awake();
        element = GameEnum.AttackType.FIRE;
    }

    protected override IEnumerator OnTriggerEnter2D(Collider2D other)
    {
        // No kinematic guard here, so every enemy-tagged contact deals damage.
        if (other.CompareTag("Enemy"))
        {
            Enemy e = other.GetComponent<Enemy>();
            e.ApplyDamage(owner, pow, element);
            // The effect is offset up and left: an enemy at (2, 1) shows fire at (1.5, 1.5).
            Vector2 fxPos = e.Position;
            fxPos.x -= 0.5f;
            fxPos.y += 0.5f;
            ParticlePoolManager.Instance.ShowFireHit(fxPos);
        }
        else if (other.CompareTag("WindowBorder"))
        {
            // At the border it is disabled and pooled at once, with no PreDie delay.
            projectileBody.isKinematic = true;
            projectileObject.SetActive(false);

            ParticlePoolManager.Instance.Add(this);
        }

        yield break;
    }
}
