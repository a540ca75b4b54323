/*
 * Defines the basic ranged archer: it picks an enemy ahead of it, plays an aim animation, then
 * launches one of two pooled arrow objects at the target, optionally doubling damage or adding
 * poison when the static EagleEye and PoisonArrow switches are on. The static attackMod and
 * defenseMod scale each instance's stats in the constructor and also the BaseStatus preview, and
 * Hunter and Crossbowman chain to this constructor. Init fills the stats, the arrows and the
 * action-window tables. Promoting builds the new class on the same unit and tower, notifies the
 * unit, then destroys this instance's arrows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArcherClass : RangeClass {
	/// <summary>
	/// Percent chances, compared against Random.Range(0, 100), which yields 0 to 99, so these give
	/// 30% and 25%.
	/// </summary>
	protected const int DOUBLEDAMAGE_CHANCE = 30;
	protected const int POISON_CHANCE = 25;

	internal const int PRICE = 250;

	static protected readonly int aimAnim = Animator.StringToHash("AimAnimation");

	static readonly RuntimeAnimatorController animatorController;
	static readonly Status[] STATUS;
	static readonly float[] AIM_TIME = new float[] { 1f, 1f };

	/// <summary>
	/// The outer index matches the rows of prices, labelTexts and handlers; Init overwrites the
	/// row-1 promotion entries in place, so every archer shares the result of the latest Init.
	/// </summary>
	static private readonly string[][] SPRITE_NAMES = new string[][] {
		new string[] { "btnUpgrade", "btnSales" },
		new string[] { "btnHunter", "btnCrossBow", "btnSales" }
	};

	/// <summary>
	/// The constructor applies these when a unit is created, so later changes affect only
	/// BaseStatus and new units.
	/// </summary>
	static protected float attackMod = 1f;
	static protected float defenseMod = 1f;

	static protected bool eagleEye;
	static protected bool poisonArrow;

	protected string bowSFX = "BowAttack";

	protected float[] aimTime;

	/// <summary>
	/// Parallel pools: the GameObject, Transform, Rigidbody2D and Arrow of one arrow share an
	/// index.
	/// </summary>
	protected GameObject[] arrowObjects;
	protected Transform[] arrowTransforms;
	protected Rigidbody2D[] arrowBodies;
	protected Projectile[] arrows; 

	/// <summary>
	/// Status is a value type (its array elements get fields assigned directly), so s is a copy and
	/// STATUS stays unscaled; e.g. defenseMod 1.5 gives defense 7 × 1.5 = 10.5, truncated to 10.
	/// </summary>
	internal static Status BaseStatus {
		get {
			Status s = STATUS [0];
			s.attackPower = (int)(s.attackPower * attackMod);
			s.defense = (int)(s.defense * defenseMod);

			return s;
		}
	}
	/// <summary>
	/// Negative values clamp to 0, which zeroes the scaled stat; there is no upper bound.
	/// </summary>
	internal static float AttackMod {
		set {
			if (value < 0f)
				attackMod = 0;
			else 
				attackMod = value;
		}
	}
	internal static float DefenseMod {
		set {
			if (value < 0f)
				defenseMod = 0;
			else 
				defenseMod = value;
		}
	}
	internal static bool EagleEye {
		set { eagleEye = value; }
	}
	internal static bool PoisonArrow {
		set { poisonArrow = value; }
	}
	internal override int Price {
		get { return PRICE; }
	}
	protected override string[][] SpriteNames {
		get { return SPRITE_NAMES; }
	}

	/// <summary>
	/// Row 0 holds level-0 stats, row 1 the stats after the in-class upgrade.
	/// </summary>
	static ArcherClass() {
		animatorController = LoadAnimator("Archer/Archer");

		STATUS = new Status[2];
		STATUS[0].baseHP = 150;
		STATUS[0].attackPower = 10;
		STATUS[0].defense = 7;
		STATUS[0].attackDelay = 1f;

		STATUS[1].baseHP = 175;
		STATUS[1].attackPower = 12;
		STATUS[1].defense = 7;
		STATUS[1].attackDelay = 1f;
	}
	/// <summary>
	/// Runs after the base constructor and scales every row of stat, so it needs stat filled by
	/// then; Hunter and Crossbowman stats get the same archer scaling because their constructors
	/// chain here.
	/// </summary>
	public ArcherClass(Army archer, Tower t) : base (archer, t) {
		for (int i = 0; i < stat.Length; i++) {
			stat[i].attackPower = (int)(stat[i].attackPower * attackMod);
			stat[i].defense = (int)(stat[i].defense * defenseMod);
		}
	}
	protected override void Init(Army archer) {
		Title = "Archer";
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
			GameObject go = CreateArrow ();

			arrowTransforms [i] = go.GetComponent<Transform> ();
			arrowBodies [i] = go.GetComponent<Rigidbody2D> ();
			arrows [i] = go.GetComponent<Arrow> ();

			go.SetActive (false);
			arrowObjects [i] = go;
		}
			
		prices = new int[][] {
			new int[] { 150, 187 }, // UPGRADE, RETIRE
			new int[] { 450, 450, 187 } // HUNTER, XBOWMAN, RETIRE
		};

		labelTexts = new string[][] {
			new string[] { "Upgrade", "Retire" },
			new string[] { "Hunter", "Xbowman", "Retire" }
		};

		handlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] { new GameButton.OnActionEvent (TryUpgradeClass), new GameButton.OnActionEvent (Retire) },
			new GameButton.OnActionEvent[] { 
				new GameButton.OnActionEvent (TryUpgradeHunter), 
				new GameButton.OnActionEvent (TryUpgradeCrossbowman), 
				new GameButton.OnActionEvent (Retire)
			}
		};

		// The upgrade entry previews stat[1], already scaled; the promotion entries preview the
		// target class's BaseStatus; Retire has null.
		confirmHandlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] { 
				new GameButton.OnActionEvent (delegate() {
					Status s = stat[1];
					boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.OTHER);
					boxClassInfo.ShowOnActionWindow();
				}),
				null
			},
			new GameButton.OnActionEvent[] { 
				new GameButton.OnActionEvent (delegate() {
					Status s = HunterClass.BaseStatus;
					boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.OTHER);
					boxClassInfo.ShowOnActionWindow();
				}), 
				new GameButton.OnActionEvent (delegate() {
					Status s = CrossbowmanClass.BaseStatus;
					boxClassInfo.SetInfo(s, BoxClassInfo.ClassInfo.OTHER);
					boxClassInfo.ShowOnActionWindow();
				}),
				null
			}
		};

		// MaxJob 2 locks both promotions with price -1, label "Max", a handler that only hides the
		// UI, and a locked sprite; the else branch restores the normal entries, undoing a lock
		// left in the shared SPRITE_NAMES.
		if (GameManager.Instance.MaxJob == 2) {
			prices [1] [0] = -1;
			prices [1] [1] = -1;
			labelTexts [1] [0] = "Max";
			labelTexts [1] [1] = "Max";
			handlers [1] [0] = new GameButton.OnActionEvent (HideAllPlayUI);
			handlers [1] [1] = new GameButton.OnActionEvent (HideAllPlayUI);

			SPRITE_NAMES [1] [0] = "btnBuletLocked";
			SPRITE_NAMES [1] [1] = "btnBuletLocked";
		} else {
			prices [1] [0] = 450;
			prices [1] [1] = 450;
			labelTexts [1] [0] = "Hunter";
			labelTexts [1] [1] = "Xbowman";
			handlers [1] [0] = new GameButton.OnActionEvent (TryUpgradeHunter);
			handlers [1] [1] = new GameButton.OnActionEvent (TryUpgradeCrossbowman);
			SPRITE_NAMES [1] [0] = "btnHunter";
			SPRITE_NAMES [1] [1] = "btnCrossBow";
		}
	}
	/// <summary>
	/// Only enemies more than 0.7 units to the right count: with the unit at x = 2, an enemy at 2.5
	/// fails (1.8) and one at 3 passes (2.3). GetRowEnemy is tried first when there are several,
	/// then the first qualifying one; the boss is the fallback under the same rule.
	/// </summary>
	protected override Enemy GetTarget() {
		List<Enemy> enemyList = GameManager.GetEnemies ();

		Enemy e = null;
		int cnt = enemyList.Count;
		float x = unit.Position.x;
		if (cnt > 1) {
			e = GetRowEnemy (enemyList);
			if (e == null) {
				e = enemyList.Find((Enemy enemy) => enemy.Position.x - 0.7f > x);
			}
		} else if (cnt > 0) {
			if (enemyList [0].Position.x - 0.7f > x)
				e = enemyList [0];
		}

		if (e == null) {
			e = GameManager.Boss;
			if (e != null) {
				if (e.Position.x - 0.7f <= x)
					e = null;
			}
		}

		return e;
	}
	/// <summary>
	/// The target is chosen before the aim wait and only null-checked after it; with none, the
	/// coroutine goes straight to Idle.
	/// </summary>
	protected override IEnumerator DoAttack (Enemy e) {
		TakeAim ();

		yield return new WaitForSeconds (aimTime[level]);

		if (e != null) {
			// Arrow 1 is used while arrow 0 is still active, otherwise arrow 0.
			int idx = (arrowObjects [0].activeSelf) ? 1 : 0;

			Vector3 unitPos = unitTransform.position;
			Vector2 arrowPos = unitPos;
			arrowPos.x += 0.5f;
			arrowPos.y += 0.3f;

			arrowTransforms [idx].position = arrowPos;

			SoundManager.Instance.PlaySFX (bowSFX);

			PlayAttack();

			arrowObjects [idx].SetActive (true);

			Vector2 targetPos = e.Position;
			targetPos.x -= 0.1f;
			targetPos.y += 0.3f;

			// The velocity comes from the launch point, the offset aim point and the enemy's move
			// speed.
			Vector2 v0 = GameManager.GetInitialVelocity (arrowPos, targetPos, e.MoveSpeed);
			arrowBodies [idx].velocity = v0;

			int pow = stat[level].attackPower;
			// The two rolls are independent, so one shot can be both doubled and poisoned; e.g.
			// attackPower 10 becomes 20 on a roll of 0 to 29.
			if (eagleEye) {
				int r = Random.Range (0, 100);
				if (r < DOUBLEDAMAGE_CHANCE) {
					pow += pow;
				}
			}

			int ailment = Enemy.NONE;
			if (poisonArrow) {
				int r = Random.Range (0, 100);
				if (r < POISON_CHANCE) {
					ailment = Enemy.POISON;
				}
			}

			arrows [idx].SetAttr (unit, pow, GameEnum.AttackType.NEUTRAL, ailment); 


			yield return new WaitForSeconds (0.2f);
		}

		Idle ();
	}
	static protected GameObject CreateArrow() {
		return (GameObject) UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Particles/Character/Arrow"));
	}
	/// <summary>
	/// On success the Hunter is built before Destroy removes this archer's arrows, and hired slot 1
	/// is set once; on failure only a sound and a one-second notice follow.
	/// </summary>
	void TryUpgradeHunter () {
		HideAllPlayUI ();

		if (UseMoney (prices [MaxLevel] [0])) {
			HunterClass nextClass = new HunterClass(unit, assignedTower);
			unit.NotifyClassChanged (nextClass);
			Destroy ();

			PersonalManager pm = PersonalManager.Instance;
			if (!pm.IsArmyHired (1)) {
				pm.SetArmyHired (1);
			}
		} else {
			SoundManager.Instance.PlaySFX ("Failed");
			NotificationBox.Instance.Show ("Not enough gold", 1f);
		}
	}
	/// <summary>
	/// Same flow as TryUpgradeHunter, with price column 1 and hired slot 2.
	/// </summary>
	void TryUpgradeCrossbowman () {
		HideAllPlayUI ();


		if (UseMoney (prices [MaxLevel] [1])) {
			CrossbowmanClass nextClass = new CrossbowmanClass(unit, assignedTower);
			unit.NotifyClassChanged (nextClass);
			Destroy ();

			PersonalManager pm = PersonalManager.Instance;
			if (!pm.IsArmyHired (2)) {
				pm.SetArmyHired (2);
			}
		} else {
			SoundManager.Instance.PlaySFX ("Failed");
			NotificationBox.Instance.Show ("Not enough gold", 1f);
		}
	}
	protected void TakeAim () {
		unitAnimator.Play (aimAnim);
	}
	internal override void Destroy () {
		for (int i = 0; i < arrowObjects.Length; i++) {
			GameObject go = arrowObjects [i];
			UnityEngine.Object.Destroy (go);
		}
	}
}
