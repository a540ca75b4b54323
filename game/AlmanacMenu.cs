/*
 * Builds and runs an almanac screen in Unity's immediate-mode GUI, where the player browses guard
 * and enemy kinds and reads each one's name, picture and description. Start builds five panels
 * once, asking PersonalManager about hire, hero and encounter state to make each entry a live
 * button or a locked one. The level field picks which panel DrawGUI shows: 0 is the guard/enemy
 * choice, 1 and 2 the enemy pages, 3 and 4 the guard pages, and only OnSelection, OnNext and
 * OnBack change it. Pressing a live entry maps the button back to a numeric id by the same layout
 * rules used to build it, then ShowInfo fills the right-hand labels from parallel string tables.
 * The static getters expose those tables by the same ids to other code.
 */
using UnityEngine;

using System.Collections.Generic;

public class AlmanacMenu : GameGUIBack
{
    /// <summary>
    /// Caches info pictures by sprite name so each is loaded from Resources once. It is assigned in
    /// Start after InitUI, so only ShowInfo, which runs from button presses, may use it.
    /// </summary>
    private Dictionary<string, Texture> sprites;
    /// <summary>
    /// Tint applied through GUI.color just before the info picture draws; alpha 0.8 makes the
    /// picture slightly see-through.
    /// </summary>
    private Color imageColor = new Color(1, 1, 1, 0.8f);

    /// <summary>
    /// Each small mark sits in the corner of its own two list pages and is also put into
    /// topRightMark by OnSelection.
    /// </summary>
    private Texture lilGuardMark;
    private Texture lilEnemyMark;
    /// <summary>
    /// Drawn directly by DrawGUI at level 0 together with enemyButton, since neither is added to
    /// panel 0.
    /// </summary>
    private GImageLabel bigEnemyMark;

    /// <summary>
    /// guardButton and enemyButton share the OnSelection handler, which tells them apart by
    /// reference.
    /// </summary>
    private GButton guardButton;
    private GButton enemyButton;
    /// <summary>
    /// Shared by panels 1 to 4. OnNext flips its caption between Next and Prev, and OnSelection
    /// resets it.
    /// </summary>
    private GButton nextButton;

    /// <summary>
    /// Indexed by level: 0 selection, 1 and 2 enemy pages, 3 and 4 guard pages. Only one panel is
    /// drawn per frame, which is what lets the same widget instances sit in several of them.
    /// </summary>
    private GContainer[] leftPanel;
    /// <summary>
    /// Rows 0 and 1 hold guards 0-4 and 5-9 on panel 3; row 2 holds guards 10-14 and row 3 guards
    /// 15-18 on panel 4. GetGuardId depends on this exact row layout to turn a pressed button back
    /// into an id.
    /// </summary>
    private GButton[][] guardAlmanacButtons;
    /// <summary>
    /// Rows 0 to 3 hold the first four kinds of each enemy family on panel 1; row 4 holds each
    /// family's fifth kind and row 5 the three bosses on panel 2. GetEnemyId turns a button back
    /// into an id from its row and index.
    /// </summary>
    private GButton[][] enemyAlmanacButtons;

    /// <summary>
    /// Its image stays null until OnSelection assigns the guard or enemy mark.
    /// </summary>
    private GImageLabel topRightMark;
    private GImageLabel infoImage;
    private GLabel nameLabel;
    private GLabel descLabel;

    //0 -> main selection
    //1 -> enemy page 1
    //2 -> enemy page 2
    //3 -> guard page 1
    //4 -> guard page 2
    private int level;
    /// <summary>
    /// Must be set before InitUI runs, because InitGuard and InitEnemy query it for every button's
    /// lock state.
    /// </summary>
    private PersonalManager personalManager;

    /// <summary>
    /// Enemy ids index this table and its parallel enemyInfoNames and enemyDescriptions: id =
    /// family * 5 + kind for the four five-kind families (ids 0-19), then 20-22 for the three
    /// bosses. For example, id 7 is family 1, kind 2.
    /// </summary>
    private static readonly string[] enemyNames = new string[]{
        "Goblin", "Goblin Shaman", "Goblin Scout", "Armored Goblin",
        "Thief Goblin", "Ogre", "Ogre Shaman", "Ogre Catapult",
        "Armored Ogre", "Brutal Ogre", "Pixie", "Pixie Mage",
        "Pixie Scout", "Armored Pixie", "Stealth Pixie", "Wolf",
        "Vicious Wolf", "Stealth Wolf", "North Wolf", "Ancient Wolf",
        "Evil King", "Minotaur", "Harpie"
    };

    /// <summary>
    /// Unlike the other enemy tables, this one is indexed by button creation order, not by enemy
    /// id: the first sixteen follow panel 1 row by row (four kinds per family), the next four are
    /// each family's fifth kind, the last three the bosses. So enemy id 4 uses entry 16, and id 5
    /// uses entry 4.
    /// </summary>
    private readonly string[] enemySpriteNames = new string[]{
        "eBtnGoblin", "eBtnGoblinShaman", "eBtnGoblinScout", "eBtnGoblinArmored",
        "eBtnOgre", "eBtnOgreShaman", "eBtnOgreCatapult", "eBtnOgreArmored",
        "eBtnPixie", "eBtnPixieShaman", "eBtnPixieScout", "eBtnPixieArmored",
        "eBtnWolf", "eBtnWolfArmored", "eBtnWolfSpeed", "eBtnWolfNorth",
        "eBtnGoblinSpeed", "eBtnOgreBrutal", "eBtnPixieSpeed", "eBtnWoldAncient",
        "eBtnEvilKing","eBtnMinotaur", "eBtnHarpie"
    };

    /// <summary>
    /// Picture names under UI/Almanac/Enemy/Info, indexed by enemy id; ShowInfo also uses each name
    /// as its cache key.
    /// </summary>
    private static readonly string[] enemyInfoNames = new string[]{
        "ketGoblinNormal", "ketGoblinMage", "ketGoblinArcher", "ketGoblinArmor",
        "ketGoblinSpeed", "ketOgreNormal", "ketOgreShaman", "ketOgreCatapult",
        "ketOgreArmored", "ketOgreBrutal", "ketPixieNormal", "ketPixieShaman",
        "ketPixieScout", "ketPixieArmored", "ketPixieSpeed", "ketWolfNormal",
        "ketWolfBrutal", "ketWolfSpeed", "ketWolfNorth", "ketWolfAncient",
        "ketEvilKing", "ketMinoTaur", "ketHarpie"
    };

    /// <summary>
    /// Text shown in descLabel, one entry per enemy id, in the same order as enemyNames.
    /// </summary>
    private static readonly string[] enemyDescriptions = new string[]{
        "Little mischievous creatures with small power that have no interesting stuff to be written here...",
        "This goblin has been enchanted with black magic.",
        "This creature has proven their intelligence by using an arrow instead of rampaging hopelessly.",
        "Wooden shield, rusty sword, do they really think it makes them stronger?",
        "This goblin loves money, they will go as fast as they can to the tower to take your money!",
        "Big, fat, slow, but strong. You'd better be carefull with this creatures.",
        "This ogre doesn't even know what magic is, but it has a sacred skull staff that can cast magic by just shaking it!",
        "Ogre, with a unlimited supply of big rocks. Watch your head!",
        "This ogre thick skin is covered with an armor, make it has more defensive power than ever!",
        "With its enormous mace, this kind of ogre doesn't want anything else in the world except destroying your castle.",
        "Small winged creatures with high resistance of magic. Let's try to shoot them with arrow!",
        "Not only resistance with magic, this oddly pink colored pixie has power to cast magic by itself.",
        "Have you tried to shoot them with arrow? Looks like now they also understand how to use arrow.",
        "Armored and have a big axe! It's strange how those tiny wing can lift all of that heavy stuff on their body.",
        "Still small and winged creature. But now they have more defense, more attack power, and speed. Not fair huh?",
        "There's a rumor that this creature can be trained to be a pet. But you'd better not do that in the middle of the battle.",
        "This wolf has managed to wear an armor, make them stronger but a little bit slow. Let's attack them from far away!",
        "Have you freaked out when all of that blue wolf run really fast and attack your army? Well.. Here come the faster one!",
        "Powerful, strong, and fast. Not forget to mention that they're almost invisible in the snowy area.",
        "This evil race of wolf has been mumified for hundred years, now they come back to live to get revenge.",
        "He claim himself as an Evil King. Although nobody ever respect him as a king.",
        "This big and extremely powerful creature has been claiming the ancient forest as his home for hundred years.",
        "This big winged lady definitely won't invite us to her party inside her cave."
    };

    /// <summary>
    /// Guard ids 0-18 index this and the other guard tables. InitGuard's running counter walks them
    /// in order, so for guards creation order and id are the same.
    /// </summary>
    private static readonly string[] guardNames = new string[]{
        "Archer", "Hunter", "Xbowman", "Ranger", "Sniper",
        "Mage", "Water Mage", "Fire Mage", "Ice Mage", "Fire Wizard",
        "Swordsman", "Knight", "Warrior", "Holy Knight", "Barbarian",
        "Princess", "Hero Knight", "Hero Archer", "Hero Mage"
    };

    /// <summary>
    /// Button picture names under UI/Almanac/Guard/Button, indexed by guard id. A locked entry uses
    /// a shared locked texture instead of its own picture.
    /// </summary>
    private readonly string[] guardSpriteNames = new string[]{
        "eBtnArcher", "eBtnHunter", "eBtnBowgunian", "eBtnRanger", "eBtnSniper",
        "eBtnMage", "eBtnWaterMage", "eBtnFireMage", "eBtnIceMage", "eBtnFireWizard",
        "eBtnSwordsMan", "eBtnKnight", "eBtnWarrior", "eBtnHolyKnight", "eBtnBarbarian",
        "eBtnPrincess", "eBtnSwordmanHero", "eBtnArcherHero", "eBtnMageHero"
    };

    /// <summary>
    /// Picture names under UI/Almanac/Guard/Info, indexed by guard id and passed to ShowInfo.
    /// </summary>
    private static readonly string[] guardInfoNames = new string[]{
        "ketArcher", "ketHunter", "ketCrossbowman", "ketRanger", "ketSharpshooter",
        "ketMage", "ketWaterMage", "ketFireMage", "ketIceWizard", "ketFireWizard",
        "ketSwordsman", "ketKnight", "ketWarrior", "ketHolyKnight", "ketBerserker",
        "ketPrincess", "ketHeroMelee", "ketHeroRange", "ketHeroMagic"
    };

    /// <summary>
    /// Text shown in descLabel, one entry per guard id.
    /// </summary>
    private static readonly string[] guardDescriptions = new string[]{
        "Archer's attack power is not as powerful as Mage's magic, but they have higher defense and can aim almost anywhere.",
        "Hunter's eyes is as sharp as eagle's eyes. That makes them can shoot the arrow to vital area which results in greater damage.",
        "Equipped with crossbow, Xbowman can shoot arrow very fast! But the lack of accuracy may affect the damage.",
        "Ranger is the master of bow and arrow. He can shoots 3 arrows at the same time!",
        "Powerful and extremely fast. Not to mention that he has the best defensive power.",
        "Mage doesn't have great amount of health nor great defense. But she can cast magic that can deal a great damage to the enemy.",
        "Water is the source of life, so does magic. The mage who has understand this will be able to control water as they like.",
        "Fire is strong. Magic is also strong. The fire mage can mix those powerful existence and cast powerful fire magic to defeat the enemy.",
        "She is cold, so does her attack that can freeze the enemies. She can also make an ice wall to keep the enemy away.",
        "Fire Wizard completely understand the nature of fire. They can even shape their fire magic to become a lion.",
        "Great defense, great amount of health, and powerful sword. You can rely him to repel the enemy from the tower.",
        "Knight has dedicated their life to protect the tower. Equipped with a strong shield, they can hold the enemies longer from reaching the tower.",
        "Warriors believe that attack is the best form of defense. That's why they choose a big 2-handed sword instead of shield.",
        "With the pure intention to protect the tower, the knight has been granted holy power by the God which made them able to fly.",
        "Barbarian gots a massively powerful body which made them able to lift an extremely big axe. Every single axe swing can done a fatal damage to multiple enemies.",
        "Princess Rena is the only heir of Own Kingdom. She has been living alone in the castle since she was still 6 year old.",
        "Iegor is the General of Own Kingdom's army that has sworn his life to protect Princess Rena.",
        "Axxa is a child from the famous fireworks maker in Own Kingdom. He spends a lot of time in the castle to design explosive weapons to defeat the demons.",
        "Leila is the mysterious magician that live outside of the Own Kingdom area. She used to be the chief magician in the castle, until one day she disappeared suddenly without any trace."
    };

    void Start()
    {
        personalManager = PersonalManager.Instance;
        // Lock states are read only here, when the buttons are built. Nothing on this screen
        // rebuilds them later, so they keep the state they had at Start.
        InitUI();
        // Created after InitUI; its first user is ShowInfo, which runs only from button presses.
        sprites = new Dictionary<string, Texture>();
    }

    /// <summary>
    /// Creates the five panel containers with the same left-hand bounds and the right-hand info
    /// widgets, then hands the entry grids to InitGuard and InitEnemy.
    /// </summary>
    private void InitUI()
    {
        GUISkin sk = GameGUI.gameSkin;
        leftPanel = new GContainer[5];
        for (int i = 0; i < leftPanel.Length; i++)
        {
            leftPanel[i] = new GContainer();
            leftPanel[i].SetBounding(new Rect(19f, 18f, 380f, 437f));
        }

        // mark.width is read straight away, and Resources.Load returns null for a missing file, so
        // a missing mark texture fails here.
        Texture mark = LoadTexture("markChar");
        GImageLabel l = new GImageLabel(mark, string.Empty);
        l.SetBounding(new Rect(122f, 60f, mark.width, mark.height));
        leftPanel[0].Add(l);

        mark = LoadTexture("markEvil");
        bigEnemyMark = new GImageLabel(mark, string.Empty);
        bigEnemyMark.SetBounding(new Rect(489f, 102f, mark.width, mark.height));

        guardButton = new GButton("Guards");
        guardButton.SetBounding(new Rect(115f, 335f, 160f, 50f));
        guardButton.SetOnPressed(OnSelection);
        leftPanel[0].Add(guardButton);

        enemyButton = new GButton("Enemies");
        enemyButton.SetBounding(new Rect(510f, 353f, 160f, 50f));
        enemyButton.SetOnPressed(OnSelection);

        Vector2 littleMarkCoord = new Vector2(37f, 18f);
        Vector2 topRightCoord = new Vector2(703f, 36f);

        lilGuardMark = LoadTexture("markCharKecil");
        l = new GImageLabel(lilGuardMark, string.Empty);
        l.SetBounding(new Rect(littleMarkCoord.x, littleMarkCoord.y, lilGuardMark.width, lilGuardMark.height));
        // The same label instance goes into both guard pages. This works because DrawGUI draws one
        // panel at a time.
        leftPanel[3].Add(l);
        leftPanel[4].Add(l);

        lilEnemyMark = LoadTexture("markEvilKecil");
        l = new GImageLabel(lilEnemyMark, string.Empty);
        l.SetBounding(new Rect(littleMarkCoord.x, littleMarkCoord.y, lilEnemyMark.width, lilEnemyMark.height));
        leftPanel[1].Add(l);
        leftPanel[2].Add(l);

        // One Next button instance serves all four list pages. It is not added to panel 0, so it
        // cannot be pressed at level 0.
        nextButton = new GButton("Next");
        nextButton.SetBounding(new Rect(115f, 340f, 160f, 50f));
        leftPanel[1].Add(nextButton);
        leftPanel[2].Add(nextButton);
        leftPanel[3].Add(nextButton);
        leftPanel[4].Add(nextButton);
        nextButton.SetOnPressed(OnNext);

        // Created with no image. OnSelection sets the image before any level above 0 draws it.
        topRightMark = new GImageLabel(null, string.Empty);
        topRightMark.SetBounding(new Rect(topRightCoord.x, topRightCoord.y, 47f, 63f));

        var labelBrown = sk.GetStyle("labelbrown");
        nameLabel = new GLabel(string.Empty, labelBrown);
        nameLabel.SetBounding(new Rect(443, 70, 285f, 40f));

        // GUIStyle's copy constructor makes a separate style, so setting fontSize 22 leaves the
        // skin's labelbrown style, used by nameLabel, unchanged.
        var labelBrown22 = new GUIStyle(labelBrown); labelBrown22.fontSize = 22;
        descLabel = new GLabel(string.Empty, labelBrown22);
        descLabel.SetBounding(new Rect(443f, 220f, 290f, 190f));

        infoImage = new GImageLabel(null, string.Empty);
        infoImage.SetBounding(new Rect(415f, 112f, 336, 100f));

        // Both rely on personalManager already having been set by Start.
        InitGuard(sk);
        InitEnemy(sk);
    }

    /// <summary>
    /// Panel 3 gets two blocks of five. Each block has one button at x 67, set 34 pixels below the
    /// block's top, plus two columns of two at x 157 and 247. Block 1 uses y 64 and 132 (its first
    /// button at 98), and block 2 uses y 200 and 268 (its first button at 234). Panel 4 repeats the
    /// block at the top for guards 10-14 and adds a row of four at y 200 for guards 15-18. The
    /// guards counter serves as both the sprite index and the id GetGuardId computes.
    /// </summary>
    void InitGuard(GUISkin skin)
    {
        guardAlmanacButtons = new GButton[4][];
        // startY carries over from one block to the next: after block 1 the column cursor ends at
        // 200, which becomes block 2's top.
        int startY = 64, guards = 0;
        bool unlocked;
        for (int page = 0; page < 2; page++)
        {
            int startX = 67;
            guardAlmanacButtons[page] = new GButton[5];

            // Regular guards are gated by hire state, checked under the same counter that becomes
            // the guard's id.
            unlocked = personalManager.IsArmyHired(guards);
            if (unlocked)
            {
                guardAlmanacButtons[page][0] = CreateAlmanacButton(
                    startX, startY + 34, "Guard/Button/" + guardSpriteNames[guards]);
                guardAlmanacButtons[page][0].SetOnPressed(OnGuardAlmanac);
            }
            else
            {
                // Locked entries load a shared locked texture and its Selected variant straight
                // from Resources, outside the UI/Almanac prefix, and they only play a sound when
                // pressed.
                string spPath = "Sprites/PlayUI/btnBuletLocked";
                Texture2D lockedTex = Resources.Load<Texture2D>(spPath);
                Texture2D lockedSelTex = Resources.Load<Texture2D>(spPath + "Selected");
                guardAlmanacButtons[page][0] = CreateAlmanacButton(startX, startY + 34, lockedTex, lockedSelTex);
                guardAlmanacButtons[page][0].SetOnPressed(OnAlmanacLocked);
            }
            leftPanel[3].Add(guardAlmanacButtons[page][0]);
            guards++;
            int colY = startY; startX += 90;
            for (int i = 1; i < guardAlmanacButtons[page].Length; i++)
            {
                unlocked = personalManager.IsArmyHired(guards);
                if (unlocked)
                {
                    guardAlmanacButtons[page][i] = CreateAlmanacButton(
                        startX, colY, "Guard/Button/" + guardSpriteNames[guards]);
                    guardAlmanacButtons[page][i].SetOnPressed(OnGuardAlmanac);
                }
                else
                {
                    string spPath = "Sprites/PlayUI/btnBuletLocked";
                    Texture2D lockedTex = Resources.Load<Texture2D>(spPath);
                    Texture2D lockedSelTex = Resources.Load<Texture2D>(spPath + "Selected");
                    guardAlmanacButtons[page][i] = CreateAlmanacButton(startX, colY, lockedTex, lockedSelTex);
                    guardAlmanacButtons[page][i].SetOnPressed(OnAlmanacLocked);
                }
                leftPanel[3].Add(guardAlmanacButtons[page][i]);
                // After the second button of a column (i == 2), move right to the next column and
                // back to the block's top; otherwise step down one 68-pixel row. Traced from
                // startY 64: i 1 at (157,64), i 2 at (157,132), i 3 at (247,64), i 4 at (247,132),
                // leaving colY at 200.
                if (i == 2)
                {
                    colY = startY;
                    startX += 90;
                }
                else
                {
                    colY += 68;
                }
                guards++;
            }
            startY = colY;
        }

        // Panel 4 starts again at the top. This block repeats the five-button arrangement for
        // guards 10-14 and leaves startY at 200 for the row below it.
        int startX2 = 67;
        startY = 64;

        guardAlmanacButtons[2] = new GButton[5];

        unlocked = personalManager.IsArmyHired(guards);
        if (unlocked)
        {
            guardAlmanacButtons[2][0] = CreateAlmanacButton(
                startX2, startY + 34, "Guard/Button/" + guardSpriteNames[guards]);
            guardAlmanacButtons[2][0].SetOnPressed(OnGuardAlmanac);
        }
        else
        {
            string spPath = "Sprites/PlayUI/btnBuletLocked";
            Texture2D lockedTex = Resources.Load<Texture2D>(spPath);
            Texture2D lockedSelTex = Resources.Load<Texture2D>(spPath + "Selected");
            guardAlmanacButtons[2][0] = CreateAlmanacButton(startX2, startY + 34, lockedTex, lockedSelTex);
            guardAlmanacButtons[2][0].SetOnPressed(OnAlmanacLocked);
        }
        leftPanel[4].Add(guardAlmanacButtons[2][0]);
        guards++;
        startX2 += 90;
        for (int i = 1; i < guardAlmanacButtons[2].Length; i++)
        {
            unlocked = personalManager.IsArmyHired(guards);
            if (unlocked)
            {
                guardAlmanacButtons[2][i] = CreateAlmanacButton(
                    startX2, startY, "Guard/Button/" + guardSpriteNames[guards]);
                guardAlmanacButtons[2][i].SetOnPressed(OnGuardAlmanac);
            }
            else
            {
                string spPath = "Sprites/PlayUI/btnBuletLocked";
                Texture2D lockedTex = Resources.Load<Texture2D>(spPath);
                Texture2D lockedSelTex = Resources.Load<Texture2D>(spPath + "Selected");
                guardAlmanacButtons[2][i] = CreateAlmanacButton(startX2, startY, lockedTex, lockedSelTex);
                guardAlmanacButtons[2][i].SetOnPressed(OnAlmanacLocked);
            }
            leftPanel[4].Add(guardAlmanacButtons[2][i]);
            if (i == 2)
            {
                startY = 64;
                startX2 += 90;
            }
            else
            {
                startY += 68;
            }
            guards++;
        }

        // The last row sits at y 200 with a 70-pixel step (x 67, 137, 207, 277). Guard 15 is
        // created with no lock check, so it can always be pressed.
        startX2 = 67;
        guardAlmanacButtons[3] = new GButton[4];
        guardAlmanacButtons[3][0] = CreateAlmanacButton(startX2, startY, "Guard/Button/" + guardSpriteNames[guards]);
        guardAlmanacButtons[3][0].SetOnPressed(OnGuardAlmanac);
        leftPanel[4].Add(guardAlmanacButtons[3][0]);
        guards++;
        startX2 += 70;
        for (int i = 1; i < guardAlmanacButtons[3].Length; i++)
        {
            // Guards 16-18 are gated by hero unlock index i - 1, that is heroes 0 to 2, not by
            // hire state.
            unlocked = personalManager.IsHeroUnlocked(i - 1);
            if (unlocked)
            {
                guardAlmanacButtons[3][i] = CreateAlmanacButton(
                    startX2, startY, "Guard/Button/" + guardSpriteNames[guards]);
                guardAlmanacButtons[3][i].SetOnPressed(OnGuardAlmanac);
            }
            else
            {
                string spPath = "Sprites/PlayUI/btnBuletLocked";
                Texture2D lockedTex = Resources.Load<Texture2D>(spPath);
                Texture2D lockedSelTex = Resources.Load<Texture2D>(spPath + "Selected");
                guardAlmanacButtons[3][i] = CreateAlmanacButton(startX2, startY, lockedTex, lockedSelTex);
                guardAlmanacButtons[3][i].SetOnPressed(OnAlmanacLocked);
            }
            leftPanel[4].Add(guardAlmanacButtons[3][i]);
            guards++;
            startX2 += 70;
        }
    }

    /// <summary>
    /// Panel 1 gets the first four kinds of each family as four columns of four (x 67 to 277, y 64
    /// to 268). Panel 2 gets each family's fifth kind as a row of four at y 64 and the three bosses
    /// as a row of three at y 132. Each button is locked by the enemy id GetEnemyId gives it.
    /// </summary>
    void InitEnemy(GUISkin skin)
    {
        int enemies = 0;
        enemyAlmanacButtons = new GButton[6][];

        int startX = 67; int startY = 64;
        for (int page = 0; page < 4; page++)
        {
            startY = 64;
            enemyAlmanacButtons[page] = new GButton[4];

            for (int i = 0; i < enemyAlmanacButtons[page].Length; i++)
            {
                // The lock check uses the enemy id, page * 5 + i, while the sprite uses the
                // running counter. For example, page 1 with i 0 checks id 5 and shows sprite entry
                // 4.
                bool unlocked = personalManager.IsEnemyEncountered(page * 5 + i);
                if (unlocked)
                {
                    enemyAlmanacButtons[page][i] = CreateAlmanacButton(
                        startX, startY, "Enemy/Button/" + enemySpriteNames[enemies]);
                    enemyAlmanacButtons[page][i].SetOnPressed(OnEnemyAlmanac);
                }
                else
                {
                    string spPath = "Sprites/PlayUI/btnBuletLocked";
                    Texture2D lockedTex = Resources.Load<Texture2D>(spPath);
                    Texture2D lockedSelTex = Resources.Load<Texture2D>(spPath + "Selected");
                    enemyAlmanacButtons[page][i] = CreateAlmanacButton(startX, startY, lockedTex, lockedSelTex);
                    enemyAlmanacButtons[page][i].SetOnPressed(OnAlmanacLocked);
                }
                leftPanel[1].Add(enemyAlmanacButtons[page][i]);
                enemies++;
                // Each row of this array is one column on screen: y steps down by 68 and the next
                // row moves right by 70.
                startY += 68;
            }
            startX += 70;
        }

        enemyAlmanacButtons[4] = new GButton[4];
        enemyAlmanacButtons[5] = new GButton[3];

        startY = 64;
        // Row 4 is laid out at y 64 and row 5 at y 132, each starting again at x 67.
        for (int page = 4; page < enemyAlmanacButtons.Length; page++)
        {
            startX = 67;

            for (int i = 0; i < enemyAlmanacButtons[page].Length; i++)
            {
                // Row 4 maps to each family's fifth kind (ids 4, 9, 14, 19) and row 5 to the
                // bosses (ids 20-22). GetEnemyId uses the same formulas.
                bool unlocked = personalManager.IsEnemyEncountered(page == 4 ? i * 5 + 4 : 20 + i);
                if (unlocked)
                {
                    enemyAlmanacButtons[page][i] = CreateAlmanacButton(
                        startX, startY, "Enemy/Button/" + enemySpriteNames[enemies]);
                    enemyAlmanacButtons[page][i].SetOnPressed(OnEnemyAlmanac);
                }
                else
                {
                    string spPath = "Sprites/PlayUI/btnBuletLocked";
                    Texture2D lockedTex = Resources.Load<Texture2D>(spPath);
                    Texture2D lockedSelTex = Resources.Load<Texture2D>(spPath + "Selected");
                    enemyAlmanacButtons[page][i] = CreateAlmanacButton(startX, startY, lockedTex, lockedSelTex);
                    enemyAlmanacButtons[page][i].SetOnPressed(OnAlmanacLocked);
                }
                leftPanel[2].Add(enemyAlmanacButtons[page][i]);
                enemies++;
                startX += 70;
            }
            startY += 68;
        }
    }

    /// <summary>
    /// Loads the normal and Selected textures under UI/Almanac/ for an unlocked entry.
    /// </summary>
    private GButton CreateAlmanacButton(int x, int y, string spritePath)
    {
        Texture2D unlockedTex = LoadTexture(spritePath);
        Texture2D unlockedSelTex = LoadTexture(spritePath + "Selected");

        return CreateAlmanacButton(x, y, unlockedTex, unlockedSelTex);
    }

    /// <summary>
    /// Every state except active shows the normal texture, so the Selected texture appears only
    /// while the button is held. Each entry is 60 by 60 at the given position.
    /// </summary>
    private GButton CreateAlmanacButton(int x, int y, Texture2D buttonTex, Texture2D buttonTexSel)
    {
        GUIStyle buttonStyle = new GUIStyle();
        buttonStyle.normal.background = buttonTex;
        buttonStyle.hover.background = buttonTex;
        buttonStyle.active.background = buttonTexSel;
        buttonStyle.focused.background = buttonTex;

        GButton retButton = new GButton(string.Empty, buttonStyle);
        retButton.SetBounding(new Rect(x, y, 60, 60));

        return retButton;
    }

    protected override void DrawGUI()
    {
        // GUI.depth orders this script's GUI against other OnGUI scripts; lower values draw on
        // top.
        GUI.depth = 5;
       
        leftPanel[level].Draw();

        // Any list page shows the info area. Only the selection screen shows the big enemy mark
        // and the Enemies button, which live outside panel 0.
        if (level > 0)
        {
            topRightMark.Draw();
            nameLabel.Draw();
            descLabel.Draw();
            // The tint is set right before the info picture, so the labels drawn before it are not
            // tinted.
            GUI.color = imageColor;
            infoImage.Draw();
        }
        else
        {
            bigEnemyMark.Draw();
            enemyButton.Draw();
        }

        base.DrawGUI();
    }

    /// <summary>
    /// Locked entries give sound feedback only and leave the info area unchanged.
    /// </summary>
    private void OnAlmanacLocked(GButton b)
    {
        SoundManager.Instance.PlaySFX("ButtonBordered");
    }

    /// <summary>
    /// Any sender other than guardButton is treated as the Enemies button. Each choice opens page 1
    /// of its list, so the caption goes back to Next.
    /// </summary>
    private void OnSelection(GButton b)
    {
        SoundManager.Instance.PlaySFX("ButtonJelly");
        if (b == guardButton)
        {
            topRightMark.Image = lilGuardMark;
            level = 3;
        }
        else
        {
            topRightMark.Image = lilEnemyMark;
            level = 1;
        }
        nextButton.Text = "Next";
    }

    /// <summary>
    /// Toggles between the two pages of the current list: levels 1 and 3 go forward, levels 2 and 4
    /// go back. At level 0 the level is untouched, but the info is still cleared.
    /// </summary>
    private void OnNext(GButton b)
    {
        SoundManager.Instance.PlaySFX("ButtonJelly");
        if (level == 1 || level == 3)
        {
            level++;
            nextButton.Text = "Prev";
        }
        else if (level == 2 || level == 4)
        {
            level--;
            nextButton.Text = "Next";
        }
        // Clearing keeps a description chosen on one page from showing next to the other page's
        // buttons.
        ResetInfo();
    }

    /// <summary>
    /// The empty sprite name makes ShowInfo set the picture to null without loading anything.
    /// </summary>
    void ResetInfo()
    {
        ShowInfo(string.Empty, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// The cache key is the sprite name alone, without spriteDir, so guard and enemy info names
    /// must stay distinct. Resources.Load returns null for a missing file, and that null is cached
    /// and shown as no picture.
    /// </summary>
    void ShowInfo(string name, string spriteDir, string spriteName, string desc)
    {
        Texture spriteTex;
        if (!string.IsNullOrEmpty(spriteName))
        {
            if (!sprites.TryGetValue(spriteName, out spriteTex))
            {
                spriteTex = LoadTexture(spriteDir + "/" + spriteName);
                sprites.Add(spriteName, spriteTex);
            }
        }
        else
            spriteTex = null;

        nameLabel.Text = name;
        infoImage.Image = spriteTex;
        descLabel.Text = desc;
    }

    /// <summary>
    /// Only unlocked enemy buttons have this handler. GetEnemyId searches according to the current
    /// level, so the pressed button must be on the page being shown; a -1 result would throw on the
    /// array lookups below.
    /// </summary>
    private void OnEnemyAlmanac(GButton b)
    {
        SoundManager.Instance.PlaySFX("ButtonBordered");
        int enemyId = GetEnemyId(b);
        string name = enemyNames[enemyId];
        string spName = enemyInfoNames[enemyId];
        string desc = enemyDescriptions[enemyId];
        ShowInfo(name, "Enemy/Info", spName, desc);
    }

    /// <summary>
    /// GetGuardId likewise searches by level, so the button must belong to the page being shown for
    /// the lookups below to get a valid id.
    /// </summary>
    private void OnGuardAlmanac(GButton b)
    {
        SoundManager.Instance.PlaySFX("ButtonBordered");
        int guardId = GetGuardId(b);

        string name = guardNames[guardId];
        string spName = guardInfoNames[guardId];
        string desc = guardDescriptions[guardId];
        ShowInfo(name, "Guard/Info", spName, desc);
    }

    /// <summary>
    /// Reverses InitEnemy's id formulas. At level 1, rows 0-3 give page * 5 + i, so row 2 index 3
    /// is id 13. Otherwise row 4 gives i * 5 + 4 and row 5 gives 20 + i. Buttons are compared by
    /// reference, and -1 means no match.
    /// </summary>
    int GetEnemyId(GButton b)
    {
        if (level == 1)
        {
            for (int page = 0; page < 4; page++)
            {
                for (int i = 0; i < enemyAlmanacButtons[page].Length; i++)
                {
                    if (b == enemyAlmanacButtons[page][i])
                    {
                        return page * 5 + i;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < enemyAlmanacButtons[4].Length; i++)
            {
                if (b == enemyAlmanacButtons[4][i])
                {
                    return i * 5 + 4;
                }
            }
            for (int i = 0; i < enemyAlmanacButtons[5].Length; i++)
            {
                if (b == enemyAlmanacButtons[5][i])
                {
                    return 20 + i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// At level 3, rows 0 and 1 give page * 5 + i, so row 1 index 2 is guard 7. Otherwise row 2
    /// gives 10 + i and row 3 gives 15 + i, matching InitGuard's counter.
    /// </summary>
    int GetGuardId(GButton b)
    {
        if (level == 3)
        {
            for (int page = 0; page < 2; page++)
            {
                for (int i = 0; i < guardAlmanacButtons[page].Length; i++)
                {
                    if (b == guardAlmanacButtons[page][i])
                    {
                        return page * 5 + i;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < guardAlmanacButtons[2].Length; i++)
            {
                if (b == guardAlmanacButtons[2][i])
                {
                    return i + 10;
                }
            }
            for (int i = 0; i < guardAlmanacButtons[3].Length; i++)
            {
                if (b == guardAlmanacButtons[3][i])
                {
                    return i + 15;
                }
            }
        }
        return -1;
    }

    void ToLevelSelection()
    {
        // Disabling the component stops Unity from calling Update, so Escape no longer reaches
        // OnBack once the transition has started.
        enabled = false;
        TransitionGate.Instance.Show("LevelSelection");
    }

    protected override void OnBack()
    {
        // Back from any list page returns to the selection screen and clears the info. Back from
        // the selection screen hands off to TransitionGate with LevelSelection.
        if (level > 0)
        {
            level = 0;
            ResetInfo();
        }
        else
            ToLevelSelection();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape goes through OnBack, so each press steps back one level.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBack();
        }
    }

    static Texture2D LoadTexture(string texPath)
    {
        // Every almanac asset lives under UI/Almanac/. The result is null when the file is
        // missing, as with any Resources.Load.
        return Resources.Load<Texture2D>("UI/Almanac/" + texPath);
    }

    /// <summary>
    /// These static getters read the same tables by the same ids as the handlers. An id outside
    /// 0-22 for enemies or 0-18 for guards throws IndexOutOfRangeException.
    /// </summary>
    internal static string GetEnemyName(int enemyId)
    {
        return enemyNames[enemyId];
    }

    internal static string GetEnemyInfoName(int enemyId)
    {
        return enemyInfoNames[enemyId];
    }

    internal static string GetEnemyDesc(int enemyId)
    {
        return enemyDescriptions[enemyId];
    }

    internal static string GetGuardName(int guardId)
    {
        return guardNames[guardId];
    }

    internal static string GetGuardInfoName(int guardId)
    {
        return guardInfoNames[guardId];
    }

    internal static string GetGuardDesc(int guardId)
    {
        return guardDescriptions[guardId];
    }
}
