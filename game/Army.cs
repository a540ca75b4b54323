/*
 * Lets a soldier unit be created, driven and removed while its real behaviour lives in an
 * ArmyClass object held in currClass. Each Create method loads a prefab, attaches an Army, picks a
 * random name, sets unitType and builds the matching class. The archer, mage and swordsman
 * creators also register the unit with GameManager and mark a hire-list entry in PersonalManager.
 * Update, hits, triggers, taps, windows and the BaseHealth, Defense, Title and Level stats all
 * forward to currClass, so replacing it through NotifyClassChanged changes behaviour and stats
 * together. Retire refunds part of the price and ends in Destroy, which unhooks input and
 * unregisters the unit before the base teardown.
 */
using System;
using System.Collections;
using UnityEngine;

public class Army : Unit {
    private BoxCollider2D touchCollider;
    /// <summary>
    /// Class the unit was created with; NotifyClassChanged accepts a replacement only if its type
    /// derives from this one's type.
    /// </summary>
    private ArmyClass baseClass;
    /// <summary>
    /// Class currently in effect; every forwarded call and stat reads it, so it must be set before
    /// the first Update.
    /// </summary>
    private ArmyClass currClass;
    private bool enableInput;

    /// <summary>
    /// Forwards the frame tick; the factories assign currClass in the same call as AddComponent,
    /// before Unity runs Update.
    /// </summary>
    private void Update()
    {
        currClass.Update();
    }

    internal static Army CreateArcher(Tower t)
    {
        Army newArmy = null;
        // Instantiate the game object.
        GameObject rangeObject = (GameObject)Instantiate(Resources.Load("Prefabs/Range"));

        // AddComponent runs Awake at once, before the classes are assigned below, so Awake must
        // not touch currClass.
        newArmy = rangeObject.AddComponent<Army>();

        // Set the name and unit type.
        newArmy.unitName = names_men[UnityEngine.Random.Range(0, names_men.Length)];
        newArmy.unitType = TYPE_ARCHER;

        newArmy.baseClass = new ArcherClass(newArmy, t);
        newArmy.currClass = newArmy.baseClass;

        // Register.
        GameManager.Instance.RegisterArcher(newArmy);

        // Military hirement list.
        PersonalManager p = PersonalManager.Instance;
        // The hire entry is written only the first time; each creator uses its own index (0 here,
        // 5 for mages, 10 for swordsmen).
        if (!p.IsArmyHired(0))
        {
            p.SetArmyHired(0);
        }

        return newArmy;
    }

    internal static Army CreateMage(Tower t)
    {
        Army newArmy = null;
        // Instantiate the game object.
        GameObject rangeObject = (GameObject)Instantiate(Resources.Load("Prefabs/Range"));

        newArmy = rangeObject.AddComponent<Army>();

        // Set the name and unit type.
        newArmy.unitName = names_women[UnityEngine.Random.Range(0, names_women.Length)];
        newArmy.unitType = TYPE_MAGE;

        newArmy.baseClass = new MageClass(newArmy, t);
        newArmy.currClass = newArmy.baseClass;

        // Register.
        GameManager.Instance.RegisterMage(newArmy);

        // Military hirement list.
        PersonalManager p = PersonalManager.Instance;
        if (!p.IsArmyHired(5))
        {
            p.SetArmyHired(5);
        }

        return newArmy;
    }

    internal static Army CreateSwordsman(Vector2 basePos)
    {
        Army newArmy = null;
        // Instantiate the game object.
        GameObject meleeObject = CreateMeleeObject();
        
        newArmy = meleeObject.AddComponent<Army>();
        
        // Set the name and unit type.
        newArmy.unitName = names_men[UnityEngine.Random.Range(0, names_men.Length)];
        newArmy.unitType = TYPE_NORMAL;

        newArmy.baseClass = new SwordsmanClass(newArmy, basePos, true);
        newArmy.currClass = newArmy.baseClass;

        // Register.
        GameManager.Instance.RegisterSwordsman(newArmy);

        // Military hirement list.
        PersonalManager p = PersonalManager.Instance;
        if (!p.IsArmyHired(10))
		{
			p.SetArmyHired(10);
		}
            
        // Applies the global HP bar setting through the class, which needs currClass to exist;
        // CreateMeleeObject already set the bar from PlayerPrefs.
        newArmy.ShowHPBar(GameSettings.CharHP);

        return newArmy;
    }

    /// <summary>
    /// The element argument is not passed on; the coroutine waits until the class's Hit for
    /// attacker u finishes.
    /// </summary>
    internal override IEnumerator Hit(Unit u, GameEnum.AttackType element)
    {
        yield return StartCoroutine(currClass.Hit(u));
    }

    /// <summary>
    /// Unity calls this on every physics step while a collider overlaps, so a new class coroutine
    /// starts each time.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        StartCoroutine(currClass.OnTriggerStay2D(other));
    }

    override protected bool Contains(Vector2 pos)
    {
        return touchCollider.OverlapPoint(pos);
    }

    override protected void OnTap(TouchEvent ev)
    {
        // Skips taps that another handler already consumed, and marks a tap inside the touch area
        // as consumed so handlers that check Consumed pass over it.
        if (!ev.Consumed && Contains(ev.WorldPos))
        {
            currClass.OnTap(ev);
            ev.Consumed = true;
        }
    }

    /// <summary>
    /// Notified by ArmyClass to change class.
    /// </summary>
    internal void NotifyClassChanged(ArmyClass newClass)
    {
        Type oldc = baseClass.GetType();
        Type newc = newClass.GetType();
        // IsSubclassOf is strict and compares against baseClass, not currClass, so a class of
        // exactly baseClass's type, or of an unrelated type, leaves everything unchanged.
        if (newc.IsSubclassOf(oldc))
        {
            // Coroutines started by the old class are stopped before the swap so they do not keep
            // running alongside the new one.
            StopAllCoroutines();
            currClass = newClass;
            // Upgrade runs after the assignment so hp is reset to the new class's BaseHealth.
            Upgrade();

            GameManager.Instance.OnClassChanged(oldc, newc);
        }
    }

    private static readonly string[] names_men = new[]
    {
        "Charles", "Bram", "Ray", "Corvin", "Davor",
        "Harry", "Oliver", "Jack", "Charlie", "Alfie", "Thomas", "James", "Jacob", "Joshua", "William",
        "Ian", "Iasus", "Icarus", "Idris", "Igor", "Inigo",
        "Rafael", "Rafe", "Raja", "Ralph", "Malachi", "Malcolm", "Mason", "Jason",
        "Kane", "Karan", "Kingsley", "Knox", "Kody", "Konrad", "Kush",
        "Wade", "Wesley", "Will",
        "Gareth", "Gary", "Gene", "George", "Pim", "Ronald",
        "Albert", "Calvin", "Alvin", "Hansel", "Michael", "Emmet", "Fenwick"
    };

    private static readonly string[] names_women = new[]
    {
        "Briony", "Wren",
        "Amelia", "Olivia", "Lily", "Jessica", "Emily", "Sophie", "Grace", "Ruby",
        "Ava", "Isabella", "Odette", "Maren", "Anne", "Ann",
        "Dianna", "Gabriela", "Gabriele", "Gaia", "Gemma", "Georgia", "Gina", "Giovanna", "Giselle",
        "Linnea",
        "Agnes", "Tamara", "Pim", "Tess", "Teresa", "Tia", "Tiana",
        "Lisa", "Pamela", "Paula", "Paulina", "Peggy", "Petra", "Philippa",
        "Sabine",
        "Pheobe", "Poppie", "Poppy", "Priscilla"
    };

    /// <summary>
    /// One delegate type serves the upgrade, retire and heal notifications; each field holds a
    /// single handler, and the setters replace it rather than add to it.
    /// </summary>
    internal delegate void OnUpgradeEvent();
    private OnUpgradeEvent OnUpgrade;
    private OnUpgradeEvent OnRetire;
    private OnUpgradeEvent OnHeal;

    override protected void Awake()
    {
        base.Awake();
        // Requires a child named TouchArea with a BoxCollider2D; Contains tests tap positions
        // against it.
        touchCollider = unitTransform.Find("TouchArea").GetComponent<BoxCollider2D>();
    }

    override protected void Start()
    {
        base.Start();
        // Registers OnTap for taps during play; Destroy removes it again.
        InputManager.Instance.AddTapPlayHandler(OnTap);
    }

    internal void SetUpgradeEventHandler(OnUpgradeEvent handler)
    {
        OnUpgrade = handler;
    }

    internal void SetRetireEventHandler(OnUpgradeEvent handler)
    {
        OnRetire = handler;
    }

    internal void SetHealEventHandler(OnUpgradeEvent handler)
    {
        OnHeal = handler;
    }

    internal void Upgrade()
    {
        SoundManager.Instance.PlaySFX("Upgrade");
        hp = BaseHealth;
        if (OnUpgrade != null) OnUpgrade();
    }

    internal bool EnableInput {
        get { return enableInput; }
        set { enableInput = value; }
    }

    internal override bool ActionWindowShown {
        get { return currClass.ActionWindowShown; }
    }

    internal override void UpdateWindow()
    {
        currClass.UpdateWindow();
    }

    internal override void RemoveUIControl()
    {
        currClass.RemoveUIControl();
    }

    /// <summary>
    /// Price that will be returned when retired
    /// </summary>
    internal int RetirePrice {
        // The cast truncates: a price of 100 gives 75, and a price of 10 gives 7 (7.5 cut down).
        get { return (int)(0.75f * currClass.Price); }
    }

    internal void Retire()
    {
        // Immediately stop attacks
        StopAllCoroutines();

        // Return gold
        GameManager.Instance.AddGold(RetirePrice);

        // Create retire effect
        Vector2 popPos = this.Position;
        // Places the effect half a unit to the right of and above the unit's position.
        popPos.x = popPos.x + 0.5f;
        popPos.y = popPos.y + 0.5f;
        ParticlePoolManager.Instance.ShowRetire(popPos);

        // The handler runs before Destroy, while the unit is still registered.
        if (OnRetire != null) OnRetire();

        Destroy();
    }

    internal void Heal()
    {
        SoundManager.Instance.PlaySFX("Upgrade");

        // Restores full health with the same sound as Upgrade, but keeps the current class.
        this.Health = this.BaseHealth;

        if (OnHeal != null) OnHeal();
    }

    override internal void Destroy()
    {
        // Input is unhooked and the unit unregistered before the class and base teardown, so taps
        // no longer reach it while it is being torn down.
        InputManager.Instance.RemoveTapPlayHandler(OnTap);

        GameManager.Instance.UnregisterUnit(this);
        currClass.Destroy();
        base.Destroy();
    }

    void OnDestroy()
    {
        this.OnUpgrade = null;
        this.OnRetire = null;
    }

    override internal int BaseHealth {
        get { return currClass.BaseHealth; }
    }

    override internal int Defense {
        get { return currClass.Defense; }
    }

    override internal string Title {
        get { return currClass.Title; }
    }

    /// <summary>
    /// For in-class use only.
    /// </summary>
    private static GameObject CreateMeleeObject()
    {
        GameObject m = GameManager.CreateObject("Melee");

        // GetInt returns 0 when CharHP was never saved, so the bar starts hidden unless a nonzero
        // value is stored.
        bool HPFlag = PlayerPrefs.GetInt("CharHP") == 0 ? false : true;
        m.GetComponent<Transform>().Find("HPBar").gameObject.SetActive(HPFlag);

        return m;
    }

    override internal void ShowHPBar(bool show)
    {
        currClass.ShowHPBar(show);
    }

    internal void SetTapHandler()
    {
        // Makes the same registration that Start makes.
        InputManager.Instance.AddTapPlayHandler(OnTap);
    }

    internal int Level {
        get { return currClass.Level; }
    }

    internal static string RandomMenName
    {
        get
        {
            return names_men[UnityEngine.Random.Range(0, names_men.Length)];
        }
    }
    internal static Army CreateSharpshooter(Tower t)
    {
        GameObject rangeObject = (GameObject)Instantiate(Resources.Load("Prefabs/Range"));
        var a = rangeObject.AddComponent<Army>();

        a.unitName = Army.RandomMenName;
        a.unitType = TYPE_ARCHER;

        // baseClass stays an ArcherClass while currClass starts as a SharpshooterClass, so later
        // class changes are checked against the archer type.
        a.baseClass = new ArcherClass(a, t);
        a.currClass = new SharpshooterClass(a, t);
        return a;
    }

    internal ArmyClass ClassArmy
    {
        get {
            return currClass;
        }
    }
}
