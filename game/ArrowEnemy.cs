/*
 * Arrow whose right axis points against its velocity while flying.
 */
using UnityEngine;

public class ArrowEnemy : Arrow
{
	private void FixedUpdate()
    {
        if (!projectileBody.isKinematic)
        {
            projectileTransform.right = -projectileBody.velocity;
        }
    }
}
