/*
 * Defines the ice wizard class derived from WaterMageClass. Static tables supply two levels of ICE
 * stats, cast times, a 45 s skill cooldown and four-button sprites. Init builds per-level rows of
 * prices, labels, handlers and confirm previews whose last column is Ice Wall. Ice Wall is cast in
 * two steps: the button installs SummonIceWall as the game tap handler and shows a prompt, and the
 * next tap supplies the x where StartSummonIceWall drops a pooled wall after a 0.4 s chant. The
 * cooldown starts only then, kept in delayIceWall and iceWallDelayLeft, which OnTap and the paid
 * bypass also read and reset.
 */
using System.Collections;

using UnityEngine;

using GameEnum;

public class IceWizardClass : WaterMageClass {
  
  #region Constants
  internal const int PRICE = 1250;
  private const int  DIAMOND_COST = 1000;
  #endregion
  
  #region Static Variables
  private static RuntimeAnimatorController animatorController;
  
  private static readonly int chantSpecialAnim;
  
  private static readonly Status[] STATUS;
  private static readonly float[] CAST_TIME;
  private static readonly int[]   DELAY_SKILL;
  private static readonly string[][] SPRITE_NAMES;
  #endregion
  
  #region Member Variables
  private bool delayIceWall;
  private int  iceWallDelayLeft;
  #endregion
  
  static IceWizardClass() {
    animatorController =
        (RuntimeAnimatorController)Resources.Load(
          "Sprites/Character/IceWizard/IceWizard"
        );
    
    chantSpecialAnim =
        Animator.StringToHash("ChantSpecialAnimation");
    
    CAST_TIME = new float[] {
      3.0f, 3.0f
    };
    
    DELAY_SKILL = new int[] {
      45, 45
    };
    
    SPRITE_NAMES = new string[][] {
      new string[] {
        "btnUpgrade", "btnHealUnit", "btnSales", "btnSpecialIceMage"
      },
      new string[] {
        "btnBuletLocked", "btnHealUnit", "btnSales", "btnSpecialIceMage"
      }
    };
    
    STATUS = new Status[2];
    {
      STATUS[0].baseHP = 225;
      STATUS[0].attackPower = 70;
      STATUS[0].defense = 8;
      STATUS[0].attackDelay = 0.6f;
      STATUS[0].element = AttackType.ICE;
      
      STATUS[1].baseHP = 250;
      STATUS[1].attackPower = 80;
      STATUS[1].defense = 9;
      STATUS[1].attackDelay = 0.6f;
      STATUS[1].element = AttackType.ICE;
    }
  }
  
  public IceWizardClass(Army mage, Tower t)
      : base(mage, t) {}
      
  #region Getter / Setter
  /// <summary>
  /// Returns a copy of the level-0 stats with attackPower scaled by attackMod and truncated; e.g.
  /// attackMod 1.5 turns 70 into 105.
  /// </summary>
  internal static Status BaseStatus {
    get {
      Status baseStat = STATUS[0];
      baseStat.attackPower =
          (int)(baseStat.attackPower * attackMod);
      return baseStat;
    }
  }
  
  internal override int Price {
    get { return PRICE; }
  }
  
  /// <summary>
  /// Same suffix rule as the fire wizard: " - Lv. 1" at level 0 below MaxLevel, " - MAX" at
  /// MaxLevel.
  /// </summary>
  public override string Title {
    get { return title + " - " + (level == MaxLevel ? 
                                  "MAX" : "Lv. " + (level + 1)
                                 ); }
    protected set { base.Title = value; }
  }
  
  protected override string[][] SpriteNames {
    get { return SPRITE_NAMES; }
  }
  #endregion
  
  /// <summary>
  /// Does not call base.Init; every table is built here with four columns, and Title is set to "Ice
  /// Mage".
  /// </summary>
  protected override void Init(Army mage) {
    unitAnimator.runtimeAnimatorController = animatorController;
    
    Title = "Ice Mage";
    level = 0;
    stat = new Status[STATUS.Length];
    for (int i = 0; i < stat.Length; i++) {
      stat[i] = STATUS[i];
    }
    
    castTime = CAST_TIME;
    
    int upgradePrice = 1000;
    int retirePrice  = 937;
    // Heal is (int)(0.5f * 1000) = 500 at level 0 and 1000 at level 1. -1 marks the max-level
    // upgrade slot.
    prices = new int[][] {
      new int[] {
        upgradePrice, (int)(0.5f * upgradePrice), retirePrice, 0
      },
      new int[] {
        -1, upgradePrice, retirePrice, 0
      }
    };
    
    labelTexts = new string[][] {
      new string[] {
        "Upgrade", "Heal", "Retire", "Ice Wall"
      },
      new string[] {
        "Max", "Heal", "Retire", "Ice Wall"
      }
    };
    
    handlers = new GameButton.OnActionEvent[][] {
      new GameButton.OnActionEvent[] {
        TryUpgradeClass, TryHeal, Retire, TryIceWall
      },
      new GameButton.OnActionEvent[] {
        HideAllPlayUI, TryHeal, Retire, TryIceWall
      }
    };
    
    confirmHandlers = new GameButton.OnActionEvent[][] {
      new GameButton.OnActionEvent[] {
        () => {
          // Get next level's stats
          Status levelStat = stat[1];
          boxClassInfo.SetInfo(
              levelStat, BoxClassInfo.ClassInfo.OTHER
          );
          boxClassInfo.ShowOnActionWindow();
        }, null, null, null
      },
      new GameButton.OnActionEvent[4]
    };
    
    // Both branches write column 3 of the shared static SPRITE_NAMES, so a lock set by an earlier
    // instance does not persist. MaxJob 5 locks Ice Wall.
    if (GameManager.Instance.MaxJob == 5) {
      prices[0][3] = -1;
      prices[1][3] = -1;
      
      labelTexts[0][3] = "Locked";
      labelTexts[1][3] = "Locked";
      
      handlers[0][3] = HideAllPlayUI;
      handlers[1][3] = HideAllPlayUI;
      
      SPRITE_NAMES[0][3] = "btnBuletLocked";
      SPRITE_NAMES[1][3] = "btnBuletLocked";
    }
    else {
      prices[0][3] = 0;
      prices[1][3] = 0;
      
      labelTexts[0][3] = "Ice Wall";
      labelTexts[1][3] = "Ice Wall";
      
      handlers[0][3] = TryIceWall;
      handlers[1][3] = TryIceWall;
      
      SPRITE_NAMES[0][3] = "btnSpecialIceMage";
      SPRITE_NAMES[1][3] = "btnSpecialIceMage";
    }
  }
  
  protected override GameObject CreateMagicAttackParticle() {
    return (GameObject)UnityEngine.Object.Instantiate(
        Resources.Load(
            "Prefabs/Particles/Character/IceWizardAttack"
        )
    );
  }
  
  override internal void OnTap(TouchEvent ev) {
    base.OnTap(ev);
    if (delayIceWall) {
      const int index = 3;
      actionWindow.RemoveConfirm(
          4, index
      );
      
      ShowDelay(index);
      SetDelayText(index, iceWallDelayLeft);
    }
  }
  
  private void TryIceWall() {
    HideAllPlayUI();
    
    // During the cooldown the paid bypass is offered. Otherwise the next field tap picks the
    // location, and no cooldown starts until that tap.
    if (delayIceWall) {
      unit.StartCoroutine(TryBypassIceWall());
    }
    else {
      // SummonIceWall hides this prompt explicitly once a location is tapped.
      NotificationBox.Instance.Show(
          "Select location to summon Ice Wall", 0.0f
      );
      
      GameManager.Instance.SetGameTapHandler(SummonIceWall);
      unit.StopAllCoroutines();
    }
  }

  /// <summary>
  /// The tap handler is removed before the cast starts, so one button press summons one wall. Only
  /// pos.x is used.
  /// </summary>
  private void SummonIceWall(Vector2 pos) {
    NotificationBox.Instance.Hide();
    GameManager.Instance.RemoveGameTapHandler();
    
    unit.StopAllCoroutines();
    unit.StartCoroutine(StartSummonIceWall(pos.x));
  }
  
  private IEnumerator StartSummonIceWall(float x) {
    idle = false;
    attacking = true;
    
    unit.StartCoroutine(CountIceWallDelay());
    unitAnimator.Play(chantSpecialAnim);
    yield return new WaitForSeconds(0.4f);
    
    GameManager.Instance.OnIceWall();
    
    IceWall iceWall =
        ParticlePoolManager.Instance.GetIceWall();
    // The wall takes the unscaled current attack: 70 at level 0, 80 at level 1.
    iceWall.SetAttr(
        unit, stat[level].attackPower
    );
    
    // x comes from the tap, and y is fixed at 8.0 whatever point was tapped.
    iceWall.Position = new Vector3(x, 8.0f);
    iceWall.gameObject.SetActive(true);
    
    attacking = false;
    idle = true;
    
    Idle();
    attackDelayLeft = stat[level].attackDelay;
    
    yield break;
  }

  /// <summary>
  /// Same countdown as Lion Dance: the button reads 45 down to 1, one second apart, then the flag
  /// and the button delay are cleared.
  /// </summary>
  private IEnumerator CountIceWallDelay() {
    const int index = 3;
    ShowDelay(index);
    
    delayIceWall = true;
    iceWallDelayLeft = DELAY_SKILL[level];
    
    do {
      SetDelayText(index, iceWallDelayLeft);

      yield return new WaitForSeconds(1.0f);
      iceWallDelayLeft--;        
    } while (iceWallDelayLeft > 0);
    
    iceWallDelayLeft = 0;
    delayIceWall = false;

    RemoveDelay(index);
  }
  
  /// <summary>
  /// Works like the Lion Dance bypass: the offer is skipped in the tutorial, and the game stays
  /// paused while the popup is showing.
  /// </summary>
  private IEnumerator TryBypassIceWall() {
    var tutorial = GameManager.Tutorial;
    if (!tutorial) {
      GameManager gameManager = GameManager.Instance;
      gameManager.Pause(false);
      
      PopupBuyMenu popupBuy = GameManager.PopupBuy;
      popupBuy.OfferCast("Ice Wall", DIAMOND_COST);
      
      while (popupBuy.Showing) {
        yield return null;
      }
      
      gameManager.Resume();
      
      // Clearing the cooldown before calling TryIceWall makes it prompt for a location instead of
      // opening the offer again.
      if (popupBuy.Success) {
        iceWallDelayLeft = 0;
        delayIceWall = false;
        RemoveDelay(3);
        
        TryIceWall();
        yield break;
      }
    }
    
    SoundManager.Instance.PlaySFX("Failed");
    NotificationBox.Instance.ShowSkillDelay("Ice Wall");
  }
}
