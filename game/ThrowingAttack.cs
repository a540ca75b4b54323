/*
 * Thrown pass-through attack aimed from its owner toward a target point.
 */
using UnityEngine;

public class ThrowingAttack : ThroughAttack
{
    internal void Throw(Unit owner, Vector2 targetPos, int pow, float speed = 10)
    {
        // Always uses the SKILL_NEUTRAL element; any earlier element is overwritten.
        SetAttr(owner, pow, GameEnum.AttackType.SKILL_NEUTRAL);
        projectileObject.SetActive(true);
        
        Vector2 ownerPos = owner.Position;
        ownerPos.y += 0.5f;
        Position = ownerPos;

        // Aim is taken from the owner's position, not the raised spawn point: owner (0, 0), target
        // (3, 4) gives direction (0.6, 0.8), velocity (6, 8) at speed 10, and a spawn at (0, 0.5).
        Vector2 direction = targetPos - owner.Position;
        // A target on the owner's own position normalizes to zero, so the attack stays still.
        direction.Normalize();
        projectileTransform.right = direction;

        projectileBody.velocity = direction * speed;
    }
}
