/*
 * Base for units that do not fight: base health comes from baseHP, defense is zero, hits do
 * nothing, and there is no UI control to remove.
 */
using System.Collections;
using UnityEngine;

public abstract class Building : Unit
{
    protected int baseHP;

    override internal int BaseHealth { get { return baseHP; } }
    override internal int Defense { get { return 0; } }

    internal void Reset()
    {
        Health = BaseHealth;
    }

    override internal IEnumerator Hit(Unit u, GameEnum.AttackType element)
    {
        yield break;
    }

    override internal void RemoveUIControl()
    {
    }
}
