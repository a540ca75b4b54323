/*
 * Pass-through attack that returns itself to the particle pool on reaching the window border.
 */
using System.Collections;

public class AxeBlast : ThroughAttack
{
    protected override IEnumerator PreDie()
    {
        ParticlePoolManager.Instance.Add(this);

        yield break;
    }
}
