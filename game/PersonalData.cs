/*
 * Holds the player's saved progress as public fields that XmlSerializer writes and reads under the
 * element name "Personal". The parameterless constructor sets the starting values for a new
 * profile. The long constructor fills every field from values the caller gives. Arrays that track
 * levels are sized from levels, so one level index works in all of them.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

[XmlRoot("Personal")]
public class PersonalData
{
	public GameEnum.GameplayMode gameplayMode;
	
	public bool fullVersion;
	
	public int[] levels;
	
	public bool[] kingChallenge;
	
	public bool[] takoChallenge;
	
	public int crystals;
	
	public bool[] heroes;
	
	public int selectedHero;
	
	public int[] inventory;
	
	public int[] winCount;
	
	public int[] loseCount;
	
	public int goblinKilled;
	
	public int ogreKilled;
	
	public int pixieKilled;
	
	public int wolfKilled;
	
	public int swordsmanKills;
	
	public int archerKills;
	
	public int mageKills;
	
	public int swordsmanHired;
	
	public int archerHired;
	
	public int mageHired;
	
	public int windBlast;
	
	public int meteor;
	
	public int healWind;
	
	public int mjolnir;
	
	public int arrowRain;
	
	public int laserShow;
	
	public int axeBlast;
	
	public int iceWall;
	
	public int lionDance;
	
	public int swordQuake;
	
	public int meteoBomb;
	
	public int laserBlast;
	
	public int heroDeathCount;
	
	public int totalBarracks;
	
	public bool[] achievements;
	
	public bool[][] upgradeStates;
	
	public bool[] armyHired;
	
	public bool[] enemyEncountered;
	
	public bool shopOpened;
	
	/// <summary>
	/// XmlSerializer needs this public parameterless constructor to rebuild the object. It also
	/// sets the defaults for a fresh profile.
	/// </summary>
	public PersonalData()
	{
		this.gameplayMode = GameEnum.GameplayMode.PROUD;
		this.fullVersion = false;
		// 15 level entries: the first is set to -1 and the rest to -2.
		this.levels = new int[15];
		this.levels[0] = -1;
		
		for (int i = 1; i < this.levels.Length; i++)
		{
			this.levels[i] = -2;
		}
		
		// Sized from levels.Length, so changing the level count resizes these arrays too and keeps
		// them in step.
		this.kingChallenge = new bool[this.levels.Length];
		this.takoChallenge = new bool[this.levels.Length];
		this.crystals = 0;
		this.heroes = new bool[3];
		this.selectedHero = -1;
		this.inventory = new int[5];
		this.winCount = new int[this.levels.Length];
		this.loseCount = new int[this.levels.Length];
		this.achievements = new bool[52];
		// A jagged array, which XmlSerializer can handle, unlike a multidimensional one. Each of
		// the 6 rows has 5 flags, and only index 0 of each row starts as true.
		this.upgradeStates = new bool[6][];
		
		for (int i = 0; i < this.upgradeStates.Length; i++)
		{
			this.upgradeStates[i] = new bool[5];
			this.upgradeStates[i][0] = true;
		}
		
		this.armyHired = new bool[15];
		this.enemyEncountered = new bool[23];
	}
	
	/// <summary>
	/// Stores the given arrays by reference without copying them, so the caller and this object
	/// share them. Array lengths are not checked against the sizes the default constructor uses.
	/// </summary>
	public PersonalData(GameEnum.GameplayMode gameplayMode, bool fullVersion, int[] levels, bool[] kingChallenge,
		bool[] takoChallenge, int crystals, bool[] heroes, int selectedHero, int[] winCount, int[] loseCount,
		int goblinKilled, int ogreKilled, int pixieKilled, int wolfKilled, int swordsmanKills, int archerKills,
		int mageKills, int swordsmanHired, int archerHired, int mageHired, int windBlast, int meteor, int healWind,
		int mjolnir, int arrowRain, int laserShow, int axeBlast, int iceWall, int lionDance, int swordQuake,
		int meteoBomb, int laserBlast, int heroDeathCount, int totalBarracks, int[] inventory, bool[] achievements,
		bool[][] upgradeStates, bool[] armyHired, bool[] enemyEncountered, bool shopOpened)
	{
		// Mode
		this.gameplayMode = gameplayMode;
		this.fullVersion = fullVersion;
		
		// Level status
		this.levels = levels;
		this.kingChallenge = kingChallenge;
		this.takoChallenge = takoChallenge;
		this.winCount = winCount;
		this.loseCount = loseCount;
		
		// Heroes
		this.crystals = crystals;
		this.heroes = heroes;
		this.selectedHero = selectedHero;
		
		// Kills
		this.goblinKilled = goblinKilled;
		this.ogreKilled = ogreKilled;
		this.pixieKilled = pixieKilled;
		this.wolfKilled = wolfKilled;
		this.swordsmanKills = swordsmanKills;
		this.archerKills = archerKills;
		this.mageKills = mageKills;
		
		// Barrack
		this.swordsmanHired = swordsmanHired;
		this.archerHired = archerHired;
		this.mageHired = mageHired;
		
		// Spells
		this.inventory = inventory;
		this.windBlast = windBlast;
		this.meteor = meteor;
		this.healWind = healWind;
		this.mjolnir = mjolnir;
		this.arrowRain = arrowRain;
		this.laserShow = laserShow;
		this.axeBlast = axeBlast;
		this.iceWall = iceWall;
		this.lionDance = lionDance;
		this.swordQuake = swordQuake;
		this.meteoBomb = meteoBomb;
		this.laserBlast = laserBlast;
		
		// Misc. stats
		this.heroDeathCount = heroDeathCount;
		this.totalBarracks = totalBarracks;
		this.achievements = achievements;
		this.upgradeStates = upgradeStates;
		this.armyHired = armyHired;
		this.enemyEncountered = enemyEncountered;
		this.shopOpened = shopOpened;
	}
}
