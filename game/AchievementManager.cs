using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

class AchievementManager : Singleton<AchievementManager>
{
    private class Achievement
    {
        internal readonly string title;
        internal readonly string icon;
        internal readonly string requirement;
        internal readonly Func<bool> test;
        internal readonly string googlePlayId;

        internal Achievement(string iconName, string title, string requirement, Func<bool> test, string googlePlayID)
        {
            this.icon = iconName;
            this.title = title;
            this.requirement = requirement;
            this.test = test;
            this.googlePlayId = googlePlayID;
        }
    }

    class Node // Doubly-linked-list implementation
    {
        Node next, prev;

        public Node(int value) { Value = value; }
        public int Value { get; private set; }
        public Node Next { get { return next; } }

        public Node SetNext(int value)
        {
            Node n = new Node(value) { prev = this };
            if (next != null)
            {
                n.next = next;
                next.prev = n;
            }
            next = n;

            return n;
        }

        public void Remove()
        {
            if (prev != null)
                prev.next = next;
            if (next != null)
                next.prev = prev;
            next = null;
            prev = null;
        }
    }

    const int MAINMENU_ID = 3, SHOP_ID = 5, ALMANAC_ID = 8;
    public const int LEVEL1_ID = 10;

    bool dirtyData;

    GameManager gameManager;
    TowerManager towerManager;
    PersonalManager personalManager;
    AchievementBox achievementBox;
    bool[] achievementsUnlocked;
    Achievement[] achievements;
    LinkedList<Achievement> newAchievementList;

    bool connectPlayService;
    Action<bool> achievementListener;

    private void emptyMethod(bool input) {

    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        InitAchievement();

        InitPlayService ();
    }

    public void InitPlayService () {
        achievementListener = emptyMethod;
        #if UNITY_ANDROID
        GooglePlayGames.PlayGamesPlatform.Activate();
        #endif
        connectPlayService = false;
        Social.localUser.Authenticate((bool success) =>
        {
            connectPlayService = success;
        });
    }

    public bool openAchievement () {
        if (connectPlayService == false) {
            achievementListener = emptyMethod;
            #if UNITY_ANDROID
            GooglePlayGames.PlayGamesPlatform.Activate();
            #endif
            connectPlayService = false;
            Social.localUser.Authenticate((bool success) =>
            {
                connectPlayService = success;
                if (success) {
                    GetAchievements();
                    #if UNITY_ANDROID
                    GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
                    #endif
                }
            });
            return connectPlayService;
        } else {
            #if UNITY_ANDROID
            GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
            #endif
            return true;
        }
    }

    int GetLevelId(int mapLevel)
    {
        return LEVEL1_ID + mapLevel;
    }

    void Start()
    {
        personalManager = PersonalManager.Instance;

        newAchievementList = new LinkedList<Achievement>();

    }

    void InitAchievement()
    {
        // subAchievement : achievement with same core principle
        achievements = new Achievement[]
        {
            // subAchievement 0
            new Achievement("BuilderB", "Carpenter", "Build 50 Barracks", () => personalManager.TotalBarracks >= 50, "ACHIEVEMENT_ID_01"),
            new Achievement("BuilderS", "Architect", "Build 100 Barracks", () => personalManager.TotalBarracks >= 100, "ACHIEVEMENT_ID_02"),
            new Achievement("BuilderG", "Contractor", "Build 200 Barracks", () => personalManager.TotalBarracks >= 200, "ACHIEVEMENT_ID_03"),

            // subAchievement 1
            new Achievement("TowerSurviveB", "High Floor", "Win a level and have a 3 floors tower", () => !gameManager.Playing && gameManager.Win && towerManager.TowerCount >= 3, "ACHIEVEMENT_ID_04"),
            new Achievement("TowerSurviveS", "Beautiful View", "Win a level and have a 4 floors tower", () => !gameManager.Playing && gameManager.Win && towerManager.TowerCount >= 4, "ACHIEVEMENT_ID_05"),
            new Achievement("TowerSurviveG", "Sky Tower", "Win a level and have a 5 floors tower", () => !gameManager.Playing && gameManager.Win && towerManager.TowerCount >= 5, "ACHIEVEMENT_ID_06"),

            // subAchievement 2
            new Achievement("MarchB", "Charge", "Passed Level 5", () => !gameManager.Playing && gameManager.Win, "ACHIEVEMENT_ID_07"),
            new Achievement("MarchS", "Cheerful March", "Beat 10 Tako Challenge", () => !gameManager.Playing && gameManager.Win && personalManager.TakoChallengeCompleted >= 10, "ACHIEVEMENT_ID_08"),
            new Achievement("MarchG", "Brave March", "Won in all 45 Levels", () => !gameManager.Playing && gameManager.Win && personalManager.TotalLevelCompleted == 45, "ACHIEVEMENT_ID_09"),

            // subAchievement 3
            new Achievement("GoblinSlayerB", "Goblin Hunter", "Defeat more than 2000 Goblins", () => personalManager.GoblinKillCount > 2000, "ACHIEVEMENT_ID_10"),
            new Achievement("GoblinSlayerS", "Goblin Slayer", "Defeat more than 5000 Goblins", () => personalManager.GoblinKillCount > 5000, "ACHIEVEMENT_ID_11"),
            new Achievement("GoblinSlayerG", "Goblin Master", "Defeat more than 10000 Goblins", () => personalManager.GoblinKillCount > 10000, "ACHIEVEMENT_ID_12"),
            new Achievement("OgreSlayerB", "Ogre Hunter", "Defeat more than 2000 Ogres", () => personalManager.OgreKillCount > 2000, "ACHIEVEMENT_ID_13"),
            new Achievement("OgreSlayerS", "Ogre Slayer", "Defeat more than 5000 Ogres", () => personalManager.OgreKillCount > 5000, "ACHIEVEMENT_ID_14"),
            new Achievement("OgreSlayerG", "Ogre Master", "Defeat more than 10000 Ogres", () => personalManager.OgreKillCount > 10000, "ACHIEVEMENT_ID_15"),
            new Achievement("PixieSlayerB", "Pixie Hunter", "Defeat more than 2000 Pixies", () => personalManager.PixieKillCount > 2000, "ACHIEVEMENT_ID_16"),
            new Achievement("PixieSlayerS", "Pixie Slayer", "Defeat more than 5000 Pixies", () => personalManager.PixieKillCount > 5000, "ACHIEVEMENT_ID_17"),
            new Achievement("PixieSlayerG", "Pixie Master", "Defeat more than 10000 Pixies", () => personalManager.PixieKillCount > 10000, "ACHIEVEMENT_ID_18"),
            new Achievement("WolfSlayerB", "Wolf Hunter", "Defeat more than 2000 Wolves", () => personalManager.WolfKillCount > 2000, "ACHIEVEMENT_ID_19"),
            new Achievement("WolfSlayerS", "Wolf Slayer", "Defeat more than 5000 Wolves", () => personalManager.WolfKillCount > 5000, "ACHIEVEMENT_ID_20"),
            new Achievement("WolfSlayerG", "Wolf Master", "Defeat more than 10000 Wolves", () => personalManager.WolfKillCount > 10000, "ACHIEVEMENT_ID_21"),

            // subAchievement 4
            new Achievement("EvilSlayerB", "Evil Hunter", "Defeat Evil King", () => gameManager.Level == 9 && !GameManager.TakoChallenge && !gameManager.Playing && gameManager.Win, "ACHIEVEMENT_ID_22"),
            new Achievement("EvilSlayerS", "Evil Slayer", "Defeat Evil King with a 3 floors tower", () => gameManager.Level == 9 && !GameManager.TakoChallenge && !gameManager.Playing && gameManager.Win && towerManager.TowerCount >= 3, "ACHIEVEMENT_ID_23"),
            new Achievement("EvilSlayerG", "Evil Master", "Defeat Evil King with no tower destroyed", () => gameManager.Level == 9 && !GameManager.TakoChallenge && !gameManager.Playing && gameManager.Win && towerManager.TowerCount == 5, "ACHIEVEMENT_ID_24"),

            // subAchievement 5
            new Achievement("HeroicB", "Young Hero", "Use Hero's special in the battle for the first time", () => personalManager.SwordQuakeCount > 0 || personalManager.MeteoBombCount > 0 || personalManager.LaserBlastCount > 0, "ACHIEVEMENT_ID_25"),
            new Achievement("HeroicS", "Future Star", "Use Hero's special in the battle for 5 times", () => personalManager.SwordQuakeCount > 4 || personalManager.MeteoBombCount > 4 || personalManager.LaserBlastCount > 4, "ACHIEVEMENT_ID_26"),
            new Achievement("HeroicG", "Superhero", "Use all-three Hero's special", () => personalManager.SwordQuakeCount > 0 && personalManager.MeteoBombCount > 0 && personalManager.LaserBlastCount > 0, "ACHIEVEMENT_ID_27"),

            // subAchievement 6
            new Achievement("HeroesFallB", "Tough War", "Total fallen hero: 5 or more.", () => personalManager.HeroDeathCount > 4, "ACHIEVEMENT_ID_28"),
            new Achievement("HeroesFallS", "Painful War", "Total fallen hero: 20 or more", () => personalManager.HeroDeathCount > 19, "ACHIEVEMENT_ID_29"),
            new Achievement("HeroesFallG", "Nightmare War", "Total fallen hero: 50 or more", () => personalManager.HeroDeathCount > 49, "ACHIEVEMENT_ID_30"),

            // subAchievement 7
            new Achievement("RetreatB", "I won't give up", "Lose for more than 5 times", () => personalManager.LoseCount > 5, "ACHIEVEMENT_ID_31"),
            new Achievement("RetreatS", "Brave Heart", "Lose for more than 25 times", () => personalManager.LoseCount > 25, "ACHIEVEMENT_ID_32"),
            new Achievement("RetreatG", "Immortal", "Lose for more than 50 times", () => personalManager.LoseCount > 50, "ACHIEVEMENT_ID_33"),

            // subAchievement 8
            new Achievement("DiamondSpenderB", "Shopaholic", "Spend more than 5000 diamonds at the shop", () => personalManager.CrystalsSpent > 5000, "ACHIEVEMENT_ID_34"),
            new Achievement("DiamondSpenderS", "Credit Card", "Spend more than 20000 diamonds at the shop", () => personalManager.CrystalsSpent > 20000, "ACHIEVEMENT_ID_35"),
            new Achievement("DiamondSpenderG", "Shop Owner", "Spend more than 60000 diamonds at the shop", () => personalManager.CrystalsSpent > 60000, "ACHIEVEMENT_ID_36"),

            // subAchievement 9
            new Achievement("FameNameG", "Do you find them?", "Hire a soldier named \"Tako\"", null, "ACHIEVEMENT_ID_37"),
            new Achievement("OpenAlmanacG", "Bright Future", "Open the almanac", null, "ACHIEVEMENT_ID_38"),
            new Achievement("TotallyDefeatedG", "Die Hard", "Game over in the first level", () => gameManager.Level == 0 && !gameManager.Playing && !gameManager.Win, "ACHIEVEMENT_ID_39"),
            new Achievement("StorytellerG", "Curiosity", "Watch the prologue", null, "ACHIEVEMENT_ID_40"),

            // subAchievement 10
            new Achievement("PowerMasteryB", "Talented Army", "Use any high level army skill 5 times", () => personalManager.ArmySpecialCount > 4, "ACHIEVEMENT_ID_41"),
            new Achievement("PowerMasteryS", "Skillful Army", "Use any high level army skill 20 times", () => personalManager.ArmySpecialCount > 19, "ACHIEVEMENT_ID_42"),
            new Achievement("PowerMasteryG", "Power Mastery", "Use all high level army skills", () => personalManager.AxeBlastCount > 0 && personalManager.ArrowRainCount > 0 && personalManager.LaserShowCount > 0 && personalManager.LionDanceCount > 0 && personalManager.IceWallCount > 0, "ACHIEVEMENT_ID_43"),

            // subAchievement 11
            new Achievement("MagicPrincessB", "Go Away!", "Use Wind Blast 5 times in a level", () => gameManager.WindBlastCount > 4, "ACHIEVEMENT_ID_44"),
            new Achievement("MagicPrincessS", "Kind Magic", "Use Healing Wind 5 times in a level", () => gameManager.HealWindCount > 4, "ACHIEVEMENT_ID_45"),
            new Achievement("MagicPrincessG", "Magician Princess", "Use all Princess' magic 5 times in a level", () => gameManager.WindBlastCount > 4 && gameManager.MeteorCount > 4 && gameManager.HealWindCount > 4 && gameManager.MjolnirCount > 4, "ACHIEVEMENT_ID_46"),

            // subAchievement 12
            new Achievement("MinotaurSlayerB", "Minotaur Hunter", "Defeat Minotaur", () => gameManager.Level == 11 && !gameManager.Playing && gameManager.Win, "ACHIEVEMENT_ID_47"),
            new Achievement("MinotaurSlayerS", "Minotaur Slayer", "Defeat Minotaur with no more than 2 towers destroyed", () => gameManager.Level == 11 && !gameManager.Playing && gameManager.Win && towerManager.TowerCount > 1, "ACHIEVEMENT_ID_48"),
            new Achievement("MinotaurSlayerG", "Minotaur Master", "Defeat Minotaur with no tower destroyed", () => gameManager.Level == 11 && !gameManager.Playing && gameManager.Win && towerManager.TowerCount == 4, "ACHIEVEMENT_ID_49"),
            // subAchievement 13
            new Achievement("HarpieSlayerB", "Harpie Hunter", "Defeat Harpie", () => gameManager.Level == 14 && !gameManager.Playing && gameManager.Win, "ACHIEVEMENT_ID_50"),
            new Achievement("HarpieSlayerS", "Harpie Slayer", "Defeat Harpie with no more than 1 towers destroyed", () => gameManager.Level == 14 && !gameManager.Playing && gameManager.Win && towerManager.TowerCount > 1, "ACHIEVEMENT_ID_51"),
            new Achievement("HarpieSlayerG", "Harpie Master", "Defeat Harpie with no tower destroyed", () => gameManager.Level == 14 && !gameManager.Playing && gameManager.Win && towerManager.TowerCount == 3, "ACHIEVEMENT_ID_52")


        };
    }

    internal AchievementInfo[] GetAchievements()
    {
        AchievementInfo[] info = new AchievementInfo[achievements.Length];
        for (int i = 0; i < achievements.Length; i++)
        {
            Achievement ach = achievements[i];
            Texture icon = null;
            string title = null;
            if (achievementsUnlocked[i])
            {
                icon = LoadTexture(ach.icon);
                title = ach.title;
                if (connectPlayService && ach.googlePlayId.CompareTo (string.Empty) != 0)
                {
                    Social.ReportProgress (ach.googlePlayId, 100f, achievementListener);
                }
            }
            info[i] = new AchievementInfo(icon, title, ach.requirement);
        }
        return info;
    }

    void OnLevelWasLoaded(int level)
    {
        StopAllCoroutines();
        if (newAchievementList != null)
            newAchievementList.Clear();

        if (MainMenu.Demo && level == GetLevelId(ALMANAC_ID))
            dirtyData = true;

        if (dirtyData)
        {
            dirtyData = false;
            achievementsUnlocked = personalManager.GetAchievements();
        }

        if (level >= LEVEL1_ID)
        {
            Node first = new Node(8), last = first;
            last = AddList(last, new int[] { 9, 10, 11, 30, 31, 32, 33, 34, 35, 43 });

            if (level > GetLevelId(1))
            {
                last = AddList(last, new int[] { 3, 12, 13, 14 });
                if (level > GetLevelId(2))
                {
                    last = AddList(last, new int[] { 15, 16, 17 });

                    if (level > GetLevelId(3))
                    {
                        last = AddList(last, 4);

                        if (level > GetLevelId(4))
                        {
                            last = AddList(last, new int[] { 18, 19, 20 });

                            if (level > GetLevelId(6))
                            {
                                last = AddList(last, 5);
                            }
                        }
                    }
                }
            }
            else
            {
                last = AddList(last, 38);
            }

            bool[] armyUp = personalManager.GetUpgradeStates(0);
            if (armyUp[1])
            {
                last = AddList(last, 44);
                if (armyUp[2])
                {
                    last = AddList(last, 45);
                }
            }

            if (GameManager.TakoChallenge)
            {
                last = AddList(last, 7);
            }
            else
            {
                last = AddList(last, new int[] { 0, 1, 2, 24, 25, 27, 28, 29 });
                if (personalManager.IsHeroUnlocked(1) && personalManager.IsHeroUnlocked(2))
                {
                    last = AddList(last, 26);
                }

                if (level > GetLevelId(6))
                {
                    last = AddList(last, new int[] { 40, 41, 42 });
                }


                if (level == GetLevelId(4))
                {
                    last = AddList(last, 6);
                }

                else if (level == GetLevelId(9))
                {
                    if (personalManager.ProudMode)
                        last = AddList(last, new int[] { 21, 22, 23 });
                }
                else if (level == GetLevelId(11))
                {
                    last = AddList(last, new int[] { 46, 47, 48 });
                }
                else if (level == GetLevelId(14))
                {
                    last = AddList(last, new int[] { 49, 50, 51 });
                }
            }
            gameManager = Singleton<GameManager>.Instance;
            towerManager = Singleton<TowerManager>.Instance;
            StartCoroutine(CheckAchievement(first));
            StartCoroutine(ShowNewAchievement());
        }
        else if (level == MAINMENU_ID)
        {
            dirtyData = true;
        }
        else if (level == SHOP_ID)
        {
            Node first = new Node(33);
            AddList(first, new int[] { 34, 35 });
            StartCoroutine(CheckAchievement(first));
            StartCoroutine(ShowNewAchievement());
        }
        else if (level == ALMANAC_ID)
        {
            OnAlmanacOpened();
        }
    }

    Node AddList(Node n, int[] ach_idx)
    {
        Node last = n;
        for (int i = 0; i < ach_idx.Length; i++)
        {
            last = AddList(last, ach_idx[i]);
        }
        return last;
    }

    Node AddList(Node n, int idx)
    {
        if (!achievementsUnlocked[idx])
            return n.SetNext(idx);
        else
            return n;
    }

    IEnumerator CheckAchievement(Node firstNode)
    {
        for (Node now = firstNode; enabled; )
        {
            int i = now.Value;
            if (!achievementsUnlocked[i] && achievements[i].test())
            {
                newAchievementList.AddLast(achievements[i]);
                personalManager.CompleteAchievement(i);
                achievementsUnlocked[i] = true;

                if (connectPlayService) {
                    Social.ReportProgress (achievements [i].googlePlayId, 100f, achievementListener);
                }

                Node unlockedNode = now;
                now = now.Next;
                // A removed head hands the start of the next pass on to the node after it.
                if (unlockedNode == firstNode && now != null) firstNode = now;
                unlockedNode.Remove();
            }
            else
                now = now.Next;

            if (now == null)
            {
                now = firstNode;
                yield return new WaitForSeconds(1f);
            }
        }
    }

    internal void OnTakoRevealed()
    {
        int tako_idx = 36;
        if (!achievementsUnlocked[tako_idx])
        {
            achievementsUnlocked[tako_idx] = true;
            personalManager.CompleteAchievement(tako_idx);
            newAchievementList.AddLast(achievements[tako_idx]);
        }
    }

    internal void OnOpeningWatched()
    {
        int prol_idx = 39;
        if (!achievementsUnlocked[prol_idx])
        {
            achievementsUnlocked[prol_idx] = true;
            personalManager.CompleteAchievement(prol_idx);
        }
    }

    void OnAlmanacOpened()
    {
        int alm_idx = 37;
        if (!achievementsUnlocked[alm_idx])
        {
            achievementsUnlocked[alm_idx] = true;
            personalManager.CompleteAchievement(alm_idx);
            newAchievementList.AddLast(achievements[alm_idx]);
            StartCoroutine(ShowNewAchievement());
        }
    }

    IEnumerator ShowNewAchievement()
    {
        while (enabled)
        {
            while (newAchievementList.Count > 0)
            {
                if (achievementBox == null)
                {
                    achievementBox = new GameObject("AchievementBox").AddComponent<AchievementBox>();
                }
                else
                {
                    while (achievementBox.Active)
                        yield return null;
                }
                Achievement ach = newAchievementList.First.Value;
                newAchievementList.RemoveFirst();
                achievementBox.ShowAchievement(ach.title, LoadTexture(ach.icon));
            }
            yield return new WaitForSeconds(0.5f);
        }
    }


    static Sprite LoadSprite(string name)
    {
        return Resources.Load<Sprite>("UI/Achievement/" + name);
    }

    internal static Texture LoadTexture(string name)
    {
        return Resources.Load<Texture2D>("UI/Achievement/" + name);
    }
}

class AchievementInfo
{
    internal readonly string title;
    internal readonly Texture icon;
    internal readonly string requirement;

    internal AchievementInfo(Texture icon, string title, string requirement)
    {
        this.icon = icon;
        this.title = title;
        this.requirement = requirement;
    }
}
