/*
 * Builds and tracks the player's defensive structures: a vertical stack of towers, up to four
 * columns of barracks and stone pillars beside it, and the rows of enemy platforms opposite. Awake
 * picks the tower and barrack levels and loads their sprites, which fixes the tower width; Start
 * uses that width to place one barrack selector per column, sets tower and platform counts by game
 * mode and level, then spawns towers, platforms and the princess on the top tower. Each column
 * list stacks entries bottom to top, so an entry's index is its row. Combat code asks for targets
 * by row, destruction notices shrink the lists, and destroyed barracks go to a pool for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerManager : Singleton<TowerManager> {
    private const float TOWER_STARTX = 0.6f;
    internal const int NHEIGHT = 5;
    internal const int NWIDTH = 4;
    private const int PRICE_BARRACK = 100;
    private const int MAX_LEVEL = 4;
    
    /// <summary>
    /// Base health indexed by building level 0 to 3. Level 4 (MAX_LEVEL) is mapped down to 3 before
    /// any lookup, so index 4 is never read.
    /// </summary>
    private static readonly int[] HP_LEVEL_BARRACK = new int[] { 50, 150, 200, 300 };
    private static readonly int[] HP_LEVEL_TOWER = new int[] { 100, 250, 400, 600 };
    
    /// <summary>
    /// Set only in Start, so it is still zero during Awake.
    /// </summary>
    private int numTowers;
    /// <summary>
    /// Enemy platform count for each row, bottom row first; the array length is the number of rows
    /// that get platforms.
    /// </summary>
    private int[] numPlatforms;
    /// <summary>
    /// Drops to 80 when the barrack level is MAX_LEVEL.
    /// </summary>
    private int barrackPrice = PRICE_BARRACK;
    /// <summary>
    /// 1.25 at MAX_LEVEL, 1 otherwise.
    /// </summary>
    private float towerDefenseMod = 1;

    public Sprite platformSprite;
    public Sprite platformEdgeSprite;

    public Sprite stoneSprite;
    Sprite towerSprite;
    Sprite towerTopSprite;
    Sprite towerBalconySprite;
    Sprite barrackSprite;
    Sprite barrackBalconySprite;
    Sprite barrackTopSprite;

    int towerLevel;
    int barrackLevel;


    private GameObject[] selectorObjects;
    private BarrackSelector[] barrackSelectors;

    private GameObject towerTop;
    private List<Tower> towers;

    int numBarracks;
    Transform[] barrackTops;
    /// <summary>
    /// One list per column, bottom entry first. Stone pillars are stored here too, so a column's
    /// Count is its stack height.
    /// </summary>
    System.Collections.Generic.List<Barrack>[] barracks;
    SpriteRenderer[] barrackTopsRenderer;

    private float towerWidth;
    /// <summary>
    /// Destroyed barracks waiting for reuse by GetBarrack.
    /// </summary>
    private LinkedList<Barrack> poolBarracks;
    /// <summary>
    /// Kept sorted by x, largest first, by RegisterIceWall.
    /// </summary>
    private LinkedList<IceWall> iceWalls;
    private GameManager gameManager;

    public int NumTowers {
        get { return numTowers; }
    }

    public int[] NumPlatforms {
        get { return numPlatforms; }
    }

    internal int TowerLevel {
        get { return towerLevel; }
    }

    internal int BarrackLevel {
        get { return barrackLevel; }
    }

    internal float TowerDefenseMod {
        get { return towerDefenseMod; }
    }

    public int BarrackCount {
        get { return numBarracks; }
    }

    internal float TowerWidth {
        get { return towerWidth; }
    }

    internal float StartXBarrack {
        // Column 0 starts one tower width to the right of the tower's x.
        get { return TOWER_STARTX + towerWidth; }
    }

    internal int TowerCount {
        get { return towers.Count; }
    }

    private void Awake() {
        iceWalls = new LinkedList<IceWall>();
        barracks = new System.Collections.Generic.List<Barrack>[NWIDTH];
        for (int i = 0; i < barracks.Length; i++)
            barracks[i] = new System.Collections.Generic.List<Barrack>(NumTowers);
        barrackTops = new Transform[NWIDTH];
        barrackTopsRenderer = new SpriteRenderer[barrackTops.Length];
        poolBarracks = new LinkedList<Barrack>();
        towers = new List<Tower>(NumTowers);
        
        PersonalManager personalManager = PersonalManager.Instance;
        
        // The tutorial always uses the top level, whatever the player has unlocked.
        if (GameManager.Tutorial) {
            SetTowerLevel(MAX_LEVEL);
            SetBarrackLevel(MAX_LEVEL);
        }
        else {
            SetTowerLevel(personalManager.GetTowerLevel());
            SetBarrackLevel(personalManager.GetBarrackLevel());
        }
        // Needs towerSprite, which SetTowerLevel has just loaded, so this must follow those calls.
        // StartXBarrack and the selector spacing depend on it.
        towerWidth = towerSprite.bounds.max.x - towerSprite.bounds.min.x;
    }

    private void Start() {
        gameManager = Singleton<GameManager>.Instance;
        // Must run before any AddBarrack or AddStone below, because both read
        // barrackSelectors[col].Position for the x coordinate.
        InitBarrackSelectors();

        if (GameManager.Tutorial) {
            // Tutorial layout: five towers, four rows of five platforms, three barracks in column
            // 0 and five in column 1.
            numTowers = 5;
            numPlatforms = new int[] { 5, 5, 5, 5 };
            AddBarrack(0);
            AddBarrack(0);
            AddBarrack(0);
            AddBarrack(1);
            AddBarrack(1);
            AddBarrack(1);
            AddBarrack(1);
            AddBarrack(1);
        }
        else {
            int level = gameManager.Level;
            if (GameManager.KingChallenge) {
                InitKingChallengeMap(level);
            }
            else if (GameManager.TakoChallenge) {
                InitStoryTowers(level);
                InitMiniGamePlatforms(level);
            }
            else {
                InitStoryTowers(level);
                InitStoryPlatforms(level);
            }
        }

        // Needs numTowers from the branch above; LoadEnemyPlatforms likewise needs numPlatforms.
        InitTowers();
        LoadEnemyPlatforms();

        Princess princess = GameManager.Princess;
        // The last tower added is the highest one, so the princess sits on the top of the stack.
        princess.SetTower(towers[towers.Count-1]);
        towers[towers.Count-1].SetUnit(princess);
    }

    void InitBarrackSelectors() {
        int level = BarrackLevel;
        selectorObjects = new GameObject[NWIDTH];
        barrackSelectors = new BarrackSelector[selectorObjects.Length];
        float startxBarrack = StartXBarrack;

        for (int i = 0; i < selectorObjects.Length; i++) {
            // The prefab is chosen by barrack level, for example "SBarrackLv3" at level 3.
            selectorObjects[i] = (GameObject)Instantiate(Resources.Load("Prefabs/Selectors/Barrack/SBarrackLv"+level));
            barrackSelectors[i] = selectorObjects[i].GetComponent<BarrackSelector>();
            Vector3 pos = new Vector3(startxBarrack, 0, 0);
            barrackSelectors[i].Position = pos;
            barrackSelectors[i].Col = i;
            // With tower width w, column 0 is at 0.6 + w, column 1 at 0.6 + 2w, and so on.
            startxBarrack += towerWidth;
        }
    }

    void InitTowers() {
        int level = TowerLevel;
        // HP_LEVEL_TOWER is safe to index because towerLevel never exceeds 3. For example, level 3
        // gives 600.
        int hp = HP_LEVEL_TOWER[level];

        for (int i = 0; i < NumTowers; ++i) {
            GameObject towerObject = CreateTower(false);
            Tower tower = towerObject.GetComponent<Tower>();
            tower.Level = level;
            tower.SetBaseHealth(hp);
            // Tower i sits one unit above tower i - 1, starting at y 1.29.
            tower.Position = new Vector3(TOWER_STARTX, i + 1.29f, 0);
            tower.SetSprite(towerSprite, towerBalconySprite);
            towers.Add(tower);
        }

        towerTop = (GameObject)Instantiate(Resources.Load("Prefabs/TowerTop"));
        Transform towerTransform = towerTop.GetComponent<Transform>();
        Vector3 towerTopPos = towers[NumTowers - 1].Position;
        // The roof goes one unit above the highest tower.
        towerTopPos.y++;
        towerTransform.position = towerTopPos;
        towerTransform.localScale = new Vector3(1f, 1f, 0);
        towerTop.GetComponent<SpriteRenderer>().sprite = towerTopSprite;
    }

    void InitStoryTowers(int levelIdx) {
        int[] towerCounts;
        // Proud mode has 15 levels and normal mode 10. For example, level index 7 gives 5 towers
        // in both modes.
        if (PersonalManager.Instance.ProudMode) {
            towerCounts = new int[] {
                2, 2, 3, 3, 4, 4, 4, 5, 5, 5, 4, 4, 3, 3, 3
            };
        } else {
            towerCounts = new int[] {
                2, 2, 3, 3, 4, 4, 4, 5, 5, 5
            };
        }
        
        numTowers = towerCounts[levelIdx];
    }

    void InitStoryPlatforms(int levelIdx) {
        int[][] platforms;
        if (PersonalManager.Instance.ProudMode) {
            // Each inner array lists platform counts row by row. The first and last proud entries
            // are empty, so those levels spawn no platforms.
            platforms = new int[][] {
                new int[] { },
                new int[] { 2 },
                new int[] { 3, 1 },
                new int[] { 4, 2 },
                new int[] { 4, 3, 1 },
                new int[] { 5, 3, 3 },
                new int[] { 5, 5, 3 },
                new int[] { 6, 4, 3, 2 },
                new int[] { 6, 6, 4, 4 },
                new int[] { 6, 6, 6 },
                new int[] { 4, 4, 4 },
                new int[] { 6, 6, 6 },
                new int[] { 6, 3 },
                new int[] { 6, 6 },
                new int[] { }
            };
        } else {
            platforms = new int[][] {
                new int[] { },
                new int[] { 2 },
                new int[] { 3, 1 },
                new int[] { 4, 2 },
                new int[] { 4, 3, 1 },
                new int[] { 5, 3, 3 },
                new int[] { 5, 5, 3 },
                new int[] { 6, 4, 3, 2 },
                new int[] { 6, 6, 4, 4 },
                new int[] { 6, 6, 6 }
            };
        }
        numPlatforms = platforms[levelIdx];
    }

    void InitMiniGamePlatforms(int levelIdx) {
        // Only levels 0 and 1 differ from the story layout; every other index falls through to
        // InitStoryPlatforms.
        if (levelIdx == 0) {
            numPlatforms = new int[] {4};
        }
        else if (levelIdx == 1) {
            numPlatforms = new int[] { 4, 2 };
        }
        else {
            InitStoryPlatforms(levelIdx);
        }
    }

    void InitKingChallengeMap(int levelIdx) {
        InitStoryTowers(levelIdx);
        InitMiniGamePlatforms(levelIdx);
        // Each column stacks in call order, because AddBarrack and AddStone both place the new
        // entry at height barracks[col].Count. For example, at index 8 column 0 holds a barrack at
        // the bottom with a stone above it.
        int level;
        if (levelIdx == 0) {
            AddStone(1);
        }
        else if (levelIdx == 1) {
            AddStone(1);
        }
        else if (levelIdx == 2 || levelIdx == 3) {
            level = 1;
            string path = "Barrack/Level" + level + "/";
            // These locals hide the fields of the same names, so the player's own barrack sprites
            // stay untouched while fixed-level barracks are placed.
            Sprite barrackSprite = LoadSprite(path + "barak");
            Sprite balconySprite = LoadSprite(path + "pager");
            AddBarrack(1, level, barrackSprite, balconySprite);
            AddStone(1);
        }
        else if (levelIdx == 4) {
            AddStone(0);
            AddStone(1);
            AddStone(2);
        }
        else if (levelIdx == 5) {
            AddStone(2);
            AddStone(3);
        }
        else if (levelIdx == 6) {
            AddStone(2);
            AddStone(3);
            level = 1;
            string path = "Barrack/Level" + level + "/";
            Sprite barrackSprite = LoadSprite(path + "barak");
            Sprite balconySprite = LoadSprite(path + "pager");
            AddBarrack(3, level, barrackSprite, balconySprite);
        }
        else if (levelIdx == 7) {
            AddStone(0);
            level = 2;
            string path = "Barrack/Level" + level + "/";
            Sprite barrackSprite = LoadSprite(path + "barak");
            Sprite balconySprite = LoadSprite(path + "pager");
            AddBarrack(1, level, barrackSprite, balconySprite);
            AddBarrack(1, level, barrackSprite, balconySprite);
            AddStone(1);
        }
        else if (levelIdx == 8) {
            level = 2;
            string path = "Barrack/Level" + level + "/";
            Sprite barrackSprite = LoadSprite(path + "barak");
            Sprite balconySprite = LoadSprite(path + "pager");
            AddBarrack(0, level, barrackSprite, balconySprite);
            AddStone(0);
            AddBarrack(1, level, barrackSprite, balconySprite);
            AddStone(1);
        }
        else if (levelIdx == 9) {
            AddStone(0);
            level = 1;
            string path = "Barrack/Level" + level + "/";
            Sprite barrackSprite = LoadSprite(path + "barak");
            Sprite balconySprite = LoadSprite(path + "pager");
            AddBarrack(1, level, barrackSprite, balconySprite);
            AddStone(1);
            AddBarrack(2, level, barrackSprite, balconySprite);
            AddStone(2);
            AddBarrack(3, level, barrackSprite, balconySprite);
            AddStone(3);
        }
        else if (levelIdx == 10) {
            level = 1;
            string path = "Barrack/Level" + level + "/";
            Sprite barrackSprite = LoadSprite(path + "barak");
            Sprite balconySprite = LoadSprite(path + "pager");
            AddStone(0);
            AddBarrack(0, level, barrackSprite, balconySprite);
            AddStone(1);
            AddBarrack(1, level, barrackSprite, balconySprite);
        }
        else if (levelIdx == 11) {
            level = 1;
            string path = "Barrack/Level" + level + "/";
            Sprite barrackSprite = LoadSprite(path + "barak");
            Sprite balconySprite = LoadSprite(path + "pager");
            AddStone(0);
            AddBarrack(0, level, barrackSprite, balconySprite);
            AddStone(0);
            AddStone(1);
            AddBarrack(1, level, barrackSprite, balconySprite);
            AddStone(1);
            AddStone(2);
            AddBarrack(2, level, barrackSprite, balconySprite);
            AddStone(3);
            AddBarrack(3, level, barrackSprite, balconySprite);
        }
        else if (levelIdx == 12) {
            AddStone(0);
            AddStone(1);
        }
        else if (levelIdx == 13) {
            level = 1;
            string path = "Barrack/Level" + level + "/";
            Sprite barrackSprite = LoadSprite(path + "barak");
            Sprite balconySprite = LoadSprite(path + "pager");
            AddBarrack(1, level, barrackSprite, balconySprite);
            AddStone(1);
            AddBarrack(2, level, barrackSprite, balconySprite);
            AddStone(2);
            AddBarrack(3, level, barrackSprite, balconySprite);
            AddStone(3);
        }
        else if (levelIdx == 14) {
            AddStone(0);
            AddStone(1);
            AddStone(2);
            AddStone(3);
            // This level replaces the platform layout with an empty array, so LoadEnemyPlatforms
            // spawns nothing.
            numPlatforms = new int[0];
        }
    }

    void SetTowerLevel(int lv) {
        if (lv < 0 || lv > MAX_LEVEL) return; //default level

        //for proud mode
        if(lv == MAX_LEVEL) {
            towerLevel = MAX_LEVEL-1;
            towerDefenseMod = 1.25f;
        }
        else
        {
            towerDefenseMod = 1;
            towerLevel = lv;
        }

        // Sprites are loaded from folders named after the capped level, so Level4 is never
        // requested.
        string path = "Tower/Level"+towerLevel+"/";
        towerSprite = LoadSprite(path + "tower");
        towerTopSprite = LoadSprite(path + "atap");
        towerBalconySprite = LoadSprite(path + "balkon");
    }

    internal void SetBarrackLevel(int lv) {
        if (lv < 0 || lv > MAX_LEVEL) return; //default level

        // At level 4, barracks look like level 3 but cost 80 instead of 100.
        if(lv == MAX_LEVEL) {
            barrackLevel = MAX_LEVEL - 1;
            barrackPrice = PRICE_BARRACK-20;
        }
        else
        {
            barrackPrice = PRICE_BARRACK;
            barrackLevel = lv;
        }

        string path = "Barrack/Level" + barrackLevel + "/";
        barrackSprite = LoadSprite(path+"barak");
        barrackTopSprite = LoadSprite(path + "atap");
        barrackBalconySprite = LoadSprite(path + "pager");
    }

    internal static Sprite LoadSprite(string path) {
        // Resources.Load returns null if no sprite exists at the path.
        return Resources.Load<Sprite>("Sprites/Building/" + path);
    }

    /// <summary>
    /// Returns the building standing exactly on the row: the front ice wall, then the rightmost
    /// column with a barrack at that row, then the tower. Stone pillars are never returned. The
    /// result is null if nothing is on that row.
    /// </summary>
    internal Building GetTowerLine(int row) {
        bool hasWall = iceWalls.Count > 0;
        if (hasWall) {
            // Because the list is sorted by descending x, First is the rightmost wall, and only
            // that wall is checked.
            IceWall wall = iceWalls.First.Value;
            if (wall.Row == row)
                return wall;
        }
        
        for (int i = barracks.Length - 1; i >= 0; --i) {
            int count = barracks[i].Count;
            if (count > 0) {
                if (row < count && barracks[i][row].Type == Unit.TYPE_BUILDING)
                    return barracks[i][row];
            }
        }
        for (int i = towers.Count - 1; i >= 0; --i) {
            if (towers[i].Row == row)
                return towers[i];
        }

        return null;
    }

    /// <summary>
    /// Scans from the top of the stack and returns the highest remaining tower at or below the row.
    /// Destroyed towers leave the list, so a gap falls through to a lower tower.
    /// </summary>
    internal Tower GetMainTower(int row) {
        for (int i = towers.Count - 1; i >= 0; --i) {
            if (towers[i].Row <= row)
                return towers[i];
        }
        return null;
    }

    internal Tower[] GetTowers() {
        return towers.ToArray();
    }

    internal Barrack[] GetBarracks() {
        // Stones are not counted in numBarracks, which matches skipping pillars below and keeps
        // the array exactly full.
        Barrack[] result = new Barrack[numBarracks];
        int index = 0;
        for (int i = 0; i < barracks.Length; i++) {
            foreach (Barrack b in barracks[i])
                if (b.Type == Unit.TYPE_BUILDING)
                    result[index++] = b;
        }
        return result;
    }

    /// <summary>
    /// Like GetTowerLine, but it falls back to a target lower down instead of requiring an exact
    /// row.
    /// </summary>
    internal Building GetBuilding(int row) {
        //Invalid row
        if (row >= numTowers || row < 0)
            return null;

        bool hasWall = iceWalls.Count > 0;
        if (hasWall) {
            IceWall wall = iceWalls.First.Value;
            // A wall on this row or any lower row blocks it.
            if (wall.Row <= row)
                return wall;
        }
        
        for (int i = barracks.Length - 1; i >= 0; --i) {
            int count = barracks[i].Count;
            if (count > 0) {
                if (row < count && barracks[i][row].Type == Unit.TYPE_BUILDING)
                    return barracks[i][row];
                // If the row is above this column's stack, it takes the topmost barrack in the
                // column. For example, row 3 with two barracks in column 2 gives barracks[2][1]. A
                // column of only pillars falls through to the next column to the left.
                for (int j = count - 1; j >= 0; --j) {
                    if (barracks[i][j].Type == Unit.TYPE_BUILDING)
                        return barracks[i][j];
                }
            }
        }
        for (int i = towers.Count - 1; i >= 0; --i) {
            if (towers[i].Row <= row)
                return towers[i];
        }
        return null;
    }

    internal Barrack[] GetRowBarracks(int row) {
        List<Barrack> result = new List<Barrack>();
        
        for (int i = 0; i < barracks.Length; ++i) {
            // The Count check keeps the row index in range for short columns.
            if (barracks[i].Count > row && barracks[i][row].Type == Unit.TYPE_BUILDING)
                result.Add(barracks[i][row]);
        }
        
        return result.ToArray();
    }

    internal Barrack GetBarrack(int row, int col) {
        Barrack result = null;
        // Returns null both when the column is too short and when the slot holds a stone pillar.
        if (barracks[col].Count > row && barracks[col][row].Type == Unit.TYPE_BUILDING)
            result = barracks[col][row];
        return result;
    }

    bool IsSelectorShown {
        get {
            for (int i = 0; i < selectorObjects.Length; i++) {
                if (selectorObjects[i].activeSelf)
                    return true;
            }
            return false;
        }
    }

    internal void ShowBarrackSelectors() {
        bool noneShown = true;
        // When the barrack limit is reached, the loop is skipped and noneShown stays true, giving
        // the failure message.
        if (numBarracks < gameManager.MaxBarrack) {
            for (int i = 0; i < selectorObjects.Length; i++) {
                // Full columns, where the stack height equals the tower count, hide their
                // selector.
                if (barracks[i].Count < NumTowers) {
                    Vector3 pos = barrackSelectors[i].Position;
                    // Moves the selector to the next free slot. For example, a column with two
                    // entries puts it at y 3.285714.
                    pos.y = barracks[i].Count + 1.285714f;
                    barrackSelectors[i].Position = pos;
                    noneShown = false;
                    barrackSelectors[i].Show();
                }
                else
                    selectorObjects[i].SetActive(false);
            }
        }

        if(noneShown)
        {
            SoundManager.Instance.PlaySFX("Failed");
            NotificationBox.Instance.Show("Cannot build barrack anymore", 1);
        }
        else
        {
            NotificationBox.Instance.Show("Build Barrack: $" + barrackPrice, 0);
        }
    }

    internal void AddBarrack(BarrackSelector selector) {
        // Money is taken first, and the barrack is built only if the payment succeeds.
        if (gameManager.UseMoney(barrackPrice)) {
            SoundManager.Instance.PlaySFX("BarrackBuilt");
            AddBarrack(selector.Col);
        }
    }

    /// <summary>
    /// The optional arguments let map setup place barracks of a fixed level; defaults come from the
    /// player's barrack level and sprites.
    /// </summary>
    void AddBarrack(int col, int level = -1, Sprite sprite = null, Sprite balconySprite = null) {
        if (level == -1)
            level = barrackLevel;
        if (sprite == null)
            sprite = barrackSprite;
        if(balconySprite == null)
            balconySprite = barrackBalconySprite;
        Barrack barrack = GetBarrack();
        Vector3 pos = barrackSelectors[col].Position;
        // Stacks on top of the column's current entries, pillars included.
        pos.y = barracks[col].Count + 1.285714f;

        barrack.Level = level;
        // For example, level 3 gives 300 health.
        barrack.SetBaseHealth(HP_LEVEL_BARRACK[level]);
        barrack.SetSprite(sprite, balconySprite);
        barrack.Position = pos;

        barrack.enabled = true;
        barrack.gameObject.SetActive(true);
        barrack.ShowHPBar(GameSettings.CharHP);
        barrack.Column = col;
        barracks[col].Add(barrack);

        // Each column's roof object is created once on first use and then reused.
        if (barrackTops[col] == null) {
            GameObject barrackTopObj = (GameObject)Instantiate(Resources.Load("Prefabs/TowerTop"));
            barrackTops[col] = barrackTopObj.GetComponent<Transform>();
            barrackTopsRenderer[col] = barrackTopObj.GetComponent<SpriteRenderer>();
        }
        Vector3 posTop = barrack.Position;
        posTop.y += 1;
        // The cached roof sprite only fits the player's level; any other level loads its own.
        barrackTopsRenderer[col].sprite = level == barrackLevel ? barrackTopSprite : LoadSprite("Barrack/Level" + level + "/atap");
        barrackTops[col].position = posTop;
        barrackTops[col].gameObject.SetActive(true);

        numBarracks++;
        // Outside the tutorial this runs for every barrack added, including those placed by
        // InitKingChallengeMap.
        if(!GameManager.Tutorial)
            PersonalManager.Instance.AddBarrack();
    }

    void AddStone(int col) {
        // A stone on top covers the column's roof, so the roof is hidden.
        if (barracks[col].Count > 0)
            if (barrackTops[col] != null)
                barrackTops[col].gameObject.SetActive(false);

        // Pillars are always new objects; they never come from the barrack pool.
        StonePillar stone = GetStonePillar();
        Vector3 pos = barrackSelectors[col].Position;
        pos.y = barracks[col].Count + 1.285714f;

        stone.SetSprite(stoneSprite);
        stone.Position = pos;
        stone.gameObject.SetActive(true);
        stone.Column = col;
        // The stone takes a slot in the column, raising its stack height, but numBarracks is left
        // unchanged.
        barracks[col].Add(stone);
    }

    internal void NotifyDestroyed(Tower t) {
        Singleton<PlayUIManager>.Instance.CloseAllPlayUI();

        towers.Remove(t);
        // The roof is hidden only when the last tower is gone; it is not moved to a lower tower.
        if (towers.Count == 0 && towerTop != null)
            towerTop.SetActive(false);
    }

    internal void NotifyDestroyed(Barrack b) {
        b.gameObject.SetActive(false);
        Singleton<PlayUIManager>.Instance.CloseAllPlayUI();

        List<Barrack> col = barracks[b.Column];
        poolBarracks.AddLast(b);
        // List.Remove shifts later entries down one index, so their index no longer matches the
        // row they were placed on.
        col.Remove(b);

        // Hides the roof when the column is empty or a pillar is now its top entry.
        if (col.Count == 0 || col[col.Count-1].Type == Unit.TYPE_PILLAR) {
            barrackTops[b.Column].gameObject.SetActive(false);
        } else {
            Barrack newTop = col[col.Count - 1];
            // The roof sprite changes only when the new top barrack's level differs from the
            // destroyed one.
            if (newTop.Level != b.Level) {
                if (newTop.Level == barrackLevel) {
                    barrackTopsRenderer[b.Column].sprite = barrackTopSprite;
                } else {
                    string path = "Barrack/Level"+newTop.Level+"/";
                    Sprite sprite = LoadSprite(path + "atap");
                    barrackTopsRenderer[b.Column].sprite = sprite;
                }
            }
        }
        // Only Barrack entries reach this method, so the count stays in step with AddBarrack.
        numBarracks--;

        // If the player is choosing a build slot, the selectors are moved down to the freed
        // heights and columns that are no longer full are shown again.
        if (IsSelectorShown) {
            for (int i = 0; i < selectorObjects.Length; i++) {
                if (barracks[i].Count < NumTowers) {
                    Vector3 pos = barrackSelectors[i].Position;
                    pos.y = barracks[i].Count + 1.285714f;
                    barrackSelectors[i].Position = pos;
                    selectorObjects[i].SetActive(true);
                }
            }
        }
    }

    void HideBarrackSelectors() {
        NotificationBox.Instance.Hide();

        for (int i = 0; i < selectorObjects.Length; i++) {
            selectorObjects[i].SetActive(false);
        }
    }

    /// <summary>
    /// Reuses the oldest pooled barrack before creating a new one. Reset runs in both cases, so no
    /// state carries over from a previous life.
    /// </summary>
    internal Barrack GetBarrack() {
        Barrack barrack;
        if (poolBarracks.Count > 0) {
            barrack = poolBarracks.First.Value;
            poolBarracks.RemoveFirst();
        } else {
            GameObject barrackObject = CreateTower(true);
            barrack = barrackObject.GetComponent<Barrack>();
        }
        barrack.Reset();
        return barrack;
    }

    /// <summary>
    /// Inserts the wall before the first wall with a smaller x, keeping the order rightmost first.
    /// For example, walls at x 5 and 3 plus a new one at 4 give 5, 4, 3. Equal x goes after the
    /// existing walls.
    /// </summary>
    internal void RegisterIceWall(IceWall wall) {
        if (iceWalls.Count > 0) {
            float cur = wall.Position.x;
            LinkedListNode<IceWall> node = iceWalls.First;
            while (node != null) {
                if (cur > node.Value.Position.x) {
                    iceWalls.AddBefore(node, wall);
                    return;
                }
                node = node.Next;
            }
        }
        iceWalls.AddLast(wall);
    }

    internal void UnregisterIceWall(IceWall wall) {
        iceWalls.Remove(wall);
    }

    void LoadEnemyPlatforms() {
        // Extension colliders sit at y 2.18 and platform sprites at y 1.285678; both rise one unit
        // per row.
        float ypos = 2.18f;
        float iceypos = 1.285678f;

        for (int i = 0; i < NumPlatforms.Length; ++i) {
            float xpos = 11.42857f;
            // The last slot in each row is the edge sprite, so only count - 1 plain platforms are
            // placed.
            int nPlatform = NumPlatforms[i] - 1;
            for (int j = 0; j < nPlatform; j++) {
                GameObject platformObject = GameManager.CreateObject("Platforms/EnemyPlatform");
                
                platformObject.GetComponent<SpriteRenderer>().sprite = platformSprite;
                platformObject.GetComponent<Transform>().position = new Vector3(xpos, iceypos, 0);
                platformObject.SetActive(true);
                
                // Each platform is 0.88571 to the left of the one before, starting at x 11.42857.
                xpos -= 0.88571f;
            }
            GameObject platformEdgeObject = GameManager.CreateObject("Platforms/EnemyPlatformEdge");

            platformEdgeObject.GetComponent<SpriteRenderer>().sprite = platformEdgeSprite;
            platformEdgeObject.GetComponent<Transform>().position = new Vector3(xpos, iceypos, 0);
            platformEdgeObject.SetActive(true);
            
            // For 3 platforms, ext_x = 11.65 - 2 * 0.442857 = 10.764 and width = 0.442857 + 3 *
            // 0.885714 = 3.1, so the collider spans the row.
            float ext_x = 11.65f - (numPlatforms[i] -1) * 0.44285715f;
            float width = 0.44285715f + numPlatforms[i] * 0.8857143f;
            GameObject extensionObject = GameManager.CreateObject("Platforms/PlatformExtension");
            extensionObject.GetComponent<Transform>().position = new Vector3(ext_x, ypos, 0);
            extensionObject.GetComponent<BoxCollider2D>().size = new Vector2(width, 0.15f);
            extensionObject.SetActive(true);

            iceypos++;
            ypos++;
        }
    }

    GameObject CreateTower(bool isBarrack) {
        GameObject towerObject = GameManager.CreateObject(isBarrack?"Barrack":"Tower");
        // The HP bar starts hidden only when the saved "CharHP" setting is 0; any other value, or
        // a missing key, shows it.
        bool showHP = (PlayerPrefs.GetInt("CharHP") == 0 ? false : true);
        towerObject.GetComponent<Transform>().Find("HPBar").gameObject.SetActive(showHP);
        return towerObject;
    }

    StonePillar GetStonePillar() {
        GameObject pillarObject = GameManager.CreateObject("StonePillar");

        return pillarObject.GetComponent<StonePillar>();
    }

    internal Tower GetTower(int row) {
        // Indexes the current list, which shrinks when towers fall, so the index can differ from a
        // tower's Row.
        return towers[row];
    }

    internal bool BarrackSelectorShown {
        get {
            // True while any column's selector is active.
            for (int i = 0; i < selectorObjects.Length; i++) {
                if (selectorObjects[i].activeSelf) return true;
            }
            return false;
        }
    }

}
