/*
 * Shared enumerations for attack elements, game and gameplay modes, and shop items.
 */
using UnityEngine;

namespace GameEnum{
	/// <summary>
	/// Element passed to Unit.ApplyDamage, where NEUTRAL is the default.
	/// </summary>
	public enum AttackType {
		NEUTRAL, FIRE, WATER, ICE, MJOLNIR, DARK, DARK_MJOLNIR, SKILL_NEUTRAL, LASER_BLAST, ATK_MAGIC
	}
	public enum GameMode {
		Story, KingChallenge, TakoChallenge, Tutorial
	}
	public enum GameplayMode{
		PROUD,CLASSIC
	}
	public enum ShopItem{
		GOLD, DYNAMITE, PENDANT, SNOWMAN, RABBIT
	}
}
