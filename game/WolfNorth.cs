/*
 * WolfNorth is a Wolf with identical stats in both modes. Init marks it TYPE_MOBILE, sets the
 * rewards and stat, and it resists ice damage.
 */
using GameEnum;
using UnityEngine;

public class WolfNorth : Wolf {
	internal static Status STATUS;
	
	protected override void Awake() {
		if (PersonalManager.Instance.ProudMode) {
            STATUS.baseHP = 120;
            STATUS.attackPower = 20;
            STATUS.defense = 10;
            STATUS.speed = 2;
            STATUS.attackDelay = .5f;
        } else {
            STATUS.baseHP = 120;
            STATUS.attackPower = 20;
            STATUS.defense = 10;
            STATUS.speed = 2;
            STATUS.attackDelay = .5f;
        }

		base.Awake();
	}
	
	protected override void Init() {
        unitType = TYPE_MOBILE;

        gold = 75;

        crystal_dropRate = 10;
        crystals = 15;

        stat = STATUS;
	}

    /// <summary>
    /// Only ICE damage is halved, truncated to an int. For example, 20 becomes 10 and 7 becomes 3.
    /// </summary>
    protected override int ProcessDamage (Unit u, int dmg, AttackType element) {
        if (element == AttackType.ICE) {
            dmg = (int)(dmg * 0.5f);
        }

        return dmg;
    }
}
