/*
 * Defines the fire wizard class a fire mage changes into. It keeps FireMageClass's heal handling
 * but replaces stats, cast times, sprites and prices with four-button rows whose last column is
 * the Lion Dance skill. A cast plays a chant, waits 0.4 s, then fires three pooled projectiles
 * that spread one unit apart in y and fly along x. A separate coroutine counts the skill's
 * cooldown on the button. During the cooldown, pressing the skill opens a paid offer at
 * DIAMOND_COST; if it succeeds, the cooldown is cleared and the skill casts at once.
 * delayLionDance and lionDanceDelayLeft are the state shared by the countdown, OnTap and the
 * bypass.
 */
using System.Collections;

using UnityEngine;

using GameEnum;

public class FireWizardClass : FireMageClass {
  
  #region Constants
  internal const int PRICE = 950;
  private const int  DIAMOND_COST = 1000;
  #endregion
  
  #region Static Variables
  private static RuntimeAnimatorController animatorController;
  
  /// <summary>
  /// Hashed once so every cast can play the animation by integer id.
  /// </summary>
  private static readonly int chantSpecialAnim;
  
  private static readonly Status[] STATUS;
  private static readonly float[] CAST_TIME;
  private static readonly int[]   DELAY_SKILL;
  private static readonly string[][] SPRITE_NAMES;
  #endregion
  
  #region Member Variables
  private bool delayLionDance;
  private int  lionDanceDelayLeft;
  #endregion
  
  static FireWizardClass() {
    animatorController =
        (RuntimeAnimatorController)Resources.Load(
            "Sprites/Character/FireWizard/FireWizard"
        );
    
    chantSpecialAnim =
        Animator.StringToHash("ChantSpecialAnimation");
    
    CAST_TIME = new float[] {
      3.0f, 3.0f
    };
    
    // Cooldown per level in whole seconds, counted down one per second by CountLionDanceDelay.
    DELAY_SKILL = new int[] {
      45, 45
    };
    
    SPRITE_NAMES = new string[][] {
      new string[] {
        "btnUpgrade", "btnHealUnit", "btnSales", "btnSpecialBattleMage"
      },
      new string[] {
        "btnBuletLocked", "btnHealUnit", "btnSales", "btnSpecialBattleMage"
      }
    };
    
    STATUS = new Status[2];
    {
      STATUS[0].baseHP = 200;
      STATUS[0].attackPower = 60;
      STATUS[0].defense = 6;
      STATUS[0].attackDelay = 0.7f;
      STATUS[0].element = AttackType.FIRE;
      
      STATUS[1].baseHP = 225;
      STATUS[1].attackPower = 75;
      STATUS[1].defense = 7;
      STATUS[1].attackDelay = 0.7f;
      STATUS[1].element = AttackType.FIRE;
    }
  }

  public FireWizardClass(Army mage, Tower t)
      : base(mage, t) {}
      
  #region Getter / Setter
  internal override int Price {
    get { return PRICE; }
  }
  
  /// <summary>
  /// The getter appends a level suffix to title: " - Lv. " plus level + 1 below MaxLevel, e.g. " -
  /// Lv. 1" at level 0, or " - MAX" at MaxLevel.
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
  
  internal static Status BaseStatus {
    get {
      Status baseStat = STATUS[0];
      baseStat.attackPower =
          (int)(baseStat.attackPower * attackMod);
      return baseStat;
    }
  }
  #endregion
  
  /// <summary>
  /// Does not call base.Init, so every table is rebuilt here with four columns.
  /// </summary>
  protected override void Init(Army mage) {
    unitAnimator.runtimeAnimatorController = animatorController;
    
    Title = "Fire Wizard";
    level = 0;
    stat = new Status[STATUS.Length];
    for (int i = 0; i < stat.Length; i++) {
      stat[i] = STATUS[i];
    }
    
    castTime = CAST_TIME;
    
    int upgradePrice = 650;
    int retirePrice  = 712;
    // Heal is (int)(0.5f * 650) = 325 at level 0 and 650 at level 1. -1 marks the max-level
    // upgrade slot, and column 3 is written again below.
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
        "Upgrade", "Heal", "Retire", "Lion Dance"
      },
      new string[] {
        "Max", "Heal", "Retire", "Lion Dance"
      }
    };
    
    handlers = new GameButton.OnActionEvent[][] {
      new GameButton.OnActionEvent[] {
        TryUpgradeClass, TryHeal, Retire, TryLionDance
      },
      new GameButton.OnActionEvent[] {
        HideAllPlayUI, TryHeal, Retire, TryLionDance
      }
    };
    
    // Only the level-0 upgrade button has a confirm preview (stat[1]); the level-1 row is four
    // nulls.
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
    
    // Column 3 is written in both branches because SPRITE_NAMES is static and shared. MaxJob 5
    // locks Lion Dance with price -1, label Locked and a handler that only hides the UI.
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
      
      labelTexts[0][3] = "Lion Dance";
      labelTexts[1][3] = "Lion Dance";
      
      handlers[0][3] = TryLionDance;
      handlers[1][3] = TryLionDance;
      
      SPRITE_NAMES[0][3] = "btnSpecialBattleMage";
      SPRITE_NAMES[1][3] = "btnSpecialBattleMage";
    }
  }
  
  protected override GameObject CreateMagicAttackParticle() {
    return (GameObject)UnityEngine.Object.Instantiate(
        Resources.Load(
            "Prefabs/Particles/Character/FireWizardAttack"
        )
    );
  }

  override internal void OnTap(TouchEvent ev) {
    base.OnTap(ev);
    if (delayLionDance) {
      const int index = 3;
      actionWindow.RemoveConfirm(
          4, index
      );
      
      ShowDelay(index);
      SetDelayText(index, lionDanceDelayLeft);
    }
  }
  
  private void TryLionDance() {
    HideAllPlayUI();
    
    // During the cooldown the paid bypass runs as a coroutine. Otherwise other coroutines on the
    // unit are stopped before the cast starts.
    if (delayLionDance) {
      unit.StartCoroutine(TryBypassLionDance());
    }
    else {
      unit.StopAllCoroutines();
      unit.StartCoroutine(StartCastLionDance());
    }
  }
  
  /// <summary>
  /// idle and attacking stay false and true for the whole cast. The cooldown is started as its own
  /// coroutine on the unit, so it keeps counting after this one finishes.
  /// </summary>
  private IEnumerator StartCastLionDance() {
    idle = false;
    attacking = true;
    
    unit.StartCoroutine(CountLionDanceDelay());
    unitAnimator.Play(chantSpecialAnim);
    yield return new WaitForSeconds(0.4f);
    
    GameManager.Instance.OnLionDance();
    
    Vector2 startPos =  unit.Position;
    startPos.x += 0.5f;
    startPos.y += 0.5f;
    
    ParticlePoolManager particleMgr = ParticlePoolManager.Instance;
    // Each projectile deals 1.5 times the current attack, truncated: 60 gives 90 at level 0, and
    // 75 gives 112 at level 1.
    LionDance[] specials = new LionDance[3];
    for (int i = 0; i < specials.Length; i++) {
      specials[i] = particleMgr.GetLionDance();
      
      specials[i].Position = startPos;
      specials[i].SetAttr(
        unit, (int)(stat[level].attackPower * 1.5f), stat[level].element, 0
      );
      specials[i].gameObject.SetActive(true);
    }
    
    // At row 0, specials[0], aimed one unit down in y, is hidden; at row 4, specials[2], aimed one
    // unit up, is hidden. Hidden ones still get the velocity below.
    if (unit.Row == 0) {
      specials[0].gameObject.SetActive(false);
    }
    else if (unit.Row == 4) {
      specials[2].gameObject.SetActive(false);
    }
    
    Vector2 startTargetPos = startPos;
    startTargetPos.x += 1;
    startTargetPos.y -= 1;
    
    // Targets are startPos plus (1,-1), (1,0) and (1,1), in that order.
    Vector2[] targetPos = new Vector2[3];
    for (int i = 0; i < targetPos.Length; i++) {
      targetPos[i] = new Vector2(
          startTargetPos.x, startTargetPos.y
      );
      
      startTargetPos.y += 1;
    }
    
    // adjTime is elapsed time times 5 and reaches 1 at 0.2 s. Vector2.Lerp clamps t to [0,1], so
    // on the last frame, with elapsed time past 0.2, each projectile sits exactly on its target.
    float elapsedTime = 0.0f;
    while (elapsedTime < 0.2f) {
      yield return null;
      elapsedTime += Time.deltaTime;
      
      float adjTime = elapsedTime;
      adjTime *= 5.0f;
      for (int i = 0; i < specials.Length; i++) {
        specials[i].Position = Vector2.Lerp(
            startPos, targetPos[i], adjTime
        );
      }
    }
    
    // After the spread, all three move at (10, 0) along x.
    Vector2 throwSpeed = new Vector2(10.0f, 0.0f);
    for (int i = 0; i < specials.Length; i++) {
      specials[i].Body.velocity = throwSpeed;
    }
    
    idle = true;
    attacking = false;
    
    Idle();
    // attackDelayLeft is reset to the level's attackDelay, 0.7 s, once the cast ends.
    attackDelayLeft = stat[level].attackDelay;
  }
  
  /// <summary>
  /// The do-while shows the value before each one-second wait. Starting from 45, the button reads
  /// 45 down to 1, and the flag clears after about 45 s. It always runs at least one tick.
  /// </summary>
  private IEnumerator CountLionDanceDelay() {
    const int index = 3;
    ShowDelay(index);
    
    delayLionDance = true;
    lionDanceDelayLeft = DELAY_SKILL[level];
    
    do {
      SetDelayText(index, lionDanceDelayLeft);

      yield return new WaitForSeconds(1.0f);
      lionDanceDelayLeft--;        
    } while (lionDanceDelayLeft > 0);
    
    lionDanceDelayLeft = 0;
    delayLionDance = false;
    
    RemoveDelay(index);
  }
  
  /// <summary>
  /// In the tutorial the offer is skipped and the failure message is shown directly. Otherwise the
  /// game is paused while the popup shows, polled every frame, then resumed before Success is read.
  /// </summary>
  private IEnumerator TryBypassLionDance() {
    var tutorial = GameManager.Tutorial;
    if (!tutorial) {
      GameManager gameManager = GameManager.Instance;
      gameManager.Pause(false);
      
      PopupBuyMenu popupBuy = GameManager.PopupBuy;
      popupBuy.OfferCast("Lion Dance", DIAMOND_COST);
      
      while (popupBuy.Showing) {
        yield return null;
      }
      
      gameManager.Resume();
      
      // The cooldown state is cleared first, so the repeated TryLionDance takes the cast branch
      // instead of opening the offer again.
      if (popupBuy.Success) {
        lionDanceDelayLeft = 0;
        delayLionDance = false;
        RemoveDelay(3);
        
        TryLionDance();
        yield break;
      }
    }
    
    // Reached in the tutorial, or when the purchase does not succeed.
    SoundManager.Instance.PlaySFX("Failed");
    NotificationBox.Instance.ShowSkillDelay("Lion Dance");
  }
}
