/*
 * A three-arrow archer unit with an aimed skill: each attack waits the level's aim time, then
 * fires a volley from a pool of six arrows that share one damage roll. Init copies the level
 * stats, sets the animator, pools the arrows and the two Arrow Rain effect objects, and builds the
 * per-level button tables. The skill runs from TryArrowRain, which registers CastArrowRain as the
 * game's next tap handler, to StartCastArrowRain. That coroutine lifts a marker, waits for it to
 * stop rising and drops the rain at the tapped x, while CountArrowRainDelay runs the 45-second
 * cooldown on button 3. Pressing the button during cooldown leads to a paid bypass instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RangerClass : HunterClass {
	
	internal const int PRICE = 800;
	private const int DIAMOND_COST = 1000;
	
	private static readonly RuntimeAnimatorController animatorController = ArmyClass.LoadAnimator("Ranger/Ranger");
	
	private static readonly Status[] STATUS = new Status[2];
	
	/// <summary>
	/// Seconds DoAttack waits after TakeAim, per level.
	/// </summary>
	private static readonly float[] AIM_TIME = { 1.0f, 1.0f };
	
	private static readonly int[] DELAY_SKILL = { 45, 45 };
	
	private GameObject arrowRainStartObject;
	private Transform arrowRainStartTransform;
	private Rigidbody2D arrowRainStartBody;
	
	private GameObject arrowRainObject;
	private Transform arrowRainTransform;
	private ArrowRain arrowRain;
	
	private static readonly string[][] SPRITE_NAMES = {
		new string[] { "btnUpgrade", "btnHealUnit", "btnSales", "btnSpecialRanger" },
		new string[] { "btnBuletLocked", "btnHealUnit", "btnSales", "btnSpecialRanger" }
	};
	
	static RangerClass() {
		STATUS[0].baseHP = 250;
		STATUS[0].attackPower = 20;
		STATUS[0].defense = 9;
		STATUS[0].attackDelay = 2f;
		
		STATUS[1].baseHP = 275;
		STATUS[1].attackPower = 24;
		STATUS[1].defense = 10;
		STATUS[1].attackDelay = 1f;
	}
	
	internal override int Price { get { return PRICE; } }
	/// <summary>
	/// Level-0 stats scaled by the shared archer modifiers and truncated; with a modifier of 1.5,
	/// attack 20 becomes 30 and defense 9 becomes 13.
	/// </summary>
	internal static Status BaseStatus {
		get {
			Status s = STATUS[0];
			s.attackPower = (int)(s.attackPower * ArcherClass.attackMod);
			s.defense = (int)(s.defense * ArcherClass.defenseMod);
			return s;
		}
	}
	
	public override string Title {
		// Level 0 reads "Ranger - Lv. 1"; the last level reads "Ranger - MAX".
		get { return title + " - " + (level == MaxLevel ? "MAX" : "Lv. " + (level + 1)); }
		protected set { base.Title = value; }
	}
	override protected string[][] SpriteNames { get { return SPRITE_NAMES; } }
	
	public RangerClass(Army archer, Tower t) : base(archer, t) {
	}
	
	protected override void Init(Army archer) {
		Title = "Ranger";
		
		level = 0;
		
		stat = new Status[STATUS.Length];
		for(int i = 0; i < stat.Length; i++) {
			stat[i] = STATUS[i];
		}
		
		aimTime = AIM_TIME;
		
		unitAnimator.runtimeAnimatorController = animatorController;
		
		// Six slots hold two volleys of three, so a new volley can launch while the previous one
		// is still in flight.
		arrowObjects = new GameObject[6];
		arrowTransforms = new Transform[6];
		arrowBodies = new Rigidbody2D[6];
		arrows = new Arrow[6];
		for(int j = 0; j < arrowObjects.Length; j++) {
			GameObject o = ArcherClass.CreateArrow();
			arrowTransforms[j] = o.GetComponent<Transform>();
			arrowBodies[j] = o.GetComponent<Rigidbody2D>();
			arrows[j] = o.GetComponent<Arrow>();
			o.SetActive(false);
			arrowObjects[j] = o;
		}
		
		arrowRainObject = GameManager.CreateObject("Particles/Character/ArrowRain");
		arrowRainTransform = arrowRainObject.GetComponent<Transform>();
		arrowRain = arrowRainObject.GetComponent<ArrowRain>();
		
		arrowRainStartObject = GameManager.CreateObject("Particles/Character/ArrowRainStart");
		arrowRainStartTransform = arrowRainStartObject.GetComponent<Transform>();
		arrowRainStartBody = arrowRainStartObject.GetComponent<Rigidbody2D>();
		
		arrowRainStartObject.SetActive(false);
		
		// Rows are levels and columns follow the four buttons; the level-0 heal costs half of 500,
		// that is 250.
		prices = new int[][] {
			new int[] { 500, (int)(0.5f * 500), 600, 0 },
			new int[] { -1, 500, 600, 0 }
		};
		labelTexts = new string[][] {
			new string[] { "Upgrade", "Heal", "Retire", "Arrow Rain" },
			new string[] { "Max", "Heal", "Retire", "Arrow Rain" }
		};
		handlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] {
				new GameButton.OnActionEvent(this.TryUpgradeClass),
				new GameButton.OnActionEvent(this.TryHeal),
				new GameButton.OnActionEvent(this.Retire),
				new GameButton.OnActionEvent(this.TryArrowRain)
			},
			new GameButton.OnActionEvent[] {
				new GameButton.OnActionEvent(this.HideAllPlayUI),
				new GameButton.OnActionEvent(this.TryHeal),
				new GameButton.OnActionEvent(this.Retire),
				new GameButton.OnActionEvent(this.TryArrowRain)
			}
		};
		// Only the level-0 upgrade button has a confirm action, which previews level-1 stats in
		// the info box; every other entry is null.
		confirmHandlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] {
				delegate { Status st = stat[1]; boxClassInfo.SetInfo(st, BoxClassInfo.ClassInfo.RANGER); boxClassInfo.ShowOnActionWindow(); },
				null,
				null,
				null
			},
			new GameButton.OnActionEvent[4]
		};
		// With MaxJob equal to 5 the skill button becomes a locked one whose handler only hides
		// the UI. Otherwise the Arrow Rain price, label, handler and sprite are set. The static
		// sprite table is rewritten in both branches.
		if(Singleton<GameManager>.Instance.MaxJob == 5) {
			prices[0][3] = -1;
			prices[1][3] = -1;
			labelTexts[0][3] = "Locked";
			labelTexts[1][3] = "Locked";
			handlers[0][3] = new GameButton.OnActionEvent(this.HideAllPlayUI);
			handlers[1][3] = new GameButton.OnActionEvent(this.HideAllPlayUI);
			SPRITE_NAMES[0][3] = "btnBuletLocked";
			SPRITE_NAMES[1][3] = "btnBuletLocked";
		}
		else {
			prices[0][3] = 0;
			prices[1][3] = 0;
			labelTexts[0][3] = "Arrow Rain";
			labelTexts[1][3] = "Arrow Rain";
			handlers[0][3] = new GameButton.OnActionEvent(this.TryArrowRain);
			handlers[1][3] = new GameButton.OnActionEvent(this.TryArrowRain);
			SPRITE_NAMES[0][3] = "btnSpecialRanger";
			SPRITE_NAMES[1][3] = "btnSpecialRanger";
		}
	}
	protected override IEnumerator DoAttack(Enemy e) {
		TakeAim();
		yield return new WaitForSeconds(aimTime[level]);
		if(e != null) {
			Vector3 unitPos = unitTransform.position;
			Vector2 arrowPos = unitPos;
			arrowPos.x += 0.5f;
			arrowPos.y += 0.1f;
			
			Vector2 targetPos = e.Position;
			targetPos.x -= 0.1f;
			targetPos.y += 0.3f;
			
			int minIdx;
			// A still-active slot 0 means the last volley is flying, so slots 3 to 5 are used;
			// otherwise slots 0 to 2.
			if(arrowObjects[0].activeSelf) {
				minIdx = 3;
			}
			else {
				minIdx = 0;
			}
			int lim = minIdx+3;
			
			int pow = stat[level].attackPower;
			// Random.Range with int bounds returns 0 to 99, so the roll succeeds
			// DOUBLEDAMAGE_CHANCE percent of the time. On success level 1 deals 48 instead of 24,
			// and all three arrows share the result.
			if(ArcherClass.eagleEye) {
				int r = Random.Range(0, 100);
				if(r < DOUBLEDAMAGE_CHANCE) {
					pow += pow;
				}
			}
			int ailment = Enemy.NONE;
			if(ArcherClass.poisonArrow) {
				int r = Random.Range(0, 100);
				if(r < POISON_CHANCE) {
					ailment = Enemy.POISON;
				}
			}
			for(int i = minIdx; i < lim; i++) {
				GameObject arrowObject = arrowObjects[i];
				Transform arrowTransform = arrowTransforms[i];
				
				// Each arrow starts 0.1 higher, giving launch heights of 0.2, 0.3 and 0.4 above
				// the unit.
				arrowPos.y += 0.1f;
				
				arrowTransform.position = arrowPos;
				arrowObject.SetActive(true);
				
				Rigidbody2D arrowBody = arrowBodies[i];
				Projectile arrow = arrows[i];
				
				Vector2 v0 = GameManager.GetInitialVelocity(arrowPos, targetPos, e.MoveSpeed);
				// A target within 3.3 units in a lower-numbered row gets a fixed downward speed of
				// -2 in place of the computed arc.
				bool near = targetPos.x - unitPos.x < 3.3f;
				bool below = e.Row < unit.Row;
				if(near && below) {
					v0.y = -2f;
				}
				arrowBody.velocity = v0;
				
				arrow.SetAttr(unit, pow, GameEnum.AttackType.NEUTRAL, ailment);
			}
			
			PlayAttack();
			
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	internal override void OnTap(TouchEvent ev) {
		base.OnTap(ev);
		// During cooldown the skill button trades its confirm state for the countdown and shows
		// the seconds left.
		if(delayArrowRain) {
			actionWindow.RemoveConfirm(4,3);
			ShowDelay(3);
			SetDelayText(3, arrowRainDelayLeft);
		}
	}
	
	/// <summary>
	/// During cooldown this leads to the bypass offer; otherwise the next tap on the field is
	/// routed to CastArrowRain.
	/// </summary>
	private void TryArrowRain() {
		HideAllPlayUI();
		if(delayArrowRain) {
			unit.StartCoroutine(TryBypassArrowRain());
		}
		else {
			NotificationBox.Instance.Show("Select location to use Arrow Rain", 0);
			Singleton<GameManager>.Instance.SetGameTapHandler(new GameManager.GameTapEvent(this.CastArrowRain));
			unit.StopAllCoroutines();
		}
	}
	private void CastArrowRain(Vector2 pos) {
		NotificationBox.Instance.Hide();
		Singleton<GameManager>.Instance.RemoveGameTapHandler();
		
		unit.StopAllCoroutines();
		unit.StartCoroutine(StartCastArrowRain(pos.x));
		
		Singleton<GameManager>.Instance.OnArrowRain();
	}
	/// <summary>
	/// Clearing idle and setting attacking keep Update from starting attacks until the rain is
	/// placed.
	/// </summary>
	private IEnumerator StartCastArrowRain(float x) {
		idle = false;
		attacking = true;
		
		unit.StartCoroutine(CountArrowRainDelay());
		
		arrowRainStartObject.SetActive(true);
		
		Vector2 pos = unit.Position;
		pos.x += 0.5f;
		pos.y += 1f;
		arrowRainStartTransform.position = pos;
		
		arrowRainStartBody.velocity = new Vector2(0f, 10f);
		
		Idle();
		
		Singleton<SoundManager>.Instance.PlaySFX(bowSFX);
		Singleton<SoundManager>.Instance.PlaySFX(bowSFX);
		Singleton<SoundManager>.Instance.PlaySFX(bowSFX);
		
		// Polls each physics step until the marker, launched upward at 10, stops rising; its
		// height at that point becomes the rain's height.
		while(arrowRainStartBody.velocity.y > 0f) {
			yield return new WaitForFixedUpdate();
		}
		
		arrowRainStartObject.SetActive(false);
		
		pos = arrowRainStartTransform.position;
		pos.x = x;
		arrowRainTransform.position = pos;
		
		// Rain damage is six times the current attack power, for example 24 times 6, or 144, at
		// level 1.
		arrowRain.StartRain(unit, stat[level].attackPower*6, GameEnum.AttackType.NEUTRAL, Enemy.NONE);
		
		attacking = false;
		idle = true;
		attackDelayLeft = stat[level].attackDelay;
	}
	
	/// <summary>
	/// Counts from 45 down to 1 and refreshes the button text before each one-second wait, so the
	/// skill is free again about 45 seconds after the cast.
	/// </summary>
	private IEnumerator CountArrowRainDelay() {
		int i = 3;
		
		ShowDelay(i);
		
		delayArrowRain = true;
		arrowRainDelayLeft = DELAY_SKILL[1];
		while(arrowRainDelayLeft > 0) {
			SetDelayText(i, arrowRainDelayLeft);
			yield return new WaitForSeconds(1f);
			arrowRainDelayLeft--;
		}
		arrowRainDelayLeft = 0;
		delayArrowRain = false;
		
		RemoveDelay(i);
	}
	
	private bool delayArrowRain;
	private int arrowRainDelayLeft;
	
	/// <summary>
	/// Outside the tutorial the game pauses while the buy popup shows; a purchase clears the
	/// cooldown and re-enters TryArrowRain to pick a location. In the tutorial, or when the offer
	/// is declined, the failure sound and cooldown notice play.
	/// </summary>
	private IEnumerator TryBypassArrowRain() {
		if(!GameManager.Tutorial) {
			GameManager gameManager = Singleton<GameManager>.Instance;
			gameManager.Pause(false);
			PopupBuyMenu popupBuy = GameManager.PopupBuy;
			popupBuy.OfferCast("Arrow Rain", DIAMOND_COST);
			while(popupBuy.Showing) {
				yield return null;
			}
			gameManager.Resume();
			
			if(popupBuy.Success) {
				arrowRainDelayLeft = 0;
				delayArrowRain = false;
				RemoveDelay(3);
				TryArrowRain();
				yield break;
			}
		}
		Singleton<SoundManager>.Instance.PlaySFX("Failed");
		NotificationBox.Instance.ShowSkillDelay("Arrow Rain");
	}
}
