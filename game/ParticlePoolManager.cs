/*
 * Reuses spell, hit and pickup effect objects so they are not rebuilt every time they are shown,
 * and plays short level-up, retire and enemy-hit animations. Each effect type has its own pool. A
 * Get method takes an object from that pool, or builds a new one from its prefab when the pool is
 * empty, and the matching Add puts it back. Wind blast, heal wind and the army animation each use
 * one shared object instead of a pool. Timed animations run as coroutines on the GameManager,
 * because this plain class cannot run coroutines itself.
 */
using UnityEngine;
using System.Collections;

public class ParticlePoolManager
{
    /// <summary>
    /// Created on first access through Instance. The constructor is private, so every caller shares
    /// the same pools.
    /// </summary>
    private static ParticlePoolManager instance;
    
    /// <summary>
    /// Animator state hashes computed once, so Play takes an int instead of hashing the state name
    /// on every call.
    /// </summary>
    private readonly int mjolnirFXAnim = Animator.StringToHash("MjolnirFX");
    private static readonly int levelUpAnim = Animator.StringToHash("LevelUpAnimation");
    private static readonly int retireAnim = Animator.StringToHash("RetireAnimation");
    
    /// <summary>
    /// Holds the same component type as meteorPool but is a separate pool. An object must go back
    /// through the Add that matches the Get it came from; otherwise GetMeteor could hand out a Tako
    /// meteor, or the reverse.
    /// </summary>
    private ObjectPool<Meteor> takoMeteorPool;
    private ObjectPool<Meteor> meteorPool;
    private ObjectPool<Mjolnir> mjolnirPool;
    private ObjectPool<IceWall> iceWallPool;
    private ObjectPool<LionDance> lionDancePool;
    private ObjectPool<Laser> laserPool;
    private ObjectPool<AxeBlast> axeBlastPool;
    private ObjectPool<FireSpecialHit> fireHitPool;
    private ObjectPool<DropCrystal> crystalPool;
    private ObjectPool<LaserBlast> laserBlastPool;
    private ObjectPool<PrincessAttack> princessAttackPool;
    
    /// <summary>
    /// Each enemy animation takes its own object from this pool, so several can play at once at
    /// different positions.
    /// </summary>
    private ObjectPool<Transform> enemyGlobalFXPool;
    
    /// <summary>
    /// Built once and then reused. Every caller gets the same instance, so two users at the same
    /// time move the same object.
    /// </summary>
    private Transform windBlast;
    private Transform healWind;
    /// <summary>
    /// The one shared object for level-up and retire animations. armyFXTime is the time left before
    /// it is hidden, and any later call can reset it.
    /// </summary>
    private Transform armyFXTransform;
    private Animator armyFXAnimator;
    private float armyFXTime;

    private ParticlePoolManager()
    {
        takoMeteorPool = new ObjectPool<Meteor>();
        meteorPool = new ObjectPool<Meteor>();
        mjolnirPool = new ObjectPool<Mjolnir>();
        iceWallPool = new ObjectPool<IceWall>();
        lionDancePool = new ObjectPool<LionDance>();
        laserPool = new ObjectPool<Laser>();
        axeBlastPool = new ObjectPool<AxeBlast>();
        fireHitPool = new ObjectPool<FireSpecialHit>();
        crystalPool = new ObjectPool<DropCrystal>();
        laserBlastPool = new ObjectPool<LaserBlast>();
        princessAttackPool = new ObjectPool<PrincessAttack>();
        
        enemyGlobalFXPool = new ObjectPool<Transform>();
    }

    /// <summary>
    /// Builds the manager and all of its empty pools the first time it is read.
    /// </summary>
    internal static ParticlePoolManager Instance
    {
        get
        {
            if (instance == null) instance = new ParticlePoolManager();
            return instance;
        }
    }

    /// <summary>
    /// Use this only for meteors from GetTakoMeteor; plain meteors go through Add(Meteor).
    /// </summary>
    internal void AddTakoMeteor(Meteor m)
    {
        this.takoMeteorPool.Put(m);
    }

    internal void Add(Meteor m)
    {
        this.meteorPool.Put(m);
    }

    internal void Add(Mjolnir m)
    {
        this.mjolnirPool.Put(m);
    }

    internal void Add(LionDance l)
    {
        this.lionDancePool.Put(l);
    }

    internal void Add(AxeBlast x)
    {
        this.axeBlastPool.Put(x);
    }

    internal void Add(FireSpecialHit f)
    {
        this.fireHitPool.Put(f);
    }

    internal void Add(DropCrystal c)
    {
        this.crystalPool.Put(c);
    }

    internal void Add(LaserBlast l)
    {
        this.laserBlastPool.Put(l);
    }

    internal void Add(PrincessAttack atk)
    {
        this.princessAttackPool.Put(atk);
    }

    /// <summary>
    /// Every Get method works this way: a null result from Take means the pool is empty, so a new
    /// object is built from the prefab path and its component is returned. New objects are not
    /// added to a pool here; they only enter one when the caller gives them back with Add.
    /// </summary>
    internal Meteor GetMeteor()
    {
        Meteor m = this.meteorPool.Take();
        if (m == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/PrincessMeteor");
            m = obj.GetComponent<Meteor>();
        }
        return m;
    }

    internal Meteor GetTakoMeteor()
    {
        Meteor m = this.takoMeteorPool.Take();
        if (m == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("TakoMeteor");
            m = obj.GetComponent<Meteor>();
        }
        return m;
    }

    internal Mjolnir GetMjolnir()
    {
        Mjolnir m = this.mjolnirPool.Take();
        if (m == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/PrincessMjolnir");
            m = obj.GetComponent<Mjolnir>();
        }
        return m;
    }

    /// <summary>
    /// Builds the object on the first call and returns the cached one after that. Its active state
    /// is not changed.
    /// </summary>
    internal Transform GetWindBlast()
    {
        if (this.windBlast == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/WindBlast");
            this.windBlast = obj.GetComponent<Transform>();
        }
        return this.windBlast;
    }

    internal Transform GetHealWind()
    {
        if (this.healWind == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/PrincessHeal");
            this.healWind = obj.GetComponent<Transform>();
        }
        // Always returned switched off, whether new or reused, so the caller must activate it.
        this.healWind.gameObject.SetActive(false);
        return this.healWind;
    }

    internal IceWall GetIceWall()
    {
        IceWall w = this.iceWallPool.Take();
        if (w == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/IceWizardSpecial");
            w = obj.GetComponent<IceWall>();
        }
        return w;
    }

    internal LionDance GetLionDance()
    {
        LionDance l = this.lionDancePool.Take();
        if (l == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/FireWizardSpecial");
            l = obj.GetComponent<LionDance>();
        }
        return l;
    }

    internal Laser GetLaser()
    {
        Laser l = this.laserPool.Take();
        if (l == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/Laser");
            l = obj.GetComponent<Laser>();
        }
        return l;
    }

    internal AxeBlast GetAxeBlast()
    {
        AxeBlast a = this.axeBlastPool.Take();
        if (a == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/AxeBlast");
            a = obj.GetComponent<AxeBlast>();
        }
        return a;
    }

    internal DropCrystal GetDropCrystal()
    {
        DropCrystal c = this.crystalPool.Take();
        if (c == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("DropCrystal");
            c = obj.GetComponent<DropCrystal>();
        }
        return c;
    }

    internal LaserBlast GetLaserBlast()
    {
        LaserBlast lb = this.laserBlastPool.Take();
        if (lb == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/LaserBlast");
            lb = obj.GetComponent<LaserBlast>();
        }
        return lb;
    }

    internal PrincessAttack GetPrincessAttack()
    {
        PrincessAttack atk = this.princessAttackPool.Take();
        if (atk == null)
        {
            GameObject obj = ParticlePoolManager.CreateObject("Character/PrincessAttack");
            atk = obj.GetComponent<PrincessAttack>();
        }
        return atk;
    }

    /// <summary>
    /// Places the hit effect and switches it on. The caller gets no reference, so the object can
    /// only go back to fireHitPool through Add(FireSpecialHit).
    /// </summary>
    internal void ShowFireHit(Vector2 pos)
    {
        FireSpecialHit s = this.fireHitPool.Take();
        if (s == null)
        {
            GameObject o = ParticlePoolManager.CreateObject("Character/FireSpecialHit");
            s = o.GetComponent <FireSpecialHit>();
        }
        s.Position = pos;
        s.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the single army animation at pos for time seconds, counting time down each frame with
    /// Time.deltaTime.
    /// </summary>
    private IEnumerator ShowArmyFX(Vector2 pos, int anim, float time)
    {
        if (this.armyFXTransform != null)
        {
            // If it is already showing, it is moved, its animation restarts and its timer is
            // reset, and this coroutine ends. The coroutine still counting keeps it visible
            // longer. Example: a level-up is shown and a retire is called 0.2 s later; the timer
            // goes back to 0.3, so the object is hidden about 0.5 s after the first call.
            if (this.armyFXTransform.gameObject.activeSelf)
            {
                this.armyFXTransform.position = pos;
                this.armyFXAnimator.Play(anim);
                this.armyFXTime = time;
                yield break;
            }
            else
                this.armyFXTransform.gameObject.SetActive(true);
        }
        else
        {
            GameObject o = ParticlePoolManager.CreateObject("Character/GlobalAnimation");
            this.armyFXTransform = o.GetComponent<Transform>();
            this.armyFXAnimator = o.GetComponent<Animator>();
            o.SetActive(true);
        }
        this.armyFXTransform.position = pos;
        this.armyFXAnimator.Play(anim);
        this.armyFXTime = time;
        // Reads the shared field on every frame, so a reset made by another call lengthens this
        // loop.
        while (this.armyFXTime > 0)
        {
            this.armyFXTime -= Time.deltaTime;
            yield return null;
        }
        this.armyFXTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Takes a pooled enemy animation, plays it at pos, waits time seconds, then switches it off
    /// and puts it back in enemyGlobalFXPool for the next call.
    /// </summary>
    private IEnumerator ShowEnemyFX(Vector2 pos, int anim, float time)
    {
        Transform enemyFXTransform = this.enemyGlobalFXPool.Take();
        if (enemyFXTransform == null)
        {
            GameObject o = ParticlePoolManager.CreateObject("Enemy/EnemyGlobalAnimation");
            enemyFXTransform = o.GetComponent<Transform>();
        }
        enemyFXTransform.position = pos;
        enemyFXTransform.GetComponent<Animator>().Play(anim);
        enemyFXTransform.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        enemyFXTransform.gameObject.SetActive(false);
        this.enemyGlobalFXPool.Put(enemyFXTransform);
    }

    internal void ShowMjolnirFX(Vector2 pos)
    {
        // The coroutine runs on the GameManager, so it only advances while that object is running
        // coroutines.
        Singleton<GameManager>.Instance.StartCoroutine(this.ShowEnemyFX(pos, this.mjolnirFXAnim, 0.3f));
    }

    internal void ShowLevelUp(Vector2 pos)
    {
        Singleton<GameManager>.Instance.StartCoroutine(this.ShowArmyFX(pos, levelUpAnim, 0.3f));
    }

    internal void ShowRetire(Vector2 pos)
    {
        Singleton<GameManager>.Instance.StartCoroutine(this.ShowArmyFX(pos, retireAnim, 0.3f));
    }

    /// <summary>
    /// Adds the "Particles/" prefix to every prefab path, e.g. "Character/Laser" becomes
    /// "Particles/Character/Laser".
    /// </summary>
    private static GameObject CreateObject(string prefabName)
    {
        return GameManager.CreateObject("Particles/" + prefabName);
    }
}
