/*
 * Defines the Warrior tier of the sword unit. Shared stats, the animator and the collider centre
 * are loaded once for the class, and each instance copies them and builds per-level tables of
 * prices, labels, button sprites and click handlers. Table rows are indexed by unit level and
 * columns by the three action buttons. The Barbarian button swaps the unit for a BarbarianClass
 * once the gold is spent, unless GameManager.MaxJob is 4, which turns it into a Max button that
 * only closes the window.
 */
using UnityEngine;

public class WarriorClass : SwordsmanClass {
	
	internal const int PRICE = 350;
	private static RuntimeAnimatorController animatorController;
	private static readonly Vector2 COLLIDER_CENTER;
	
	private static readonly Status[] STATUS;
	private static readonly string[][] SPRITE_NAMES;
	
	public WarriorClass(Army swordsman, Vector2 basePos, bool hasAttack) : base(swordsman, basePos, hasAttack) {
		isArea = true;
		attackSFX = "WarriorAttack";
	}
	
	static WarriorClass() {
		animatorController = (RuntimeAnimatorController)Resources.Load("Sprites/Character/Warrior/Warrior");
		COLLIDER_CENTER = new Vector2(1.05f, 0.45f);
		
		SPRITE_NAMES = new string[][] {
			new string[]{"btnUpgrade", "btnHealUnit", "btnSales"},
			new string[]{"btnBarbarian", "btnHealUnit", "btnSales"}
		};
		
		// Row 0 holds the base stats and row 1 the upgraded stats; the first-row upgrade preview
		// shows row 1.
		STATUS = new Status[2];
		
		STATUS[0].baseHP = 275;
		STATUS[0].attackPower = 50;
		STATUS[0].defense = 7;
		STATUS[0].speed = 2.4f;
		STATUS[0].attackDelay = 2.0f;
		
		STATUS[1].baseHP = 300;
		STATUS[1].attackPower = 60;
		STATUS[1].defense = 9;
		STATUS[1].speed = 2.8f;
		STATUS[1].attackDelay = 1.5f;
	}
	
	internal static Status BaseStatus {
		get {
			// Status elements are written without being constructed, so Status is a value type
			// here and s is a copy; STATUS itself is never changed. Example with all three mods at
			// 1.1: HP CeilToInt(302.5) = 303, attack (int)55.0 = 55, defense (int)7.7 = 7.
			Status s = STATUS[0];
			s.baseHP = Mathf.CeilToInt(s.baseHP * healthMod);
			s.attackPower = (int)(s.attackPower * attackMod);
			s.defense = (int)(s.defense * defenseMod);
			return s;
		}
	}
	
	internal override int Price {
		get { return PRICE; }
	}
	
	protected override string[][] SpriteNames {
		get { return SPRITE_NAMES; }
	}
	
	protected override void Init(Army swordsman) {
		Title = "Warrior";
		
		// This is a per-instance copy, so later changes to stat do not touch the shared STATUS
		// table.
		stat = new Status[STATUS.Length];
		for (int i = 0; i < stat.Length; i++) {
			stat[i] = STATUS[i];
		}
		unitAnimator.runtimeAnimatorController = animatorController;
		unit.GetComponent<BoxCollider2D>().center = COLLIDER_CENTER;
		
		
		// Heal costs half the upgrade price at the first level, which is 100 gold, and the full
		// 200 at the second level; retiring costs 262 at both levels.
		int upCost = 200;
		int retireCost = 262;
		prices = new int[][] {
			new int[]{upCost, (int)(0.5f * upCost), retireCost},
			new int[]{700, upCost, retireCost}
		};
		
		labelTexts = new string[][] {
			new string[]{"Upgrade", "Heal", "Retire"},
			new string[]{"Barbarian", "Heal", "Retire"}
		};
		
		handlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] {
				TryUpgradeClass, TryHeal, Retire
			},
			new GameButton.OnActionEvent[] {
				TryUpgradeBarbarian, TryHeal, Retire
			}
		};
		
		confirmHandlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] {
				delegate {
					// The preview for the first-row upgrade shows this class's own stat[1] row
					// with an empty trait line.
					Status levelStat = stat[1];
					boxClassInfo.SetInfo(levelStat, BoxClassInfo.ClassInfo.OTHER);
					boxClassInfo.ShowOnActionWindow();
				},
				null, null
			},
			new GameButton.OnActionEvent[] {
				delegate {
					// The preview for the Barbarian upgrade uses BarbarianClass.BaseStatus with
					// the WARRIOR trait line, "Area Damage".
					Status barbarianStat = BarbarianClass.BaseStatus;
					boxClassInfo.SetInfo(barbarianStat, BoxClassInfo.ClassInfo.WARRIOR);
					boxClassInfo.ShowOnActionWindow();
				},
				null, null
			}
		};
		
		// SPRITE_NAMES is static, so this write changes the button sprite for every Warrior. The
		// else branch writes the Barbarian values back, so a locked sprite set by an earlier Init
		// does not persist.
		if (Singleton<GameManager>.Instance.MaxJob == 4) {
			prices[1][0] = -1;
			labelTexts[1][0] = "Max";
			handlers[1][0] = CloseActionWindow;
			
			SPRITE_NAMES[1][0] = "btnBuletLocked";
		}
		else {
			prices[1][0] = 700;
			labelTexts[1][0] = "Barbarian";
			handlers[1][0] = TryUpgradeBarbarian;
			SPRITE_NAMES[1][0] = "btnBarbarian";
		}
	}
	
	void TryUpgradeBarbarian() {
		CloseActionWindow();
		// The price is read from the row given by MaxLevel, not from the current level. On success
		// the new class takes over the same unit through NotifyClassChanged.
		if (UseMoney(prices[MaxLevel][0])) {
			BarbarianClass barbarian = new BarbarianClass(unit, basePos, hasAttack);
			
			unit.NotifyClassChanged(barbarian);
			
			PersonalManager pd = PersonalManager.Instance;
			// Entry 14 is recorded as hired only the first time.
			if (!pd.IsArmyHired(14)) {
				pd.SetArmyHired(14);
			}
		}
		else {
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.Show("Not enough gold", 1f);
		}
	}
	
	protected void TryHeal() {
		CloseActionWindow();
		
		// The cost comes from column 1 of the current level's row, and Heal runs only after the
		// gold is taken.
		if (UseMoney(prices[level][1])) {
			Heal();
		}
		else {
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.Show("Not enough gold", 1f);
		}
	}
}
