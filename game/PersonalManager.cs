/*
 * Holds one player's progress as a lazily created singleton: story stars and unlock states per
 * level, challenge flags, crystals, heroes, upgrades, shop inventory and many play counters.
 * UseSlot picks a save file and loads it into the preallocated arrays, or loads defaults for a new
 * slot. It then recounts derived totals such as stars, completions and plays from that data. Win
 * and loss calls update those totals step by step and write the slot back through SaveData, which
 * stores Base64 text of XML. The save path lives in filePath, so a slot must be chosen before
 * anything saves, and the proud-mode unlock is kept in PlayerPrefs, shared by all slots.
 */
using UnityEngine;
using System.IO;
using System;
using System.Xml.Serialization;

internal sealed class PersonalManager
{
    /// <summary>
    /// Created on first access through Instance; every caller shares this one object.
    /// </summary>
    private static PersonalManager mInstance;

    /// <summary>
    /// Set only by SetSlot; SaveData and LoadData both read it, so it stays null until UseSlot or
    /// GetSavePreview has picked a non-demo slot.
    /// </summary>
    private string filePath;

    private GameEnum.GameplayMode gameplayMode;
    private bool fullVersion;

    private int crystalsSpent;
    private int crystals;
    /// <summary>
    /// Per story level: -2 is locked, -1 is unlocked but not yet won, and 0 to 3 is the best star
    /// count of a win.
    /// </summary>
    private int[] levels;

    /// <summary>
    /// Parallel to levels. Each true flag on a won level adds one star and one completion.
    /// </summary>
    private bool[] kingChallenge;
    private bool[] takoChallenge;

    /// <summary>
    /// Counts story wins plus king and tako challenge clears, each at most once per level.
    /// </summary>
    private int levelCompleted;
    private int takoCompleted;

    /// <summary>
    /// Count per shop item, indexed by GameEnum.ShopItem. CompleteLevel and Lose replace this
    /// reference with the caller's array rather than copying it.
    /// </summary>
    private int[] inventory;

    /// <summary>
    /// Level indices where the story branches: finishing level 9 in proud mode opens both 10 and
    /// 12.
    /// </summary>
    public const int START_STORY = 0;
    public const int START_MINO = 10;
    public const int START_HARPIE = 12;

    /// <summary>
    /// Row indices into upgradeStates, one per unit type; UnlockUpgrade accepts rows 0 through 5.
    /// </summary>
    public const int UPGRADE_PRINCESS = 0;
    public const int UPGRADE_ARCHER = 5;
    public const int UPGRADE_BARRACK = 2;
    public const int UPGRADE_MAGE = 4;
    public const int UPGRADE_SWORDSMAN = 3;
    public const int UPGRADE_TOWER = 1;

    /// <summary>
    /// Tier indices within a row. Tier n costs n*2+1 stars and the final tier costs 10, so tiers 1
    /// to 4 cost 3, 5, 7 and 10.
    /// </summary>
    public const int UPGRADE_1 = 1;
    public const int UPGRADE_2 = 2;
    public const int UPGRADE_3 = 3;
    public const int UPGRADE_FINAL = 4;

    /// <summary>
    /// Indexed by (int)SaveSlot, so entries must stay in the enum's order.
    /// </summary>
    private readonly string[] saveFiles = {
                    "okbeta0.dat",
                    "okbeta1.dat",
                    "okbeta2.dat",
                    "OKDemo.dat"
                               };
    public enum SaveSlot
    {
        SLOT1, SLOT2, SLOT3, DEMO
    }

    /// <summary>
    /// Per-level win and loss counts, indexed like levels; they feed totalPlay and totalLose.
    /// </summary>
    private int[] winCount;
    private int[] loseCount;
    private int goblinKilled;
    private int ogreKilled;
    private int pixieKilled;
    private int wolfKilled;
    private int swordsmanKills;
    private int archerKills;
    private int mageKills;
    private int swordsmanHired;
    private int archerHired;
    private int mageHired;
    private int windBlast;
    private int meteor;
    private int healWind;
    private int mjolnir;
    private int arrowRain;
    private int laserShow;
    private int axeBlast;
    private int iceWall;
    private int lionDance;
    private int swordQuake;
    private int meteoBomb;
    private int laserBlast;
    private int heroDeathCount;
    private int totalBarracks;

    /// <summary>
    /// starUsed is what upgrades have spent and totalStar is what levels and challenges have
    /// earned. UseSlot rebuilds both, and later calls adjust them step by step.
    /// </summary>
    private int starUsed;
    private int totalStar;
    private bool[] achievements;
    /// <summary>
    /// Indexed [unit type][tier]. The upgrade methods never set or count tier index 0.
    /// </summary>
    private bool[][] upgradeStates;
    private bool[] armyHired;
    private bool[] enemyEncountered;
    private int totalLose;
    private int totalPlay;
    private bool[] heroes;
    private int selectedHero;

    /// <summary>
    /// Sizes every array from a default PersonalData. UseSlot later copies into these arrays
    /// instead of replacing them, so these lengths cap what a save may hold. winCount, loseCount
    /// and achievements start zeroed instead of copying the defaults.
    /// </summary>
    private PersonalManager()
    {
        PersonalData pd = new PersonalData();

        levels = new int[pd.levels.Length];
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i] = pd.levels[i];
        }

        kingChallenge = new bool[pd.kingChallenge.Length];
        for (int i = 0; i < kingChallenge.Length; i++)
        {
            kingChallenge[i] = pd.kingChallenge[i];
        }

        takoChallenge = new bool[pd.takoChallenge.Length];
        for (int i = 0; i < takoChallenge.Length; i++)
        {
            takoChallenge[i] = pd.takoChallenge[i];
        }

        heroes = new bool[pd.heroes.Length];
        for (int i = 0; i < heroes.Length; i++)
        {
            heroes[i] = pd.heroes[i];
        }

        selectedHero = pd.selectedHero;
        
        inventory = new int[pd.inventory.Length];
        for (int i = 0; i < inventory.Length; i++)
        {
            inventory[i] = pd.inventory[i];
        }

        winCount = new int[pd.winCount.Length];
        loseCount = new int[pd.loseCount.Length];

        achievements = new bool[pd.achievements.Length];
        
        upgradeStates = new bool[pd.upgradeStates.Length][];
        for (int i = 0; i < upgradeStates.Length; i++)
        {
            upgradeStates[i] = new bool[pd.upgradeStates[i].Length];
            for (int j = 0; j < upgradeStates[i].Length; j++)
            {
                upgradeStates[i][j] = pd.upgradeStates[i][j];
            }
        }

        armyHired = new bool[pd.armyHired.Length];
        for (int i = 0; i < armyHired.Length; i++)
        {
            armyHired[i] = pd.armyHired[i];
        }

        enemyEncountered = new bool[pd.enemyEncountered.Length];
        for (int i = 0; i < enemyEncountered.Length; i++)
        {
            enemyEncountered[i] = pd.enemyEncountered[i];
        }
    }

    public static PersonalManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new PersonalManager();
            }
            return mInstance;
        }
    }

    public bool ProudMode
    {
        get
        {
            return gameplayMode == GameEnum.GameplayMode.PROUD;
        }
    }

    public string ModeString
    {
        get
        {
            return ProudMode ? "Proud" : "Classic";
        }
    }

    public bool FullVersion
    {
        get
        {
            return fullVersion;
        }
    }

    public int GoblinKillCount
    {
        get
        {
            return goblinKilled;
        }
    }
    public int OgreKillCount
    {
        get
        {
            return ogreKilled;
        }
    }
    public int PixieKillCount
    {
        get
        {
            return pixieKilled;
        }
    }
    public int WolfKillCount
    {
        get
        {
            return wolfKilled;
        }
    }
    public int SwordQuakeCount
    {
        get
        {
            return swordQuake;
        }
    }
    public int MeteoBombCount
    {
        get
        {
            return meteoBomb;
        }
    }
    public int LaserBlastCount
    {
        get
        {
            return laserBlast;
        }
    }

    public int HeroDeathCount
    {
        get
        {
            return heroDeathCount;
        }
    }

    public int TotalBarracks
    {
        get
        {
            return totalBarracks;
        }
    }

    public int Crystals
    {
        get
        {
            return crystals;
        }
    }

    public int CrystalsSpent
    {
        get
        {
            return crystalsSpent;
        }
    }

    public int[] Inventory
    {
        get
        {
            return inventory;
        }
    }

    public int StarUsed
    {
        get
        {
            return starUsed;
        }
    }
    public int TotalStar
    {
        get
        {
            return totalStar;
        }
    }
    /// <summary>
    /// Stars still free for upgrades, clamped at zero. For example, 20 earned and 25 used gives 0,
    /// not -5.
    /// </summary>
    private int FreeStar
    {
        get
        {
            int free = totalStar - starUsed;
            return free >= 0 ? free : 0;
        }
    }
    /// <summary>
    /// Counts only the three story stars per level; challenge stars can push totalStar above this.
    /// </summary>
    public int MaxStar
    {
        get
        {
            return levels.Length * 3;
        }
    }
    public int LoseCount
    {
        get
        {
            return totalLose;
        }
    }
    public int PlayCount
    {
        get
        {
            return totalPlay;
        }
    }

    public bool ShopOpened { get; set;}
    
    /// <summary>
    /// The only place filePath is set; the file sits under Unity's persistentDataPath.
    /// </summary>
    private void SetSlot(SaveSlot slot)
    {
        filePath = Path.Combine(Application.persistentDataPath, saveFiles[(int)slot]);
    }

    /// <summary>
    /// Returns true only when an existing save was loaded. For a missing file with autoCreate
    /// false, it returns false and leaves the current state untouched. With autoCreate true, it
    /// loads defaults in the requested mode, writes them as a new file and returns false.
    /// </summary>
    public bool UseSlot(SaveSlot slot, GameEnum.GameplayMode mode = GameEnum.GameplayMode.PROUD, bool autoCreate = true)
    {
        // The demo slot never touches disk or filePath. It grants fixed upgrades, one random hero
        // and 100000 crystals on top of the current state, then returns false.
        if(slot == SaveSlot.DEMO)
        {
            upgradeStates[UPGRADE_PRINCESS][UPGRADE_1] = true;
            upgradeStates[UPGRADE_PRINCESS][UPGRADE_2] = true;
            upgradeStates[UPGRADE_PRINCESS][UPGRADE_3] = true;

            upgradeStates[UPGRADE_TOWER][UPGRADE_1] = true;
            upgradeStates[UPGRADE_TOWER][UPGRADE_2] = true;
            upgradeStates[UPGRADE_TOWER][UPGRADE_3] = true;
            upgradeStates[UPGRADE_TOWER][UPGRADE_FINAL] = true;

            upgradeStates[UPGRADE_BARRACK][UPGRADE_1] = true;
            upgradeStates[UPGRADE_BARRACK][UPGRADE_2] = true;
            upgradeStates[UPGRADE_BARRACK][UPGRADE_3] = true;
            upgradeStates[UPGRADE_BARRACK][UPGRADE_FINAL] = true;
            
            upgradeStates[UPGRADE_SWORDSMAN][UPGRADE_1] = true;
            upgradeStates[UPGRADE_ARCHER][UPGRADE_1] = true;
            upgradeStates[UPGRADE_MAGE][UPGRADE_1] = true;

            // The int overload of Random.Range excludes its upper bound, so any valid hero index
            // can be picked.
            int hero = UnityEngine.Random.Range(0, heroes.Length);
            heroes[hero] = true;
            selectedHero = hero;

            crystals = 100000;

            return false;
        }

        SetSlot(slot);
        PersonalData pd = LoadData();
        bool isNew = pd == null;

        if(isNew)
        {
            pd = new PersonalData();
            // The requested mode applies only to a fresh slot; an existing save keeps its stored
            // mode.
            pd.gameplayMode = mode;
            if(!autoCreate)
            {
                return false;
            }
        }

        gameplayMode = pd.gameplayMode;
        fullVersion = pd.fullVersion;

        // Copies run over the saved array lengths into the constructor's arrays, so a saved array
        // must not be longer than the default one. A shorter one leaves its tail holding the
        // previous values.
        for (int i = 0; i < pd.levels.Length; i++)
        {
            levels[i] = pd.levels[i];
        }
        for (int i = 0; i < pd.kingChallenge.Length; i++)
        {
            kingChallenge[i] = pd.kingChallenge[i];
        }
        for (int i = 0; i < pd.takoChallenge.Length; i++)
        {
            takoChallenge[i] = pd.takoChallenge[i];
        }
        crystals = pd.crystals;

        for (int i = 0; i < pd.heroes.Length; i++)
        {
            heroes[i] = pd.heroes[i];
        }

        selectedHero = pd.selectedHero;

        for (int i = 0; i < pd.winCount.Length; i++)
        {
            winCount[i] = pd.winCount[i];
        }
        for (int i = 0; i < pd.loseCount.Length; i++)
        {
            loseCount[i] = pd.loseCount[i];
        }

        goblinKilled = pd.goblinKilled;
        ogreKilled = pd.ogreKilled;
        pixieKilled = pd.pixieKilled;
        wolfKilled = pd.wolfKilled;
        
        swordsmanKills = pd.swordsmanKills;
        archerKills = pd.archerKills;
        mageKills = pd.mageKills;
    
        swordsmanHired = pd.swordsmanHired;
        archerHired = pd.archerHired;
        mageHired = pd.mageHired;
        
        windBlast = pd.windBlast;
        meteor = pd.meteor;
        healWind = pd.healWind;
        mjolnir = pd.mjolnir;

        arrowRain = pd.arrowRain;
        laserShow = pd.laserShow;
        axeBlast = pd.axeBlast;
        iceWall = pd.iceWall;
        lionDance = pd.lionDance;
        swordQuake = pd.swordQuake;
        meteoBomb = pd.meteoBomb;
        laserBlast = pd.laserBlast;

        heroDeathCount = pd.heroDeathCount;
        totalBarracks = pd.totalBarracks;
        
        for (int i = 0; i < pd.inventory.Length; i++)
        {
            inventory[i] = pd.inventory[i];
        }

        for (int i = 0; i < pd.achievements.Length; i++)
        {
            achievements[i] = pd.achievements[i];
        }
        
        // starUsed is rebuilt from the saved upgrades with the same cost formula as UnlockUpgrade,
        // skipping tier 0. Example: tower tiers 1 and 2 set give 3 + 5 = 8.
        starUsed = 0;
        for (int i = 0; i < pd.upgradeStates.Length; i++)
        {
            for (int j = 1; j < pd.upgradeStates[i].Length; j++)
            {
                bool state = pd.upgradeStates[i][j];
                upgradeStates[i][j] = state;
                if(state)
                {
                    starUsed += j * 2 + (j == UPGRADE_FINAL ? 2 : 1);
                }
            }
        }

        for (int i = 0; i < pd.armyHired.Length; i++)
        {
            armyHired[i] = pd.armyHired[i];
        }

        for (int i = 0; i < pd.enemyEncountered.Length; i++)
        {
            enemyEncountered[i] = pd.enemyEncountered[i];
        }

        // recalculate
        totalStar = 0;
        levelCompleted = 0;
        takoCompleted = 0;
        // Only a won level (value 0 or more) counts. Its stars plus one per cleared challenge go
        // into totalStar, and each of those clears adds a completion. Example: a 2-star level with
        // both challenges gives 4 stars and 3 completions.
        for (int i = 0; i < levels.Length; i++)
        {
            if(levels[i] >= 0)
            {
                levelCompleted++;
                totalStar += levels[i];
                if(kingChallenge[i])
                {
                    levelCompleted++;
                    totalStar++;
                }
                if(takoChallenge[i])
                {
                    levelCompleted++;
                    takoCompleted++;
                    totalStar++;
                }
            }
        }
        
        totalLose = 0;
        for (int i = 0; i < loseCount.Length; i++)
        {
            totalLose += loseCount[i];
        }
        // Plays are all losses plus the wins on won levels. winCount is indexed against levels
        // here, so it must not be longer than levels.
        totalPlay = totalLose;
        for (int i = 0; i < winCount.Length; i++)
        {
            if(levels[i] >= 0) totalPlay += winCount[i];
        }
        
        ShopOpened = pd.shopOpened;

        // Writes a new slot right away so the file exists on disk.
        if(isNew)
        {
            SaveData();
        }
        return !isNew;
    }

    /// <summary>
    /// Returns the live array, so writes by the caller change this manager's state.
    /// </summary>
    public int[] GetLevel()
    {
        return levels;
    }

    public void CompleteStory(int lv, int stars, int crystalsCollected, int goblinKilled, int ogreKilled, int pixieKilled, int wolfKilled, int[] inventory, int swordsmanKills, int archerKills, int mageKills)
    {
        if (lv >= 0 && lv < levels.Length)
        {
            // Only an improvement of at most 3 stars is recorded; a worse or equal result changes
            // no stars.
            if(stars <= 3 && stars > levels[lv])
            {
                // A previous -1 or 0 counted nothing toward totalStar, so all new stars are added;
                // otherwise only the gain is added, so going from 1 to 3 stars adds 2.
                if(levels[lv] > 0)
                {
                    totalStar += stars - levels[lv];
                }
                else
                {
                    totalStar += stars;
                }
                // A first win adds a completion, as the recount on loading the slot does.
                if(levels[lv] < 0)
                {
                    levelCompleted++;
                }
                levels[lv] = stars;
            }
            // Unlocking applies after levels 0 to 10 and 12 to 13; finishing 11 or any level from
            // 14 on unlocks nothing here. lv+1 is read directly, so levels must reach at least
            // index 14.
            if(lv < START_MINO || lv == START_MINO || lv >= START_HARPIE && lv < 14)
            {
                // Finishing level 9 while 10 is still locked opens the branch. In proud mode both
                // 10 and 12 become playable; in other modes neither changes.
                if(lv == 9 && levels[START_MINO] == -2)
                {
                    if(ProudMode)
                    {
                        levels[START_MINO] = -1;
                        levels[START_HARPIE] = -1;
                    }
                }
                else
                {
                    // Otherwise the following level opens only if it is still locked; an unlocked
                    // or won level keeps its value.
                    int nextLevel = lv + 1;
                    if (levels[nextLevel] == -2)
                    {
                        levels[nextLevel] = -1;
                    }
                }
            }
            
            CompleteLevel(lv, crystalsCollected, goblinKilled, ogreKilled, pixieKilled, wolfKilled, inventory, swordsmanKills, archerKills, mageKills);
        }
    }

    /// <summary>
    /// Needs the level unlocked. The star and completion come only on the first clear, but every
    /// clear still counts as a play and a win and saves the slot.
    /// </summary>
    public void CompleteKingChallenge(int lv, int crystalsCollected, int goblinKilled, int ogreKilled, int pixieKilled, int wolfKilled, int[] inventory, int swordsmanKills, int archerKills, int mageKills)
    {
        if(lv >= 0 && lv < levels.Length && levels[lv] > -2)
        {
            if(!kingChallenge[lv])
            {
                kingChallenge[lv] = true;
                totalStar ++;
                levelCompleted++;
            }
            CompleteLevel(lv, crystalsCollected, goblinKilled, ogreKilled, pixieKilled, wolfKilled, inventory, swordsmanKills, archerKills, mageKills);
        }
    }

    /// <summary>
    /// Works like the king challenge but also counts takoCompleted. It passes no army kill counts,
    /// so those default to zero.
    /// </summary>
    public void CompleteTakoChallenge(int lv, int crystalsCollected, int goblinKilled, int ogreKilled, int pixieKilled, int wolfKilled, int[] inventory)
    {
        if(lv >= 0 && lv < levels.Length && levels[lv] > -2)
        {
            if(!takoChallenge[lv])
            {
                takoChallenge[lv] = true;
                totalStar ++;
                levelCompleted++;
                takoCompleted++;
            }
            CompleteLevel(lv, crystalsCollected, goblinKilled, ogreKilled, pixieKilled, wolfKilled, inventory);
        }
    }

    /// <summary>
    /// Shared tail of every win: it counts the play and win, adds crystals and kill stats, takes
    /// over the caller's inventory array and saves. Callers have already checked that lv is in
    /// range.
    /// </summary>
    private void CompleteLevel(int lv, int crystalsCollected, int goblinKilled, int ogreKilled, int pixieKilled, int wolfKilled, int[] inventory, int swordsmanKills = 0, int archerKills = 0, int mageKills = 0)
    {
        totalPlay ++;
        winCount[lv]++;
        AddCrystals(crystalsCollected);
        UpdateAchievement(goblinKilled, ogreKilled, pixieKilled, wolfKilled, swordsmanKills, archerKills, mageKills);
        this.inventory = inventory;
        
        SaveData();
    }

    /// <summary>
    /// Out-of-range levels are ignored entirely; a loss gives no crystals.
    /// </summary>
    public void Lose(int lv, int goblinKilled, int ogreKilled, int pixieKilled, int wolfKilled, int swordsmanKills, int archerKills, int mageKills, int[] inventory)
    {
        if (lv >= 0 && lv < levels.Length) 
        {
            totalPlay ++;
            totalLose ++;
            loseCount[lv] ++;
            UpdateAchievement(goblinKilled, ogreKilled, pixieKilled, wolfKilled, swordsmanKills, archerKills, mageKills);
            this.inventory = inventory;
            SaveData();
        }
    }

    /// <summary>
    /// Each counter grows only while below 99999, and the whole amount is added, so it can pass the
    /// cap once. For example, 99990 plus 20 gives 100010, and after that it stops changing.
    /// </summary>
    private void UpdateAchievement(int goblinKilled, int ogreKilled, int pixieKilled, int wolfKilled, int swordsmanKills, int archerKills, int mageKills)
    {
        const int max = 99999;
        if (this.goblinKilled < max)
        {
            this.goblinKilled += goblinKilled;
        }
        if (this.ogreKilled < max)
        {
            this.ogreKilled += ogreKilled;
        }
        if (this.pixieKilled < max)
        {
            this.pixieKilled += pixieKilled;
        }
        if (this.wolfKilled < max)
        {
            this.wolfKilled += wolfKilled;
        }

        if (this.swordsmanKills < max)
        {
            this.swordsmanKills += swordsmanKills;
        }
        if (this.archerKills < max)
        {
            this.archerKills += archerKills;
        }
        if (this.mageKills < max)
        {
            this.mageKills += mageKills;
        }
    }

    /// <summary>
    /// Writes into whatever array inventory refers to at the moment, which may be one handed in by
    /// CompleteLevel or Lose.
    /// </summary>
    public void AddItem(GameEnum.ShopItem item)
    {
        inventory[(int)item]++;
    }

    public bool GetKingChallenge(int levelIdx)
    {
        return kingChallenge[levelIdx];
    }

    public bool GetTakoChallenge(int levelIdx)
    {
        return takoChallenge[levelIdx];
    }

    public int GetLevel(int levelIdx)
    {
        return levels[levelIdx];
    }

    /// <summary>
    /// Any value above -2 counts as unlocked, whether the level is won or not.
    /// </summary>
    public bool IsLevelUnlocked(int levelIdx)
    {
        return levels[levelIdx] > -2;
    }

    public void SetArmyHired(int armyIdx)
    {
        armyHired[armyIdx] = true;
    }

    public bool IsArmyHired(int armyIdx)
    {
        return armyHired[armyIdx];
    }

    public void SetEnemyEncounter(int enemyIdx)
    {
        enemyEncountered[enemyIdx] = true;
    }

    public bool IsEnemyEncountered(int enemyIdx)
    {
        return enemyEncountered[enemyIdx];
    }

    public int GetItemCount(GameEnum.ShopItem item)
    {
        return inventory[(int)item];
    }

    /// <summary>
    /// Returns false with nothing changed for zero, negative or unaffordable amounts. With 50
    /// crystals, UseCrystals(60) fails and UseCrystals(50) leaves 0.
    /// </summary>
    public bool UseCrystals(int n)
    {
        if (crystals >= n && n > 0)
        {
            crystalsSpent += n;
            crystals -= n;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored flags through it.
    /// </summary>
    public bool[] GetAchievements()
    {
        bool[] achievementStates = new bool[achievements.Length];
        for (int i = 0; i < achievementStates.Length; i++)
        {
            achievementStates[i] = achievements[i];
        }
        return achievementStates;
    }

    public void CompleteAchievement(int i)
    {
        achievements[i] = true;
    }

    /// <summary>
    /// Has no bounds check, so a negative n lowers the balance.
    /// </summary>
    public void AddCrystals(int n)
    {
        crystals += n;
    }

    public void SelectHero(int heroId)
    {
        selectedHero = heroId;
    }

    public int SelectedHero
    {
        get
        {
            return selectedHero;
        }
    }

    public void UnlockHero(int heroId)
    {
        heroes[heroId] = true;
    }

    public bool IsHeroUnlocked(int heroId)
    {
        return heroes[heroId];
    }

    /// <summary>
    /// Stops at exactly 99999 because it steps by one.
    /// </summary>
    public void AddBarrack()
    {
        if (totalBarracks < 99999)
        {
            totalBarracks ++;
        }
    }

    public void AddHeroDeath()
    {
        if (heroDeathCount < 99999)
        {
            heroDeathCount++;
        }
    }

    /// <summary>
    /// Does nothing while MainMenu.Demo is set. Otherwise it packs the state into PersonalData,
    /// serializes it to XML, encodes that as Base64 and writes it to filePath; LoadData reverses
    /// these steps.
    /// </summary>
    public void SaveData()
    {
        if (MainMenu.Demo) return;

        PersonalData pd = new PersonalData(
                gameplayMode,
                fullVersion,
                levels, 
                kingChallenge, 
                takoChallenge, 
                crystals, 
                heroes,
                selectedHero, 
                winCount, 
                loseCount, 
                goblinKilled, 
                ogreKilled, 
                pixieKilled, 
                wolfKilled, 
                swordsmanKills, 
                archerKills, 
                mageKills,
                swordsmanHired,
                archerHired,
                mageHired,
                windBlast,
                meteor,
                healWind,
                mjolnir,
                arrowRain,
                laserShow,
                axeBlast,
                iceWall,
                lionDance,
                swordQuake,
                meteoBomb,
                laserBlast,
                heroDeathCount,
                totalBarracks,
                inventory,
                achievements,
                upgradeStates,
                armyHired,
                enemyEncountered,
                ShopOpened
        );

        using (MemoryStream stream = new MemoryStream())
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PersonalData));
            serializer.Serialize(stream, pd);
            string save = Convert.ToBase64String(stream.ToArray());

            // File.Create replaces any existing file at the path.
            using (StreamWriter writer = new StreamWriter(File.Create(filePath)))
            {
                writer.Write(save);
            }
        }
    }

    /// <summary>
    /// Returns null only when the file is absent. Content that is not valid Base64 or XML makes the
    /// Convert or XmlSerializer call throw.
    /// </summary>
    private PersonalData LoadData()
    {
        if (!File.Exists(filePath))
        {
            return null;
        }

        using (StreamReader reader = new StreamReader(File.OpenRead(filePath)))
        {
            byte[] b = Convert.FromBase64String(reader.ReadToEnd());
            using (MemoryStream stream = new MemoryStream(b))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PersonalData));
                return (PersonalData)serializer.Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// Also points filePath at this slot, so UseSlot must run again before saving to another slot.
    /// It counts completions and stars the way UseSlot does, without loading the data into this
    /// manager.
    /// </summary>
    public SavePreview GetSavePreview(SaveSlot slot)
    {
        SetSlot(slot);
        PersonalData pd = LoadData();
        if(pd == null)
        {
            return null;
        }

        int lv = 0;
        int star = 0;

        for (int i = 0; i < pd.levels.Length; i++)
        {
            if(pd.levels[i] >= 0)
            {
                lv ++;
                star += pd.levels[i];
                if(pd.kingChallenge[i])
                {
                    lv ++;
                    star ++;
                }
                if(pd.takoChallenge[i])
                {
                    lv ++;
                    star ++;
                }
            }
        }

        // Previewing a proud-mode save, or one with 6 or more completions, turns on the shared
        // PlayerPrefs flag for every slot.
        if(!IsProudUnlocked())
        {
            if(pd.gameplayMode == GameEnum.GameplayMode.PROUD || lv >= 6)
            {
                UnlockProudMode();
            }
        }
        
        return new SavePreview(pd.gameplayMode, lv, star);
    }

    /// <summary>
    /// Builds the path itself and leaves filePath unchanged. File.Delete does nothing if the file
    /// is missing.
    /// </summary>
    public void DeleteSlot(SaveSlot slot)
    {
        string path = Path.Combine(Application.persistentDataPath, saveFiles[(int)slot]);
        File.Delete(path);
    }

    /// <summary>
    /// Read-only summary of a slot shown before loading it.
    /// </summary>
    public class SavePreview
    {
        public readonly GameEnum.GameplayMode mode;
        public readonly int lvCompleted;
        public readonly int starCollected;
        public SavePreview(GameEnum.GameplayMode mode, int lv, int star)
        {
            this.mode = mode;
            this.lvCompleted = lv;
            this.starCollected = star;
        }
    }

    /// <summary>
    /// Scans from the final tier down and returns the highest owned tier, or 0 if none. With tiers
    /// 1 and 3 set, it returns 3.
    /// </summary>
    public int GetTowerLevel()
    {
        for(int i = UPGRADE_FINAL; i > 0; i--)
        {
            if(upgradeStates[UPGRADE_TOWER][i])
            {
                return i;
            }
        }
        return 0;
    }

    public int GetBarrackLevel()
    {
        for(int i = UPGRADE_FINAL; i > 0; i--)
        {
            if(upgradeStates[UPGRADE_BARRACK][i])
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Deep copy, so changes by the caller don't reach the stored states.
    /// </summary>
    public bool[][] GetUpgradeStates()
    {
        bool[][] upgradeStates = new bool[this.upgradeStates.Length][];
        for (int i = 0; i < upgradeStates.Length; i++)
        {
            upgradeStates[i] = new bool[this.upgradeStates[i].Length];
            for (int j = 0; j < upgradeStates[i].Length; j++)
            {
                upgradeStates[i][j] = this.upgradeStates[i][j];
            }
        }

        return upgradeStates;
    }

    /// <summary>
    /// Returns tiers 1 to 4 as indices 0 to 3 in a fresh array.
    /// </summary>
    public bool[] GetUpgradeStates(int type)
    {
        bool[] upgradeStates = new bool[4];
        for (int i = 0; i < upgradeStates.Length; i++)
        {
            upgradeStates[i] = this.upgradeStates[type][i + 1];
        }
        return upgradeStates;
    }

    /// <summary>
    /// Clears every tier and refunds all stars at once; it does not save.
    /// </summary>
    public void ResetUpgrade()
    {
        for (int i = 0; i < upgradeStates.Length; i++)
        {
            for (int j = 1; j < upgradeStates[i].Length; j++)
            {
                upgradeStates[i][j] = false;
            }
        }

        starUsed = 0;
    }

    /// <summary>
    /// Buys one tier of type 0 to 5 and level 1 to 4 once, if the free stars cover its cost. Lower
    /// tiers are not checked, and nothing is saved here.
    /// </summary>
    public bool UnlockUpgrade(int type, int level)
    {
        if(type >= UPGRADE_PRINCESS && type <= UPGRADE_ARCHER && 
           level >= UPGRADE_1 && level <= UPGRADE_FINAL)
        {
            int cost = level * 2 + (level == UPGRADE_FINAL ? 2 : 1);
            if(FreeStar >= cost && !upgradeStates[type][level])
            {
                upgradeStates[type][level] = true;
                starUsed += cost;
                return true;
            }
        }
        return false;
    }

    public int TakoChallengeCompleted
    {
        get
        {
            return takoCompleted;
        }
    }

    public int TotalLevelCompleted
    {
        get
        {
            return levelCompleted;
        }
    }

    public void SetFullVersion()
    {
        fullVersion = true;
    }

    /// <summary>
    /// Read from PlayerPrefs rather than the save file, so it applies to all slots.
    /// </summary>
    public bool IsProudUnlocked()
    {
        return PlayerPrefs.GetInt("PROUD", 0) > 0;
    }

    public void UnlockProudMode()
    {
        PlayerPrefs.SetInt("PROUD", 1);
    }

    /// <summary>
    /// These skill and hire counters have no cap, and they reach disk only on the next SaveData.
    /// </summary>
    public void OnWindBlast()
    {
        windBlast ++;
    }

    public void OnMeteor()
    {
        meteor ++;
    }

    public void OnMjolnir()
    {
        mjolnir ++;
    }

    public void OnHealWind()
    {
        healWind ++;
    }

    public void OnArrowRain()
    {
        arrowRain ++;
    }

    public void OnLaserShow()
    {
        laserShow ++;
    }

    public void OnAxeBlast()
    {
        axeBlast ++;
    }

    public void OnIceWall()
    {
        iceWall ++;
    }

    public void OnLionDance()
    {
        lionDance ++;
    }

    public void OnSwordQuake()
    {
        swordQuake ++;
    }

    public void OnMeteoBomb()
    {
        meteoBomb ++;
    }

    public void OnLaserBlast()
    {
        laserBlast ++;
    }

    public void OnSwordsmanHired()
    {
        swordsmanHired ++;
    }

    public void OnArcherHired()
    {
        archerHired ++;
    }
    
    public void OnMageHired()
    {
        mageHired ++;
    }

    public int AxeBlastCount
    {
        get
        {
            return axeBlast;
        }
    }

    public int ArrowRainCount
    {
        get
        {
            return arrowRain;
        }
    }

    public int LaserShowCount
    {
        get
        {
            return laserShow;
        }
    }

    public int LionDanceCount
    {
        get
        {
            return lionDance;
        }
    }
    public int IceWallCount
    {
        get
        {
            return iceWall;
        }
    }
    /// <summary>
    /// Sum of the five army special-skill counters.
    /// </summary>
    public int ArmySpecialCount
    {
        get
        {
            return axeBlast + arrowRain + laserShow + lionDance + iceWall;
        }
    }
}
