using UnityEngine;

/// <summary>
/// Plain value bundle of a unit's base stats and attack element.
/// </summary>
public struct Status {
	internal int baseHP;
	internal int attackPower;
	internal int defense;
	internal float speed;
	internal float attackDelay;
	internal GameEnum.AttackType element;
}
