/*
 * Crossbowman promotion of the archer, reusing ArcherClass targeting, shooting and stat scaling
 * with its own stats, aim times and bow sound. Its action window adds a paid heal beside upgrade
 * and retire, and row 1 offers the Sniper promotion unless MaxJob is 4.
 */
using UnityEngine;

public class CrossbowmanClass : ArcherClass {

	const int MAX_LEVEL = 1;
	internal const int PRICE = 450;

	static RuntimeAnimatorController animatorController;
	static readonly Status[] STATUS;
	/// <summary>
	/// The aim wait in DoAttack is 1.5 s at level 0 and 1 s after the upgrade.
	/// </summary>
	static readonly float[] AIM_TIME = new float[] { 1.5f, 1f };

	static private readonly string[][] SPRITE_NAMES = new string[][] {
		new string[] { "btnUpgrade", "btnHealUnit", "btnSales" },
		new string[] { "btnSniper", "btnHealUnit", "btnSales" }
	};
		
	/// <summary>
	/// Uses the archer modifiers because the chained ArcherClass constructor scales this class's
	/// stat with them, so the preview matches a new unit.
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

	static CrossbowmanClass() {
		animatorController = LoadAnimator ("Crossbowman/Crossbowman");

		STATUS = new Status[2];
		STATUS[0].baseHP = 180;
		STATUS[0].attackPower = 16;
		STATUS[0].defense = 8;
		STATUS[0].attackDelay = 1f;

		STATUS[1].baseHP = 200;
		STATUS[1].attackPower = 18;
		STATUS[1].defense = 9;
		STATUS[1].attackDelay = 1f;
	}
	public CrossbowmanClass(Army archer, Tower t) : base(archer, t) {}
	protected override void Init(Army archer) {
		Title = "Xbowman";
		// DoAttack plays bowSFX, so this replaces the archer's sound.
		bowSFX = "BowgunAttack";
		level = 0;

		stat = new Status[STATUS.Length];
		for (int i = 0; i < stat.Length; i++) {
			stat[i] = STATUS [i];
		}

		aimTime = AIM_TIME;

		unitAnimator.runtimeAnimatorController = animatorController;

		arrowObjects = new GameObject[2];
		arrowTransforms = new Transform[2];
		arrowBodies = new Rigidbody2D[2];
		arrows = new Arrow[2];
		for (int i = 0; i < arrowObjects.Length; i++) {
			GameObject go = ArcherClass.CreateArrow ();

			arrowTransforms [i] = go.GetComponent<Transform> ();
			arrowBodies [i] = go.GetComponent<Rigidbody2D> ();
			arrows [i] = go.GetComponent<Arrow> ();

			go.SetActive (false);
			arrowObjects [i] = go;
		}

		// Retire refunds (int)(450 × 0.75) = 337; heal costs (int)(0.5 × 250) = 125 in row 0 and
		// 250 in row 1, and the Sniper promotion 800.
		int costUnitHp = 250;
		int costRetire = (int)(PRICE * 0.75f);
		prices = new int[][] {
			new int[] { costUnitHp, (int)(0.5f * costUnitHp), costRetire },
			new int[] { 800, costUnitHp, costRetire }
		};

		labelTexts = new string[][] {
			new string[] { "Upgrade", "Heal", "Retire" },
			new string[] { "Sniper", "Heal", "Retire" }
		};

		handlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] { new GameButton.OnActionEvent (TryUpgradeClass), new GameButton.OnActionEvent (TryHeal), new GameButton.OnActionEvent (Retire) },
			new GameButton.OnActionEvent[] { 
				new GameButton.OnActionEvent (TryUpgradeSharpshooter), 
				new GameButton.OnActionEvent (TryHeal),
				new GameButton.OnActionEvent (Retire)
			}
		};

		// Only the upgrade and promotion columns have previews; Heal and Retire have null.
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
					Status s = SharpshooterClass.BaseStatus;
					boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.SHARPSHOOTER);
					boxClassInfo.ShowOnActionWindow();
				}),
				null, null
			}
		};
		// MaxJob 4 locks the Sniper button; the else branch restores it, since SPRITE_NAMES is
		// shared by every crossbowman and may hold an earlier lock.
		if (GameManager.Instance.MaxJob == 4) {
			prices [1] [0] = -1;
			labelTexts [1] [0] = "Max";
			handlers [1] [0] = new GameButton.OnActionEvent (HideAllPlayUI);

			SPRITE_NAMES [1] [0] = "btnBuletLocked";
		} else {
			prices [1] [0] = 800;
			labelTexts [1] [0] = "Sniper";
			handlers [1] [0] = new GameButton.OnActionEvent (TryUpgradeSharpshooter);
			SPRITE_NAMES [1] [0] = "btnSniper";
		}
	}
	void TryUpgradeSharpshooter () {
		HideAllPlayUI ();

		// The new class is built on the same unit and tower before Destroy removes this instance's
		// arrows; hired slot 4 is set only if not yet set.
		if (UseMoney (prices [MaxLevel] [0])) {
			SharpshooterClass nextClass = new SharpshooterClass(unit, assignedTower);
			unit.NotifyClassChanged (nextClass);
			Destroy ();

			PersonalManager pm = PersonalManager.Instance;
			if (!pm.IsArmyHired (4)) {
				pm.SetArmyHired (4);
			}
		} else {
			SoundManager.Instance.PlaySFX ("Failed");
			NotificationBox.Instance.Show ("Not enough gold", 1f); 
		}
	}
	protected void TryHeal () {
		HideAllPlayUI ();

		// The heal price follows the current level, unlike promotions, which read the MaxLevel
		// row: 125 at level 0, 250 at level 1.
		if (UseMoney (prices [level] [1])) {
			Heal ();
		} else {
			SoundManager.Instance.PlaySFX ("Failed");
			NotificationBox.Instance.Show ("Not enough gold", 1f);
		}
	}
}
