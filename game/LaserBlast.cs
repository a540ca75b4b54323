/*
 * Pass-through laser blast with its own attack element that returns to the pool at the window
 * border.
 */
using System.Collections;

public class LaserBlast : ThroughAttack
{
    protected override void Awake()
    {
        base.Awake();
        // Set after base.Awake so the laser element is in place when the blast is first used.
        element = GameEnum.AttackType.LASER_BLAST;
    }

    protected override IEnumerator PreDie()
    {
        ParticlePoolManager.Instance.Add(this);

        yield break;
    }
}
