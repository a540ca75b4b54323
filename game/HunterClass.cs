/*
 * Hunter promotion of the archer, keeping ArcherClass targeting and shooting but with a 0.6 s
 * attack delay, shorter aim at level 1 and six pooled arrows. Its action window has a paid heal
 * beside upgrade and retire, and row 1 offers the Ranger promotion unless MaxJob is 4. After the
 * base tap handling, OnTap can swap the heal button's confirm for a countdown while delayHeal is
 * set.
 */
using UnityEngine;


public class HunterClass : ArcherClass {

	const int MAX_LEVEL = 1;
	internal const int PRICE = 450;

	static RuntimeAnimatorController animatorController;
	static readonly Status[] STATUS;
	/// <summary>
	/// DoAttack waits 1 s at level 0 and 0.8 s after upgrading.
	/// </summary>
	static readonly float[] AIM_TIME = new float[] { 1f, 0.8f };
	static private readonly string[][] SPRITE_NAMES = new string[][] {
		new string[] { "btnUpgrade", "btnHealUnit", "btnSales" },
		new string[] { "btnRanger", "btnHealUnit", "btnSales" }
	};

	/// <summary>
	/// While delayHeal is set, tapping replaces the heal confirm on button 1 with a countdown of
	/// healDelayLeft.
	/// </summary>
	protected bool delayHeal;
	protected int healDelayLeft;

	/// <summary>
	/// Scaled with the archer modifiers, as the chained ArcherClass constructor scales stat.
	/// </summary>
	internal static Status BaseStatus {
		get {
			Status s = STATUS [0];
			s.attackPower = (int)(s.attackPower * ArcherClass.attackMod);
			s.defense = (int)(s.defense * ArcherClass.defenseMod);

			return s;
		}
	}
	internal override int Price {
		get { return PRICE; }
	}
	protected override string[][] SpriteNames {
		get { return SPRITE_NAMES; }
	}

	static HunterClass() {
		animatorController = LoadAnimator ("Hunter/Hunter");

		STATUS = new Status[2];
		STATUS[0].baseHP = 200;
		STATUS[0].attackPower = 14;
		STATUS[0].defense = 8;
		// Both rows use 0.6 s, against 1 s for the archer and crossbowman.
		STATUS[0].attackDelay = 0.6f;

		STATUS[1].baseHP = 225;
		STATUS[1].attackPower = 16;
		STATUS[1].defense = 8;
		STATUS[1].attackDelay = 0.6f;
	}
	public HunterClass(Army archer, Tower t) : base(archer, t) {}
	protected override void Init(Army archer) {
		Title = "Hunter";
		level = 0;

		stat = new Status[STATUS.Length];
		for (int i = 0; i < stat.Length; i++) {
			stat[i] = STATUS [i];
		}

		aimTime = AIM_TIME;

		unitAnimator.runtimeAnimatorController = animatorController;

		// Six arrows instead of two; ArcherClass.Destroy loops over the whole array, so all six
		// are removed on promotion.
		arrowObjects = new GameObject[6];
		arrowTransforms = new Transform[6];
		arrowBodies = new Rigidbody2D[6];
		arrows = new Arrow[6];
		for (int i = 0; i < arrowObjects.Length; i++) {
			GameObject go = ArcherClass.CreateArrow ();

			arrowTransforms [i] = go.GetComponent<Transform> ();
			arrowBodies [i] = go.GetComponent<Rigidbody2D> ();
			arrows [i] = go.GetComponent<Arrow> ();

			go.SetActive (false);
			arrowObjects [i] = go;
		}

		// Same costs as the crossbowman: retire 337, heal 125 or 250 by level, promotion 800.
		int costUnitHp = 250;
		int costRetire = (int)(PRICE * 0.75f);
		prices = new int[][] {
			new int[] { costUnitHp, (int)(0.5f * costUnitHp), costRetire },
			new int[] { 800, costUnitHp, costRetire }
		};

		labelTexts = new string[][] {
			new string[] { "Upgrade", "Heal", "Retire" },
			new string[] { "Ranger", "Heal", "Retire" }
		};

		handlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] { new GameButton.OnActionEvent (TryUpgradeClass), new GameButton.OnActionEvent (TryHeal), new GameButton.OnActionEvent (Retire) },
			new GameButton.OnActionEvent[] { 
				new GameButton.OnActionEvent (TryUpgradeRanger), 
				new GameButton.OnActionEvent (TryHeal),
				new GameButton.OnActionEvent (Retire)
			}
		};

		// Heal and Retire have no preview delegate; the Ranger preview uses the RANGER info kind.
		confirmHandlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] { 
				new GameButton.OnActionEvent (delegate() {
					Status s = stat[1];
					boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.OTHER);
					boxClassInfo.ShowOnActionWindow();
				}),
				null, null
			},
			new GameButton.OnActionEvent[] { 
				new GameButton.OnActionEvent (delegate() {
					Status s = RangerClass.BaseStatus;
					boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.RANGER);
					boxClassInfo.ShowOnActionWindow();
				}),
				null, null
			}
		};

		// MaxJob 4 locks the Ranger button; otherwise its entries are restored, including in the
		// shared SPRITE_NAMES.
		if (GameManager.Instance.MaxJob == 4) {
			prices [1] [0] = -1;
			labelTexts [1] [0] = "Max";
			handlers [1] [0] = new GameButton.OnActionEvent (HideAllPlayUI);

			SPRITE_NAMES [1] [0] = "btnBuletLocked";
		} else {
			prices [1] [0] = 800;
			labelTexts [1] [0] = "Ranger";
			handlers [1] [0] = new GameButton.OnActionEvent (TryUpgradeRanger);
			SPRITE_NAMES [1] [0] = "btnRanger";
		}
	}
	void TryUpgradeRanger () {
		HideAllPlayUI ();

		// The price comes from the MaxLevel row; the Ranger is built before Destroy, and hired
		// slot 3 is set only if not yet set.
		if (UseMoney (prices [MaxLevel] [0])) {
			RangerClass nextClass = new RangerClass(unit, assignedTower);
			unit.NotifyClassChanged (nextClass);
			Destroy ();

			PersonalManager pm = PersonalManager.Instance;
			if (!pm.IsArmyHired (3)) {
				pm.SetArmyHired (3);
			}
		} else {
			SoundManager.Instance.PlaySFX ("Failed");
			NotificationBox.Instance.Show ("Not enough gold", 1f); 
		}
	}
	internal override void OnTap(TouchEvent ev) {
		// The base tap handling builds the action window first, so the delay display can override
		// its button 1 afterwards.
		base.OnTap (ev);

		if (delayHeal) {
			// Column 1 is the Heal button in prices, labelTexts and handlers.
			int index = 1;
			actionWindow.RemoveConfirm (3, index);
			ShowDelay (index);
			SetDelayText (index, healDelayLeft);
		}
	}
	protected void TryHeal () {
		HideAllPlayUI ();

		// The heal price follows the current level: 125 at level 0, 250 at level 1.
		if (UseMoney (prices [level] [1])) {
			Heal ();
		} else {
			SoundManager.Instance.PlaySFX ("Failed");
			NotificationBox.Instance.Show ("Not enough gold", 1f);
		}
	}
}
