/*
 * Defines the first fire mage class a unit can hold. Static tables hold per-level stats, cast
 * times and button sprites. Init copies them into the instance and builds parallel rows of prices,
 * labels, tap handlers and confirm previews, with one row per level and one column per action
 * button. Tapping the unit shows a heal countdown on the heal button while one is active. Buying
 * the class change in row 1 creates a FireWizardClass for the same unit and tower, notifies the
 * unit, destroys this instance and marks army 9 hired.
 */
using UnityEngine;

using GameEnum;

public class FireMageClass : MageClass {
  
  #region Constants
  internal const int PRICE = 550;
  #endregion
  
  #region Static Variables
  private static RuntimeAnimatorController animatorController;
  
  private static readonly Status[] STATUS;
  private static readonly float[] CAST_TIME;
  private static readonly string[][] SPRITE_NAMES;
  #endregion
  
  #region Member Variables
  protected bool delayHeal;
  protected int healDelayLeft;
  #endregion
  
  static FireMageClass() {
    animatorController =
        (RuntimeAnimatorController)Resources.Load(
            "Sprites/Character/FireMage/FireMage"
        );
    
    CAST_TIME = new float[] {
      4.0f, 4.0f
    };
    
    SPRITE_NAMES = new string[][] {
      new string[] {
        "btnUpgrade", "btnHealUnit", "btnSales"
      },
      new string[] {
        "btnBattleMage", "btnHealUnit", "btnSales"
      }
    };
    
    // Status is a value type, since fields of the fresh array elements are set in place;
    // BaseStatus and Init copy an element rather than share it.
    STATUS = new Status[2];
    {
      STATUS[0].baseHP = 150;
      STATUS[0].attackPower = 45;
      STATUS[0].defense = 5;
      STATUS[0].attackDelay = 1.0f;
      STATUS[0].element = AttackType.FIRE;
      
      STATUS[1].baseHP = 175;
      STATUS[1].attackPower = 55;
      STATUS[1].defense = 5;
      STATUS[1].attackDelay = 1.0f;
      STATUS[1].element = AttackType.FIRE;
    }
  }
  
  public FireMageClass(Army mage, Tower t)
      : base(mage, t) {}
      
  #region Getter / Setter
  internal static Status BaseStatus {
    get {
      // Copies the level-0 stats and scales only attackPower by attackMod, truncating; e.g. with
      // attackMod 1.5, 45 becomes 67.
      Status baseStat = STATUS[0];
      baseStat.attackPower =
          (int)(baseStat.attackPower * attackMod);
      return baseStat;
    }
  }
  
  internal override int Price {
    get { return PRICE; }
  }
  
  protected override string[][] SpriteNames {
    get { return SPRITE_NAMES; }
  }
  #endregion
  
  protected override void Init(Army mage) {
    magicAttackSFX = "FireAttack";
    
    Title = "Fire Mage";
    
    level = 0;
    // Each level is copied element by element, so later changes to this instance's stat leave the
    // static table untouched.
    stat = new Status[STATUS.Length];
    for (int i = 0; i < stat.Length; i++) {
      stat[i] = STATUS[i];
    }
    
    castTime = CAST_TIME;
    unitAnimator.runtimeAnimatorController = animatorController;
    
    int upgradePrice = 350;
    int retirePrice  = 412;
    // Columns are upgrade, heal and retire. Heal at level 0 is (int)(0.5f * 350) = 175. The row-1
    // class-change price is written again below.
    prices = new int[][] {
      new int[] {
        upgradePrice, (int)(0.5f * upgradePrice), retirePrice
      },
      new int[] {
        950, upgradePrice, retirePrice
      }
    };
    
    labelTexts = new string[][] {
      new string[] {
        "Upgrade", "Heal", "Retire"
      },
      new string[] {
        "Fire Wizard", "Heal", "Retire"
      }
    };
    
    handlers = new GameButton.OnActionEvent[][] {
      new GameButton.OnActionEvent[] {
        TryUpgradeClass, TryHeal, Retire
      },
      new GameButton.OnActionEvent[] {
        TryUpgradeFireWizard, TryHeal, Retire
      }
    };
    
    // Only the first button has a confirm step: row 0 previews stat[1], row 1 previews
    // FireWizardClass.BaseStatus.
    confirmHandlers = new GameButton.OnActionEvent[][] {
      new GameButton.OnActionEvent[] {
        () => {
          // Get next level's stats
          Status levelStat = stat[1];
          boxClassInfo.SetInfo(
              levelStat, BoxClassInfo.ClassInfo.OTHER
          );
          boxClassInfo.ShowOnActionWindow();
        }, null, null
      },
      new GameButton.OnActionEvent[] {
        () => {
          // Get next class's stats
          Status levelStat = FireWizardClass.BaseStatus;
          boxClassInfo.SetInfo(
              levelStat, BoxClassInfo.ClassInfo.OTHER
          );
          boxClassInfo.ShowOnActionWindow();
        }, null, null
      }
    };
    
    // Need to check curr max job
    if (GameManager.Instance.MaxJob == 4) {
      // SPRITE_NAMES is static and shared by every FireMageClass, so both branches write the
      // class-change slot, which undoes a lock left by an earlier Init. With MaxJob 4 the slot
      // gets price -1, label Max and a handler that only hides the UI.
      prices[1][0] = -1;
      labelTexts[1][0] = "Max";
      handlers[1][0] = HideAllPlayUI;
      SPRITE_NAMES[1][0] = "btnBuletLocked";
    }
    else {
      prices[1][0] = 950;
      labelTexts[1][0] = "Fire Wizard";
      handlers[1][0] = TryUpgradeFireWizard;
      SPRITE_NAMES[1][0] = "btnBattleMage";
    }
  }
  
  protected override GameObject CreateMagicAttackParticle() {
    return (GameObject)UnityEngine.Object.Instantiate(
        Resources.Load("Prefabs/Particles/Character/FireMageAttack")
    );
  }
  
  private void TryUpgradeFireWizard() {
    HideAllPlayUI();
    // prices[MaxLevel][0] is the class-change entry set in Init, 950 unless locked. Coroutines on
    // the unit are stopped before the new class is attached and this one is destroyed.
    if (UseMoney(prices[MaxLevel][0])) {
      unit.StopAllCoroutines();
      
      FireWizardClass mageClass = new FireWizardClass(unit, assignedTower);
      unit.NotifyClassChanged(mageClass);
      Destroy();
      
      // Unlock next unit
      PersonalManager personalMgr = PersonalManager.Instance;
      if (!personalMgr.IsArmyHired(9)) {
        personalMgr.SetArmyHired(9);
      }
    }
    else {
      SoundManager.Instance.PlaySFX("Failed");
      NotificationBox.Instance.Show("Not enough gold", 1.0f);
    }
  }
  
  override internal void OnTap(TouchEvent ev) {
    base.OnTap(ev);
    // While a heal countdown is active, the heal button (column 1 of this class's three) loses its
    // confirm and shows the remaining seconds.
    if (delayHeal) {
      const int index = 1;
      actionWindow.RemoveConfirm(
          3, index
      );
      
      ShowDelay(index);
      SetDelayText(index, healDelayLeft);
    }
  }
  
  protected void TryHeal() {
    HideAllPlayUI();
    // Charges the heal column of the current level's row: 175 at level 0, 350 at level 1. Nothing
    // is healed if payment fails.
    if (UseMoney(prices[level][1])) {
      Heal();
    }
    else {
      SoundManager.Instance.PlaySFX("Failed");
      NotificationBox.Instance.Show("Not enough gold", 1.0f);
    }
  }
}
