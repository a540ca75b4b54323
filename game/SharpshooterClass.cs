/*
 * A single-shot unit whose attacks fire a straight laser bolt and whose skill, Laser Show, sprays
 * lasers without a target. DoAttack waits the level's aim time, takes a free slot from a pool of
 * two lasers and sends it toward the enemy. TryLaserShow either starts StartLaserShow at once,
 * together with the 45-second cooldown coroutine that drives button 3, or during cooldown opens a
 * paid bypass that calls TryLaserShow again on success. Init fills the stats, animator, pool and
 * per-level button tables in the same layout as RangerClass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SharpshooterClass : CrossbowmanClass {
	
	/// <summary>
	/// Thirty lasers 0.04 seconds apart make the show last about 1.2 seconds.
	/// </summary>
	private const int LASERSHOW_LASERS = 30;
	private const float LASERSHOW_LASERDELAY = 0.04f;
	
	internal const int PRICE = 800;
	private const int DIAMOND_COST = 1000;
	
	private static readonly RuntimeAnimatorController animatorController = ArmyClass.LoadAnimator("Sharpshooter/Sharpshooter");
	
	private static readonly Status[] STATUS = new Status[2];
	
	/// <summary>
	/// The aim wait drops from 2 seconds at level 0 to 1.5 at level 1.
	/// </summary>
	private static readonly float[] AIM_TIME = { 2.0f, 1.5f };
	
	private static readonly int[] DELAY_SKILL = { 45, 45 };
	
	private static readonly string[][] SPRITE_NAMES = {
		new string[] { "btnUpgrade", "btnHealUnit", "btnSales", "btnSpecialSniper" },
		new string[] { "btnBuletLocked", "btnHealUnit", "btnSales", "btnSpecialSniper" }
	};
	
	static SharpshooterClass() {
		STATUS[0].baseHP = 225;
		STATUS[0].attackPower = 40;
		STATUS[0].defense = 10;
		STATUS[0].attackDelay = 1f;
		
		STATUS[1].baseHP = 250;
		STATUS[1].attackPower = 50;
		STATUS[1].defense = 12;
		STATUS[1].attackDelay = 1f;
	}
	
	internal override int Price { get { return PRICE; } }
	internal static Status BaseStatus {
		get {
			Status s = STATUS[0];
			s.attackPower = (int)(s.attackPower * ArcherClass.attackMod);
			s.defense = (int)(s.defense * ArcherClass.defenseMod);
			return s;
		}
	}
	
	public override string Title {
		get { return title + " - " + (level == MaxLevel ? "MAX" : "Lv. " + (level + 1)); }
		protected set { base.Title = value; }
	}
	override protected string[][] SpriteNames { get { return SPRITE_NAMES; } }
	
	public SharpshooterClass(Army archer, Tower t) : base(archer, t) {
	}
	
	protected override void Init(Army archer) {
		Title = "Sniper";
		
		level = 0;
		
		stat = new Status[STATUS.Length];
		for(int i = 0; i < stat.Length; i++) {
			stat[i] = STATUS[i];
		}
		
		aimTime = AIM_TIME;
		
		unitAnimator.runtimeAnimatorController = animatorController;
		
		// Two slots let a new bolt fire while the previous one is still active.
		arrowObjects = new GameObject[2];
		arrowTransforms = new Transform[2];
		arrowBodies = new Rigidbody2D[2];
		arrows = new Laser[2];
		for(int i = 0; i < arrowObjects.Length; i++) {
			GameObject o = CreateLaser();
			arrowTransforms[i] = o.GetComponent<Transform>();
			arrowBodies[i] = o.GetComponent<Rigidbody2D>();
			arrows[i] = o.GetComponent<Laser>();
			o.SetActive(false);
			arrowObjects[i] = o;
		}
		
		prices = new int[][] {
			new int[] { 500, (int)(0.5f * 500), 600, 0 },
			new int[] { -1, 500, 600, 0 }
		};
		labelTexts = new string[][] {
			new string[] { "Upgrade", "Heal", "Retire", "Laser Show" },
			new string[] { "Max", "Heal", "Retire", "Laser Show" }
		};
		handlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] {
				new GameButton.OnActionEvent(this.TryUpgradeClass),
				new GameButton.OnActionEvent(this.TryHeal),
				new GameButton.OnActionEvent(this.Retire),
				new GameButton.OnActionEvent(this.TryLaserShow)
			},
			new GameButton.OnActionEvent[] {
				new GameButton.OnActionEvent(this.HideAllPlayUI),
				new GameButton.OnActionEvent(this.TryHeal),
				new GameButton.OnActionEvent(this.Retire),
				new GameButton.OnActionEvent(this.TryLaserShow)
			}
		};
		confirmHandlers = new GameButton.OnActionEvent[][] {
			new GameButton.OnActionEvent[] {
				delegate { Status st = stat[1]; boxClassInfo.SetInfo(st, BoxClassInfo.ClassInfo.SHARPSHOOTER); boxClassInfo.ShowOnActionWindow(); },
				null,
				null,
				null
			},
			new GameButton.OnActionEvent[4]
		};
		// MaxJob equal to 5 locks the skill button; the static sprite table follows whichever
		// branch runs.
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
			labelTexts[0][3] = "Laser Show";
			labelTexts[1][3] = "Laser Show";
			handlers[0][3] = new GameButton.OnActionEvent(this.TryLaserShow);
			handlers[1][3] = new GameButton.OnActionEvent(this.TryLaserShow);
			SPRITE_NAMES[0][3] = "btnSpecialSniper";
			SPRITE_NAMES[1][3] = "btnSpecialSniper";
		}
	}
	protected override IEnumerator DoAttack(Enemy e) {
		TakeAim();
		yield return new WaitForSeconds(aimTime[level]);
		if(e != null) {
			// Slot 1 is used only when slot 0 is still active.
			int idx = arrowObjects[0].activeSelf ? 1 : 0;
			
			Vector2 arrowPos = unitTransform.position;
			arrowPos.x += 0.5f;
			arrowPos.y += 0.3f;
			arrowTransforms[idx].position = arrowPos;
			
			Vector2 targetPos = e.Position;
			targetPos.x -= 0.2f;
			targetPos.y += 0.3f;
			
			arrowObjects[idx].SetActive(true);
			
			// Normalising fixes the speed at 10 whatever the distance: a target 3 right and 4 up
			// gives direction (0.6, 0.8) and velocity (6, 8). Setting right turns the bolt to face
			// its path.
			Vector2 dir = targetPos - arrowPos;
			dir.Normalize();
			arrowTransforms[idx].right = dir;
			arrowBodies[idx].velocity = dir*10f;
			
			int pow = stat[level].attackPower;
			// The same 0 to 99 roll as the arrows; success doubles the power, from 50 to 100 at
			// level 1.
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
			arrows[idx].SetAttr(unit, pow, GameEnum.AttackType.NEUTRAL, ailment);
			Singleton<SoundManager>.Instance.PlaySFX("Laser");
			
			PlayAttack();
			
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	internal override void OnTap(TouchEvent ev) {
		base.OnTap(ev);
		// Shows the running cooldown on button 3 whenever the window is reopened.
		if(delayLaserShow) {
			actionWindow.RemoveConfirm(4,3);
			ShowDelay(3);
			SetDelayText(3, laserShowDelayLeft);
		}
	}
	
	private void TryLaserShow() {
		HideAllPlayUI();
		// Unlike Arrow Rain there is no targeting tap: the show starts right after the unit's
		// running coroutines are stopped.
		if(delayLaserShow) {
			unit.StartCoroutine(TryBypassLaserShow());
		}
		else {
			unit.StopAllCoroutines();
			unit.StartCoroutine(StartLaserShow());
			Singleton<GameManager>.Instance.OnLaserShow();
		}
	}
	private IEnumerator StartLaserShow() {
		idle = false;
		attacking = true;
		
		unit.StartCoroutine(CountLaserShowDelay());
		
		ParticlePoolManager particleMgr = ParticlePoolManager.Instance;
		Vector2 pos = unit.Position;
		pos.x += 0.5f;
		pos.y += 0.5f;
		// Lasers come from the shared particle pool, not the two-slot pool. Each flies right at 10
		// with a random vertical speed between -1 and 1 and deals a fixed 50 damage that ignores
		// level and modifiers.
		for(int i = 0; i < LASERSHOW_LASERS; i++) {
			Vector2 v = new Vector2(10f, UnityEngine.Random.Range(-1f,1f));
			Laser l = particleMgr.GetLaser();
			l.gameObject.SetActive(true);
			l.Position = pos;
			l.Body.velocity = v;
			l.SetAttr(unit, 50, GameEnum.AttackType.NEUTRAL, Enemy.NONE);
			Singleton<SoundManager>.Instance.PlaySFX("Laser");
			yield return new WaitForSeconds(LASERSHOW_LASERDELAY);
		}
		
		// Normal attacks resume one attackDelay after the last laser leaves.
		attacking = false;
		idle = true;
		attackDelayLeft = stat[level].attackDelay;
	}
	
	/// <summary>
	/// Holds the skill for 45 one-second steps and updates the button text at each step before
	/// restoring the button.
	/// </summary>
	private IEnumerator CountLaserShowDelay() {
		int i = 3;
		
		ShowDelay(i);
		
		delayLaserShow = true;
		laserShowDelayLeft = DELAY_SKILL[1];
		while(laserShowDelayLeft > 0) {
			SetDelayText(i, laserShowDelayLeft);
			yield return new WaitForSeconds(1f);
			laserShowDelayLeft--;
		}
		laserShowDelayLeft = 0;
		delayLaserShow = false;
		
		RemoveDelay(i);
	}
	
	private bool delayLaserShow;
	private int laserShowDelayLeft;
	
	/// <summary>
	/// Pauses the game outside the tutorial while the offer shows; a purchase clears the cooldown
	/// and fires the show through TryLaserShow, and anything else ends with the failure sound and
	/// notice.
	/// </summary>
	private IEnumerator TryBypassLaserShow() {
		if(!GameManager.Tutorial) {
			GameManager gameManager = Singleton<GameManager>.Instance;
			gameManager.Pause(false);
			PopupBuyMenu popupBuy = GameManager.PopupBuy;
			popupBuy.OfferCast("Laser Show", DIAMOND_COST);
			while(popupBuy.Showing) {
				yield return null;
			}
			gameManager.Resume();
			
			if(popupBuy.Success) {
				laserShowDelayLeft = 0;
				delayLaserShow = false;
				RemoveDelay(3);
				TryLaserShow();
				yield break;
			}
		}
		Singleton<SoundManager>.Instance.PlaySFX("Failed");
		NotificationBox.Instance.ShowSkillDelay("Laser Show");
	}
	
	/// <summary>
	/// Loads and instantiates the laser prefab on every call; Init calls it once per pool slot.
	/// </summary>
	private static GameObject CreateLaser() {
		return (GameObject)(GameObject.Instantiate(Resources.Load("Prefabs/Particles/Character/Laser")));
	}
}
