/*
 * Compile-time constants for six ranged unit types, each giving base HP, attack, defence and
 * attack delay at the first and second upgrade levels. Every field is internal const, so the
 * values are fixed and readers take them directly as GameData.NAME without an instance. Only the
 * mage also declares an attack type.
 */
using UnityEngine;

/* Naming Convention
 * [Name]_[Attribute][Level]
 * [Name]           : ARCHER, HUNTER, RANGER, CROSSBOWM, SHARPS, MAGE
 * [Attribute]      : BASEHP, ATTACK, DEFENSE, DELAY
 * [Level]          : 1 - 1st Upgrade, 2 - 2nd Upgrade
 * */
class GameData{

    // ARCHER DATA

    //[HP]
    internal const int ARCHER_BASEHP1 = 150;
    /// <summary>
    /// The second-level value replaces the first rather than adding to it: archer HP goes from 150
    /// to 175.
    /// </summary>
    internal const int ARCHER_BASEHP2 = 175;

	//[ATTACK]
	internal const int ARCHER_ATTACK1 = 10;
	internal const int ARCHER_ATTACK2 = 12; 
	/// <summary>
	/// Defence sits under the attack heading; the archer's stays at 7 at both levels.
	/// </summary>
	internal const int ARCHER_DEFENSE1 = 7;
	internal const int ARCHER_DEFENSE2 = 7;
    /// <summary>
    /// Delay is the only float stat. The hunter's 0.6 is the only delay below 1.0 in this class.
    /// </summary>
    internal const float ARCHER_DELAY1 = 1.0f;
    internal const float ARCHER_DELAY2 = 1.0f;

    // HUNTER DATA
    //[HP]
    internal const int HUNTER_BASEHP1 = 200;
    internal const int HUNTER_BASEHP2 = 225;

    //[ATTACK]
	internal const int HUNTER_ATTACK1 = 14;
	internal const int HUNTER_ATTACK2 = 16; 
	internal const int HUNTER_DEFENSE1 = 8;
	internal const int HUNTER_DEFENSE2 = 8;
    internal const float HUNTER_DELAY1 = 0.6f;
    internal const float HUNTER_DELAY2 = 0.6f;
		
    // RANGER DATA
    //[HP]
    internal const int RANGER_BASEHP1 = 250;
    internal const int RANGER_BASEHP2 = 275;

	//[ATTACK]
	internal const int RANGER_ATTACK1 = 20;
	internal const int RANGER_ATTACK2 = 24; 
	internal const int RANGER_DEFENSE1 = 9;
	/// <summary>
	/// The ranger's defence rises by one, from 9 to 10.
	/// </summary>
	internal const int RANGER_DEFENSE2 = 10;
    internal const float RANGER_DELAY1 = 1.0f;
    internal const float RANGER_DELAY2 = 1.0f;
		
    // CROSSBOW MAN DATA
    //[HP]
    internal const int CROSSBOWM_BASEHP1 = 180;
    internal const int CROSSBOWM_BASEHP2 = 200;

    //[ATTACK]
	internal const int CROSSBOWM_ATTACK1 = 16;
	internal const int CROSSBOWM_ATTACK2 = 18; 
	internal const int CROSSBOWM_DEFENSE1 = 8;
	internal const int CROSSBOWM_DEFENSE2 = 9;
    internal const float CROSSBOWM_DELAY1 = 1f;
    internal const float CROSSBOWM_DELAY2 = 1f;
		
	// SHARPSHOOTER DATA
    //[HP]
    internal const int SHARPS_BASEHP1 = 225;
    internal const int SHARPS_BASEHP2 = 250;

	//[ATTACK]
	internal const int SHARPS_ATTACK1 = 40;
	/// <summary>
	/// The sharpshooter gains 10 attack, from 40 to 50, which is the biggest attack rise here.
	/// </summary>
	internal const int SHARPS_ATTACK2 = 50; 
	internal const int SHARPS_DEFENSE1 = 10;
	internal const int SHARPS_DEFENSE2 = 12;
    internal const float SHARPS_DELAY1 = 1f;
    internal const float SHARPS_DELAY2 = 1f;

    // MAGE DATA
    //[HP]
    internal const int MAGE_BASEHP1 = 100;
    internal const int MAGE_BASEHP2 = 120;

    //[ATTACK]
	internal const int MAGE_ATTACK1 = 30;
	internal const int MAGE_ATTACK2 = 40; 
	internal const int MAGE_DEFENSE1 = 5;
	internal const int MAGE_DEFENSE2 = 5;
    internal const float MAGE_DELAY1 = 1f;
    internal const float MAGE_DELAY2 = 1f;
	/// <summary>
	/// No other unit here declares a _TYPE constant.
	/// </summary>
	internal const GameEnum.AttackType MAGE_TYPE = GameEnum.AttackType.ATK_MAGIC;

}
