/*
 * The battle controller of a level scene and of the tutorial. Awake resets the battle's static
 * state, reads the level from GameLevel, applies the star upgrades to the army classes and creates
 * the princess and the hero, so both exist before TowerManager and PlayBox start. The first wave is
 * called from the spawn window of the demon icon; each later wave comes after its delay or earlier
 * from the same window, and its enemies drop in one at a time on random rows, taken from a pool
 * per enemy type. Killing every enemy of the last wave wins, and so does killing the boss on the
 * boss levels; losing the princess's tower loses. The result is saved through PersonalManager and
 * shown in the win or game-over menu. Pause and fast forward work on Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObvoTo.GoogleSDK;

public class GameManager : Singleton<GameManager>
{
	internal delegate void GameTapEvent(Vector2 worldPos);

	private const float FAST_SPEED = 2f;
	private const float SPAWN_INTERVAL = 0.5f;
	/// <summary>
	/// Enemies drop in from above the screen over the right edge, where every platform row ends.
	/// </summary>
	private const float SPAWN_Y = 7.5f;
	private const float SPAWN_MIN_X = 11f;
	private const float SPAWN_MAX_X = 11.4f;
	private const float GROUND_Y = 1.285714f;
	private const float HERO_X = 6f;
	/// <summary>
	/// Swordsman base slots on the ground, one world unit apart from x = 2.2, one per barrack
	/// column; the tutorial points its arrows at them.
	/// </summary>
	private const float SWORDSMAN_X = 2.2f;
	private const float GRAVITY = 9.81f;
	private const float PROJECTILE_SPEED = 7f;
	private const float MIN_FLIGHT_TIME = 0.3f;
	private const float SPECIAL_FREEZE_TIME = 1f;
	private const int EARLY_WAVE_CRYSTALS = 10;
	private const int DYNAMITE_POWER = 500;
	private const int PENDANT_POWER = 300;
	/// <summary>
	/// The first win of this story level (Forest Crossroads) opens the hero room with the knight.
	/// </summary>
	private const int HERO_ROOM_LEVEL = 2;
	/// <summary>
	/// The completions (levels and challenges) at which PersonalManager.GetSavePreview unlocks Proud mode.
	/// </summary>
	private const int PROUD_COMPLETIONS = 6;

	/// <summary>
	/// Prefab names under Prefabs/Enemies, by enemy id in AlmanacMenu's order; ids 0-19 come in
	/// families of five (goblin, ogre, pixie, wolf), 20-22 are the bosses.
	/// </summary>
	private static readonly string[] ENEMY_NAMES = {
		"GoblinNormal", "GoblinShaman", "GoblinScout", "GoblinArmor", "GoblinThief",
		"OgreNormal", "OgreShaman", "OgreCatapult", "OgreArmor", "OgreBrute",
		"PixieNormal", "PixieShaman", "PixieScout", "PixieArmor", "PixieSpeed",
		"WolfNormal", "WolfBrute", "WolfSpeed", "WolfNorth", "WolfAncient",
		"EvilKing", "Minotaur", "Harpie"
	};
	private static readonly string[] ENTER_SFX = { "GoblinEnter", "OgreEnter", "PixieEnter", "WolfEnter", "MinotaurEnter" };
	private static readonly string[] HERO_NAMES = { "HeroMelee", "HeroArcher", "HeroMage" };
	/// <summary>
	/// Levels whose last, empty wave brings a boss: Evil King (20), Minotaur (21), Harpie (22).
	/// </summary>
	private static readonly int[] BOSS_LEVELS = { 9, 11, 14 };
	private const int FIRST_BOSS = 20;

	/// <summary>
	/// King's Challenge restrictions, as level indices.
	/// </summary>
	private static readonly int[] KING_NO_MELEE = { 0, 5, 6, 9, 13 };
	private static readonly int[] KING_NO_ARCHER = { 1, 4, 7, 9, 12 };
	private static readonly int[] KING_NO_MAGE = { 2, 4, 6, 10, 12 };
	private static readonly int[] KING_NO_HERO = { 3, 8, 11, 14 };

	/// <summary>
	/// Indexed by GameEnum.ShopItem; the prices are the shop's.
	/// </summary>
	private static readonly string[] ITEM_NAMES = { "Pot of Gold", "Dynamite", "Tako Pendant", "Snowman", "Snow Rabbit" };
	private static readonly int[] ITEM_PRICES = { 2000, 3000, 5000, 4000, 6000 };

	private static readonly string[] TIPS = {
		"Archer is very fast and very effective against flying enemy.\nBut, he is very weak against armored enemy.",
		"Use Princess' Magic to drive the enemy away from the castle and give you more extra time.",
		"Try to have at least 3 swordsmen on each battle.\nThey will prevent the demon from reaching the castle.",
		"Mages can kill the enemy easily, but they must be protected\ninside the tower or barrack.",
		"Upgrading a unit also heals it. High level armies have special power!"
	};

	private static List<Enemy> enemies;
	private static List<Army> melees;
	private static List<Army> ranges;
	private static Boss boss;
	private static Hero gameHero;
	private static Princess princess;
	private static PlayBox playBox;
	private static int waveNumber;
	/// <summary>
	/// Enemies of the started waves that are not dead yet, counting those still to drop in.
	/// </summary>
	private static int enemyCount;

	private int level;
	private GameLevel gameLevel;
	private int bossId;
	private bool playing;
	private bool win;
	private bool paused;
	private bool fastForward;
	private float waveTimer;
	private int gold;
	private int crystals;

	private int[] kills;
	private int[] unitKills;
	private int earlierWaves;
	private int armies;
	private int specials;
	private int windBlastCount;
	private int meteorCount;
	private int healWindCount;
	private int mjolnirCount;
	private int laserShowCount;

	private ObjectPool<Enemy>[] enemyPools;
	private GameTapEvent gameTapHandler;
	private InfoArea infoArea;
	private PanelButton spawnWaveButton;
	private ActionWindow spawnWindow;
	private PanelButton spawnButton;
	private SwordsmanSelector[] swordsmanSelectors;
	private Army[] swordsmen;
	private PauseMenu pauseMenu;
	private bool pauseMenuShown;

	#region Static state
	internal static GameEnum.GameMode Mode { get; set; }
	internal static int ConsecutiveLose { get; private set; }
	internal static int TotalStoryLevel { get; private set; }
	internal static int TotalStoryWin { get; private set; }
	internal static int TotalKingLevel { get; private set; }
	internal static int TotalKingWin { get; private set; }
	internal static int TotalTakoLevel { get; private set; }
	internal static int TotalTakoWin { get; private set; }

	internal static bool Tutorial { get { return Mode == GameEnum.GameMode.Tutorial; } }
	internal static bool KingChallenge { get { return Mode == GameEnum.GameMode.KingChallenge; } }
	internal static bool TakoChallenge { get { return Mode == GameEnum.GameMode.TakoChallenge; } }

	internal static Princess Princess { get { return princess; } }
	internal static Hero GameHero { get { return gameHero; } }
	internal static Boss Boss { get { return boss; } }
	internal static int WaveNumber { get { return waveNumber; } }
	internal static int EnemyCount { get { return enemyCount; } }
	internal static int MeleeCount { get { return melees.Count; } }
	internal static int RangeCount { get { return ranges.Count; } }
	internal static PopupBuyMenu PopupBuy { get { return PopupBuyMenu.Instance; } }

	internal static PlayBox PlayBoxUI
	{
		get
		{
			if (playBox == null)
			{
				playBox = FindObjectOfType<PlayBox>();
			}
			return playBox;
		}
	}

	internal static List<Enemy> GetEnemies()
	{
		return enemies;
	}

	internal static List<Army> GetMelees()
	{
		return melees;
	}

	internal static List<Army> GetRanges()
	{
		return ranges;
	}

	internal static bool IsKingNoMelee(int levelIdx)
	{
		return System.Array.IndexOf(KING_NO_MELEE, levelIdx) >= 0;
	}

	internal static bool IsKingNoArcher(int levelIdx)
	{
		return System.Array.IndexOf(KING_NO_ARCHER, levelIdx) >= 0;
	}

	internal static bool IsKingNoMage(int levelIdx)
	{
		return System.Array.IndexOf(KING_NO_MAGE, levelIdx) >= 0;
	}

	internal static bool IsKingNoHero(int levelIdx)
	{
		return System.Array.IndexOf(KING_NO_HERO, levelIdx) >= 0;
	}

	internal static void ResetAnalytics()
	{
		TotalStoryLevel = TotalStoryWin = 0;
		TotalKingLevel = TotalKingWin = 0;
		TotalTakoLevel = TotalTakoWin = 0;
	}

	internal static GameObject CreateObject(string path)
	{
		return (GameObject)Instantiate(Resources.Load("Prefabs/" + path));
	}

	internal static Vector2 GetInitialVelocity(Vector2 from, Vector2 to)
	{
		return GetInitialVelocity(from, to, Vector2.zero);
	}

	/// <summary>
	/// Launch velocity that reaches the target under gravity. The flight time follows the
	/// horizontal distance at PROJECTILE_SPEED, and the target is led by its own velocity over that
	/// time.
	/// </summary>
	internal static Vector2 GetInitialVelocity(Vector2 from, Vector2 to, Vector2 targetVelocity)
	{
		float t = Mathf.Abs(to.x - from.x) / PROJECTILE_SPEED;
		if (t < MIN_FLIGHT_TIME)
		{
			t = MIN_FLIGHT_TIME;
		}
		Vector2 d = to + targetVelocity * t - from;
		return new Vector2(d.x / t, d.y / t + 0.5f * GRAVITY * t);
	}

	/// <summary>
	/// Kills every normal enemy on the field; they die through their own Update.
	/// </summary>
	internal static void KillAllEnemies()
	{
		foreach (Enemy e in enemies)
		{
			e.Health = 0;
		}
	}
	#endregion

	#region Properties
	internal bool Playing { get { return playing; } }
	internal bool Win { get { return win; } }
	internal int Level { get { return level; } }
	internal string Title { get { return Application.loadedLevelName; } }
	internal int MaxJob { get { return gameLevel.MaxJob; } }
	internal int MaxBarrack { get { return gameLevel.MaxBarrack; } }
	internal bool NoMelee { get { return KingChallenge && IsKingNoMelee(level); } }
	internal bool NoArcher { get { return KingChallenge && IsKingNoArcher(level); } }
	internal bool NoMage { get { return KingChallenge && IsKingNoMage(level); } }
	internal bool FastForward { get { return fastForward; } }
	internal int WindBlastCount { get { return windBlastCount; } }
	internal int MeteorCount { get { return meteorCount; } }
	internal int HealWindCount { get { return healWindCount; } }
	internal int MjolnirCount { get { return mjolnirCount; } }
	internal int LaserShowCount { get { return laserShowCount; } }

	internal bool SpawnWindowShown
	{
		get
		{
			return spawnButton != null && spawnButton.GetTransform().gameObject.activeInHierarchy;
		}
	}

	internal bool SwordsmanSelectorShown
	{
		get
		{
			foreach (SwordsmanSelector s in swordsmanSelectors)
			{
				if (s.gameObject.activeSelf)
				{
					return true;
				}
			}
			return false;
		}
	}
	#endregion

	#region Start of the battle
	/// <summary>
	/// Leaving the battle: the scene change removes this manager. Until then it stays the instance,
	/// so the units still finishing during the transition find it instead of making a new one.
	/// </summary>
	internal new void DestroyInstance()
	{
		enabled = false;
	}

	private void Awake()
	{
		instance = this;

		enemies = new List<Enemy>();
		melees = new List<Army>();
		ranges = new List<Army>();
		boss = null;
		gameHero = null;
		playBox = null;
		waveNumber = 0;
		enemyCount = 0;

		playing = true;
		Time.timeScale = 1f;

		// Level scenes follow each other in the build from index 10 on.
		PersonalManager pm = PersonalManager.Instance;
		if (Tutorial)
		{
			level = 0;
			gameLevel = GameLevel.GetLevelTutorial();
			bossId = -1;
		}
		else
		{
			level = Application.loadedLevel - AchievementManager.LEVEL1_ID;
			gameLevel = pm.ProudMode ? GameLevel.GetLevel(level) : GameLevel.GetClassicLevel(level);
			int i = System.Array.IndexOf(BOSS_LEVELS, level);
			bossId = (i < 0) ? -1 : FIRST_BOSS + i;
		}
		gold = gameLevel.StartingGold;

		kills = new int[5];
		unitKills = new int[3];
		enemyPools = new ObjectPool<Enemy>[ENEMY_NAMES.Length];
		for (int i = 0; i < enemyPools.Length; i++)
		{
			enemyPools[i] = new ObjectPool<Enemy>();
		}
		swordsmen = new Army[TowerManager.NWIDTH];

		ApplyUpgrades(pm);

		princess = CreateObject("Princess").GetComponent<Princess>();
		int hero = pm.SelectedHero;
		if (!Tutorial && hero >= 0 && !(KingChallenge && IsKingNoHero(level)))
		{
			gameHero = CreateObject("Heroes/" + HERO_NAMES[hero]).GetComponent<Hero>();
			gameHero.Position = new Vector2(HERO_X, GROUND_Y);
		}

		Singleton<InputManager>.Instance.AddTapPlayHandler(OnTap);
	}

	/// <summary>
	/// The star upgrades bought in UpgradeMenu, applied to the classes before any unit is hired.
	/// </summary>
	private void ApplyUpgrades(PersonalManager pm)
	{
		bool[] up = pm.GetUpgradeStates(PersonalManager.UPGRADE_SWORDSMAN);
		SwordsmanClass.HealthMod = ArmyClass.DEFAULTMOD + ((up[0] ? 10 : 0) + (up[2] ? 30 : 0)) / 100f;
		SwordsmanClass.DefenseMod = up[1] ? 1.2f : ArmyClass.DEFAULTMOD;
		SwordsmanClass.AttackMod = up[3] ? 1.2f : ArmyClass.DEFAULTMOD;

		up = pm.GetUpgradeStates(PersonalManager.UPGRADE_MAGE);
		MageClass.AttackMod = up[0] ? 1.1f : ArmyClass.DEFAULTMOD;
		MageClass.Meditation = up[1];
		MageClass.WizardAcademy = up[2];
		MageClass.SlowCurse = up[3];

		up = pm.GetUpgradeStates(PersonalManager.UPGRADE_ARCHER);
		ArcherClass.DefenseMod = up[0] ? 1.2f : ArmyClass.DEFAULTMOD;
		ArcherClass.EagleEye = up[1];
		ArcherClass.AttackMod = up[2] ? 1.2f : ArmyClass.DEFAULTMOD;
		ArcherClass.PoisonArrow = up[3];
	}

	private void Start()
	{
		infoArea = FindObjectOfType<InfoArea>();
		infoArea.SetLevelText(Title);
		infoArea.SetWaveText(waveNumber, gameLevel.NumberWaves);
		infoArea.SetGoldText(gold);

		GameObject icon = GameObject.Find("SpawnWaveButton");
		spawnWaveButton = new PanelButton(icon, icon.GetComponent<SpriteRenderer>().sprite);
		spawnWaveButton.SetActionListener(ToggleSpawnWindow);
		// The panel disables itself on wake; enabling it lets its Start set up the buttons.
		PlayBoxUI.enabled = true;

		swordsmanSelectors = new SwordsmanSelector[swordsmen.Length];
		for (int i = 0; i < swordsmanSelectors.Length; i++)
		{
			swordsmanSelectors[i] = CreateObject("Selectors/Character/Swordsman").GetComponent<SwordsmanSelector>();
			swordsmanSelectors[i].Position = new Vector2(SWORDSMAN_X + i, GROUND_Y);
		}

		Singleton<SoundManager>.Instance.PlayBGM((level < 4 || level == 10 || level == 11) ? "Forest" : "IceMountain", true);

		if (Mode == GameEnum.GameMode.Story)
		{
			TotalStoryLevel++;
		}
		else if (KingChallenge)
		{
			TotalKingLevel++;
		}
		else if (TakoChallenge)
		{
			TotalTakoLevel++;
		}
	}

	private void Update()
	{
		PopupBuy.Update();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GUIManager gui = GUIManager.Instance;
			if (PopupBuy.Showing)
			{
				// The offer takes Back first, also while its crystal store is open over it.
				PopupBuy.OnBack();
			}
			else if (gui.enabled)
			{
				// PauseMenu leaves Back to its owner, which resumes.
				if (!gui.OnBackPressed() && pauseMenuShown)
				{
					Resume();
				}
			}
			else if (playing && !paused)
			{
				Pause(true);
			}
		}

		// The tutorial calls its waves itself.
		if (playing && !Tutorial && waveNumber > 0 && waveNumber < gameLevel.NumberWaves)
		{
			waveTimer -= Time.deltaTime;
			if (waveTimer <= 0f)
			{
				SpawnNextWave();
			}
		}
	}
	#endregion

	#region Waves and enemies
	internal void ShowSpawnWaveButton(bool show)
	{
		if (!show && SpawnWindowShown)
		{
			spawnWindow.gameObject.SetActive(false);
		}
		spawnWaveButton.SetEnabled(show);
	}

	private void ToggleSpawnWindow()
	{
		if (SpawnWindowShown)
		{
			spawnWindow.gameObject.SetActive(false);
			return;
		}

		GameLevel.Wave wave = gameLevel.GetWave(waveNumber);
		if (wave != null)
		{
			string bossName = (bossId >= 0 && waveNumber == gameLevel.NumberWaves - 1) ? AlmanacMenu.GetEnemyName(bossId) : null;
			spawnWindow = Singleton<PlayUIManager>.Instance.GetActionWindow(null);
			spawnButton = spawnWindow.Show(wave.melees, wave.ranges, bossName);
			spawnButton.SetActionListener(SpawnNextWave);
		}
	}

	internal void SpawnNextWave()
	{
		GameLevel.Wave wave = gameLevel.GetWave(waveNumber);
		if (!playing || wave == null)
		{
			return;
		}

		if (SpawnWindowShown)
		{
			spawnWindow.gameObject.SetActive(false);
		}
		// A wave called while the timer still runs counts as started earlier.
		if (waveNumber > 0 && waveTimer > 0f)
		{
			earlierWaves++;
		}
		if (waveNumber == 0)
		{
			PlayBoxUI.UnlockAllButtons();
			StartRecording();
		}
		waveNumber++;
		infoArea.SetWaveText(waveNumber, gameLevel.NumberWaves);

		foreach (GameLevel.WaveEnemy we in wave.melees)
		{
			enemyCount += we.n;
		}
		foreach (GameLevel.WaveEnemy we in wave.ranges)
		{
			enemyCount += we.n;
		}
		StartCoroutine(SpawnGroup(wave.melees));
		StartCoroutine(SpawnGroup(wave.ranges));

		GameLevel.Wave next = gameLevel.GetWave(waveNumber);
		if (next == null)
		{
			if (bossId >= 0)
			{
				SpawnBoss(bossId, RandomRow());
			}
			ShowSpawnWaveButton(false);
		}
		else
		{
			waveTimer = next.delayBefore;
			if (Tutorial)
			{
				ShowSpawnWaveButton(false);
			}
		}
	}

	private IEnumerator SpawnGroup(List<GameLevel.WaveEnemy> group)
	{
		foreach (GameLevel.WaveEnemy we in group)
		{
			for (int i = 0; i < we.n; i++)
			{
				if (!playing)
				{
					yield break;
				}
				Enemy e = GetEnemy(we.id);
				e.Position = new Vector2(Random.Range(SPAWN_MIN_X, SPAWN_MAX_X), SPAWN_Y);
				e.StartAtRow(RandomRow());
				e.ShowHPBar(GameSettings.EnemyHP);
				enemies.Add(e);
				if (i == 0)
				{
					MeetEnemy(we.id);
				}
				yield return new WaitForSeconds(SPAWN_INTERVAL);
			}
		}
	}

	/// <summary>
	/// row is the row the boss lands on, 0 being the ground.
	/// </summary>
	internal void SpawnBoss(int enemyId, int row)
	{
		boss = (Boss)GetEnemy(enemyId);
		boss.Position = new Vector2(SPAWN_MAX_X, SPAWN_Y);
		boss.StartAtRow(row);
		boss.ShowHPBar(GameSettings.EnemyHP);
		Singleton<SoundManager>.Instance.PlayBGM("Boss", true);
		MeetEnemy(enemyId);
	}

	private Enemy GetEnemy(int id)
	{
		Enemy e = enemyPools[id].Take();
		if (e == null)
		{
			e = CreateObject("Enemies/" + ENEMY_NAMES[id]).GetComponent<Enemy>();
			e.ID = id;
		}
		else
		{
			e.gameObject.SetActive(true);
			e.Reset();
		}
		return e;
	}

	internal void AddPool(Enemy e)
	{
		enemyPools[e.ID].Put(e);
	}

	/// <summary>
	/// Row 0 is the ground; rows above it stand on the enemy platforms.
	/// </summary>
	private int RandomRow()
	{
		return Random.Range(0, Singleton<TowerManager>.Instance.NumPlatforms.Length + 1);
	}

	/// <summary>
	/// The first enemy of a type ever met is learnt by the almanac and shown on a card.
	/// </summary>
	private void MeetEnemy(int id)
	{
		Singleton<SoundManager>.Instance.PlaySFX(ENTER_SFX[id / 5]);
		PersonalManager pm = PersonalManager.Instance;
		if (!pm.IsEnemyEncountered(id))
		{
			pm.SetEnemyEncounter(id);
			if (!Tutorial)
			{
				new NewEnemyNotification().Show(id);
			}
		}
	}

	internal void ShowEnemyHPBar(bool show)
	{
		foreach (Enemy e in enemies)
		{
			e.ShowHPBar(show);
		}
		if (boss != null)
		{
			boss.ShowHPBar(show);
		}
	}

	internal void OnBossDie()
	{
		boss = null;
		kills[4]++;
		if (playing && !Tutorial)
		{
			Victory();
		}
	}
	#endregion

	#region Units
	internal void RegisterSwordsman(Army a)
	{
		melees.Add(a);
		armies++;
		PersonalManager.Instance.OnSwordsmanHired();
	}

	internal void RegisterArcher(Army a)
	{
		ranges.Add(a);
		armies++;
		PersonalManager.Instance.OnArcherHired();
	}

	internal void RegisterMage(Army a)
	{
		ranges.Add(a);
		armies++;
		PersonalManager.Instance.OnMageHired();
	}

	internal void UnregisterUnit(Army a)
	{
		melees.Remove(a);
		ranges.Remove(a);
		int slot = System.Array.IndexOf(swordsmen, a);
		if (slot >= 0)
		{
			swordsmen[slot] = null;
		}
	}

	/// <summary>
	/// Counts the kill by enemy family and, for a hired unit, by its type; the last enemy of the
	/// last wave wins the level unless a boss is still to be beaten.
	/// </summary>
	internal void UnregisterUnit(Enemy e, Unit killer)
	{
		enemies.Remove(e);
		enemyCount--;
		if (!playing)
		{
			return;
		}

		kills[e.ID / 5]++;
		Army a = killer as Army;
		if (a != null)
		{
			unitKills[a.Type - 1]++;
		}

		if (!Tutorial && bossId < 0 && enemyCount == 0 && waveNumber == gameLevel.NumberWaves)
		{
			Victory();
		}
	}

	internal void OnClassChanged(System.Type oldClass, System.Type newClass)
	{
		GA.LogEvent(PersonalManager.Instance.ModeString + "-" + Mode, "Promote", oldClass.Name + " > " + newClass.Name, waveNumber);
	}

	internal void ShowSwordsmanSelectors()
	{
		bool shown = false;
		if (MeleeCount < gameLevel.MaxMelee)
		{
			for (int i = 0; i < swordsmen.Length; i++)
			{
				if (swordsmen[i] == null)
				{
					swordsmanSelectors[i].Show();
					shown = true;
				}
			}
		}

		if (shown)
		{
			NotificationBox.Instance.Show("Hire Swordsman: $" + SwordsmanClass.PRICE, 0);
		}
		else
		{
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.Show("Cannot hire swordsman anymore", 1);
		}
	}

	internal void AddSwordsman(SwordsmanSelector selector)
	{
		if (UseMoney(SwordsmanClass.PRICE))
		{
			Army a = Army.CreateSwordsman(selector.Position);
			a.Position = selector.Position;
			swordsmen[System.Array.IndexOf(swordsmanSelectors, selector)] = a;
		}
		else
		{
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.Show("Not enough gold", 1);
		}
	}

	internal void ShowCharacterHPBar(bool show)
	{
		TowerManager towerManager = Singleton<TowerManager>.Instance;
		foreach (Tower t in towerManager.GetTowers())
		{
			t.ShowHPBar(show);
		}
		foreach (Barrack b in towerManager.GetBarracks())
		{
			b.ShowHPBar(show);
		}
		foreach (Army a in melees)
		{
			a.ShowHPBar(show);
		}
		foreach (Army a in ranges)
		{
			a.ShowHPBar(show);
		}
		if (gameHero != null)
		{
			gameHero.ShowHPBar(show);
		}
	}
	#endregion

	#region Gold and crystals
	internal bool UseMoney(int price)
	{
		// The tutorial leads through more purchases than its starting gold pays for: there they are free.
		if (Tutorial)
		{
			return true;
		}
		if (gold < price)
		{
			return false;
		}
		gold -= price;
		infoArea.SetGoldText(gold);
		return true;
	}

	internal void AddGold(int n)
	{
		gold += n;
		infoArea.SetGoldText(gold);
	}

	internal void AddCrystals(int n)
	{
		crystals += n;
	}
	#endregion

	#region Field taps
	internal void SetGameTapHandler(GameTapEvent handler)
	{
		gameTapHandler = handler;
	}

	internal void RemoveGameTapHandler()
	{
		gameTapHandler = null;
	}

	/// <summary>
	/// The play field is everything outside the button panel.
	/// </summary>
	internal bool Contains(Vector2 worldPos)
	{
		return !PlayBoxUI.GetComponent<BoxCollider2D>().OverlapPoint(worldPos);
	}

	private void OnTap(TouchEvent ev)
	{
		if (gameTapHandler != null && !ev.Consumed && Contains(ev.WorldPos))
		{
			ev.Consumed = true;
			gameTapHandler(ev.WorldPos);
		}
	}
	#endregion

	#region Time
	/// <summary>
	/// Without the menu the pause is silent, for cutscenes, dialogs and popups.
	/// </summary>
	internal void Pause(bool showMenu = false)
	{
		paused = true;
		Time.timeScale = 0f;
		if (EveryplayManager.IsRecording())
		{
			EveryplayManager.PauseRecording();
		}
		if (showMenu)
		{
			if (pauseMenu == null)
			{
				pauseMenu = new PauseMenu();
			}
			pauseMenu.Show(RandomTip());
			pauseMenuShown = true;
		}
	}

	internal void Resume()
	{
		paused = false;
		Time.timeScale = fastForward ? FAST_SPEED : 1f;
		if (pauseMenuShown)
		{
			pauseMenuShown = false;
			GUIManager.Instance.HideMenu();
		}
		if (EveryplayManager.IsPaused())
		{
			EveryplayManager.ResumeRecording();
		}
	}

	internal void ToggleFastForward()
	{
		fastForward = !fastForward;
		if (!paused)
		{
			Time.timeScale = fastForward ? FAST_SPEED : 1f;
		}
	}

	private static string RandomTip()
	{
		return TIPS[Random.Range(0, TIPS.Length)];
	}
	#endregion

	#region Skills
	internal void OnWindBlast()
	{
		windBlastCount++;
		specials++;
		PersonalManager.Instance.OnWindBlast();
	}

	internal void OnMeteor()
	{
		meteorCount++;
		specials++;
		PersonalManager.Instance.OnMeteor();
	}

	internal void OnHealWind()
	{
		healWindCount++;
		specials++;
		PersonalManager.Instance.OnHealWind();
	}

	internal void OnMjolnir()
	{
		mjolnirCount++;
		specials++;
		PersonalManager.Instance.OnMjolnir();
	}

	internal void OnArrowRain()
	{
		specials++;
		PersonalManager.Instance.OnArrowRain();
	}

	internal void OnLaserShow()
	{
		laserShowCount++;
		specials++;
		PersonalManager.Instance.OnLaserShow();
	}

	internal void OnAxeBlast()
	{
		specials++;
		PersonalManager.Instance.OnAxeBlast();
	}

	internal void OnIceWall()
	{
		specials++;
		PersonalManager.Instance.OnIceWall();
	}

	internal void OnLionDance()
	{
		specials++;
		PersonalManager.Instance.OnLionDance();
	}

	internal void OnSwordQuake()
	{
		specials++;
		PersonalManager.Instance.OnSwordQuake();
		StartCoroutine(FreezeEnemies());
	}

	internal void OnMeteoBomb()
	{
		specials++;
		PersonalManager.Instance.OnMeteoBomb();
		StartCoroutine(FreezeEnemies());
	}

	internal void OnLaserBlast()
	{
		specials++;
		PersonalManager.Instance.OnLaserBlast();
		StartCoroutine(FreezeEnemies());
	}

	/// <summary>
	/// A hero special holds the enemies on the field while it charges; the cutscene's pause stops
	/// the game time in between.
	/// </summary>
	private IEnumerator FreezeEnemies()
	{
		List<Enemy> frozen = enemies.FindAll(delegate(Enemy e) { return e.enabled; });
		foreach (Enemy e in frozen)
		{
			e.FreezeUpdate();
		}
		yield return new WaitForSeconds(SPECIAL_FREEZE_TIME);
		foreach (Enemy e in frozen)
		{
			// After a loss the enemies keep their victory pose.
			if ((playing || win) && e.Health > 0)
			{
				e.ResumeUpdate();
			}
		}
	}
	#endregion

	#region Items
	internal bool UseGoldBag()
	{
		return UseItem(GameEnum.ShopItem.GOLD, delegate { AddGold(gameLevel.StartingGold); });
	}

	internal bool UseDynamite()
	{
		return UseItem(GameEnum.ShopItem.DYNAMITE, delegate {
			NotificationBox.Instance.Show("Tap location to throw the dynamite", 0);
			SetGameTapHandler(ThrowDynamite);
		});
	}

	internal bool UsePendant()
	{
		return UseItem(GameEnum.ShopItem.PENDANT, delegate { StartCoroutine(DropTakoMeteors()); });
	}

	internal bool UseSnowman()
	{
		return UseItem(GameEnum.ShopItem.SNOWMAN, delegate {
			NotificationBox.Instance.Show("Tap location to drop the snowman", 0);
			SetGameTapHandler(DropSnowman);
		});
	}

	/// <summary>
	/// The snow rabbit freezes every enemy on the field.
	/// </summary>
	internal bool UseRabbit()
	{
		return UseItem(GameEnum.ShopItem.RABBIT, delegate {
			foreach (Enemy e in enemies)
			{
				e.ApplyAilment(Enemy.FREEZE);
			}
		});
	}

	/// <summary>
	/// An owned item is used at once and InventoryBox takes it off the count. Without one, the item
	/// is offered for crystals while the game is paused, and used when bought.
	/// </summary>
	private bool UseItem(GameEnum.ShopItem item, GameButton.OnActionEvent use)
	{
		if (PersonalManager.Instance.GetItemCount(item) > 0)
		{
			use();
			return true;
		}
		StartCoroutine(OfferItem(item, use));
		return false;
	}

	private IEnumerator OfferItem(GameEnum.ShopItem item, GameButton.OnActionEvent use)
	{
		Pause();
		PopupBuyMenu popupBuy = PopupBuy;
		popupBuy.OfferItem(ITEM_NAMES[(int)item], ITEM_PRICES[(int)item]);
		while (popupBuy.Showing)
		{
			yield return null;
		}
		Resume();
		if (popupBuy.Success)
		{
			use();
		}
	}

	private void ThrowDynamite(Vector2 pos)
	{
		RemoveGameTapHandler();
		NotificationBox.Instance.Hide();
		CreateObject("Particles/Item/Dynamite").GetComponent<Dynamite>().Throw(princess, pos, DYNAMITE_POWER);
	}

	private void DropSnowman(Vector2 pos)
	{
		RemoveGameTapHandler();
		NotificationBox.Instance.Hide();
		CreateObject("Particles/Item/Snowman").GetComponent<Snowman>().Drop(pos.x);
	}

	/// <summary>
	/// Tako's meteors fall across the whole field like the princess's, only stronger.
	/// </summary>
	private IEnumerator DropTakoMeteors()
	{
		float x = 1f;
		for (int i = 0; i < Princess.METEOR_NUMBER; i++)
		{
			Meteor m = ParticlePoolManager.Instance.GetTakoMeteor();
			m.SetAttr(princess, PENDANT_POWER, GameEnum.AttackType.FIRE);
			m.Position = new Vector2(x, 8.2f);
			m.gameObject.SetActive(true);
			x++;
			yield return new WaitForSeconds(0.2f);
		}
	}
	#endregion

	#region End of the battle
	private void EndBattle()
	{
		playing = false;
		paused = false;
		fastForward = false;
		// The menus animate in game time.
		Time.timeScale = 1f;
		ShowSpawnWaveButton(false);
		Singleton<PlayUIManager>.Instance.CloseAllPlayUI();
		Singleton<SoundManager>.Instance.StopBGM();
	}

	private void Victory()
	{
		EndBattle();
		win = true;
		ConsecutiveLose = 0;
		Singleton<SoundManager>.Instance.PlaySFX("Win");

		PersonalManager pm = PersonalManager.Instance;
		int towers = Singleton<TowerManager>.Instance.TowerCount;
		int bonus = earlierWaves * EARLY_WAVE_CRYSTALS;
		int total = crystals + bonus;
		WinMenu menu = new WinMenu();
		menu.SetInfo(kills[0] + kills[1] + kills[2] + kills[3] + kills[4], earlierWaves, armies, specials, towers, crystals, bonus);

		if (KingChallenge)
		{
			pm.CompleteKingChallenge(level, total, kills[0], kills[1], kills[2], kills[3], pm.Inventory, unitKills[0], unitKills[1], unitKills[2]);
			TotalKingWin++;
			menu.ShowKing();
		}
		else if (TakoChallenge)
		{
			pm.CompleteTakoChallenge(level, total, kills[0], kills[1], kills[2], kills[3], pm.Inventory);
			TotalTakoWin++;
			menu.ShowTako();
		}
		else
		{
			// Stars from the towers still standing: all of them 3, at least half 2, fewer 1.
			int numTowers = Singleton<TowerManager>.Instance.NumTowers;
			int stars = (towers == numTowers) ? 3 : (towers * 2 >= numTowers ? 2 : 1);
			if (pm.GetLevel(level) < 0)
			{
				SetMapNotices(pm);
			}
			pm.CompleteStory(level, stars, total, kills[0], kills[1], kills[2], kills[3], pm.Inventory, unitKills[0], unitKills[1], unitKills[2]);
			TotalStoryWin++;
			menu.ShowStory(stars);
		}

		GA.LogEvent(pm.ModeString + "-" + Mode, "Win", Title, waveNumber);
	}

	/// <summary>
	/// One-time notices of the map after a first story win: the hero room, Proud mode unlocked by
	/// the win that brings the slot to the completions GetSavePreview counts, and the end of Classic.
	/// </summary>
	private void SetMapNotices(PersonalManager pm)
	{
		if (level == HERO_ROOM_LEVEL && pm.SelectedHero < 0)
		{
			pm.UnlockHero(0);
			pm.SelectHero(0);
			LevelSelection.ShowHeroInfo = true;
		}
		int completions = 1;
		for (int i = 0; i < pm.MaxStar / 3; i++)
		{
			if (pm.GetLevel(i) >= 0)
			{
				completions += 1 + (pm.GetKingChallenge(i) ? 1 : 0) + (pm.GetTakoChallenge(i) ? 1 : 0);
			}
		}
		if (completions >= PROUD_COMPLETIONS && !pm.IsProudUnlocked())
		{
			pm.UnlockProudMode();
			LevelSelection.ShowProudInfo = true;
		}
		if (level == 9 && !pm.ProudMode)
		{
			LevelSelection.ShowVictoryClassic = true;
		}
	}

	/// <summary>
	/// The princess's tower has fallen. The tutorial leaves on its own.
	/// </summary>
	internal void OnPrincessDie()
	{
		if (!playing)
		{
			return;
		}
		EndBattle();

		foreach (Enemy e in enemies)
		{
			e.FreezeUpdate();
			e.ShowVictoryPose();
		}
		if (boss != null)
		{
			boss.FreezeUpdate();
			boss.ShowVictoryPose();
		}
		if (Tutorial)
		{
			return;
		}

		ConsecutiveLose++;
		PersonalManager pm = PersonalManager.Instance;
		pm.Lose(level, kills[0], kills[1], kills[2], kills[3], unitKills[0], unitKills[1], unitKills[2], pm.Inventory);
		if (EveryplayManager.IsRecording())
		{
			EveryplayManager.StopRecording();
		}
		Singleton<SoundManager>.Instance.PlaySFX("GameOver");
		GA.LogEvent(pm.ModeString + "-" + Mode, "Lose", Title, waveNumber);

		new GameOverMenu().Show(Title, RandomTip());
	}

	/// <summary>
	/// The replay is recorded from the first wave on, outside the tutorial.
	/// </summary>
	private void StartRecording()
	{
		if (!Tutorial && EveryplayManager.IsRecordingSupported)
		{
			EveryplayManager.StartRecording();
			Dictionary<string, object> metadata = new Dictionary<string, object>();
			metadata.Add("level", Title);
			metadata.Add("mode", Mode.ToString());
			EveryplayManager.SetMetadata(metadata);
		}
	}
	#endregion
}
