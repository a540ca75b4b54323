/*
 * Base behaviour for a player unit: the constructor caches the unit's Transform and Animator, sets
 * level 0, lets the subclass fill its stat and button tables in Init, and starts idle. Update
 * counts down attackDelayLeft while idle, then asks GetTarget for an enemy and runs StartAttack as
 * a coroutine on the unit. StartAttack keeps idle false for the whole DoAttackCycle and reloads
 * the delay afterwards. The window helpers address buttons by the current level's button count,
 * handlers[level].Length, and return false without effect when no action window is attached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ArmyClass {
	protected const int DELAY_HEAL = 15;
	internal const float DEFAULTMOD = 1f;
	
	protected ActionWindow actionWindow;
	protected BoxClassInfo boxClassInfo;
	
	/// <summary>
	/// While true, Update counts down the delay and looks for targets; clearing it stops a second
	/// attack from starting.
	/// </summary>
	protected bool idle;
	protected bool attacking;
	
	protected Transform unitTransform;
	protected Animator unitAnimator;
	protected Army unit;
	
	/// <summary>
	/// Stats indexed by level; its length sets MaxLevel, so two entries give levels 0 and 1.
	/// </summary>
	protected Status[] stat;
	protected int level;
	
	protected int[][] prices;
	
	private bool usingSkill;
	
	protected float attackDelayLeft;
	
	protected string[][] labelTexts;
	protected GameButton.OnActionEvent[][] handlers;
	protected GameButton.OnActionEvent[][] confirmHandlers;
	
	protected string title;
	
	internal abstract int Price { get; }
	
	protected abstract string[][] SpriteNames { get; }
	
	protected abstract void Init(Army u);
	protected abstract Enemy GetTarget();
	protected abstract IEnumerator DoAttackCycle(Enemy e);
	internal abstract IEnumerator Hit(Unit u);
	internal abstract void Destroy();
	protected abstract IEnumerator Die();
	internal abstract void OnTap(TouchEvent ev);
	internal abstract void ShowHPBar(bool show);
	
	/// <summary>
	/// Init runs here, before any derived constructor body, so it can rely only on unit, the cached
	/// components and level.
	/// </summary>
	protected ArmyClass(Army unit) {
		this.unit = unit;
		unitTransform = unit.GetComponent<Transform>();
		unitAnimator = unit.GetComponent<Animator>();
		level = 0;
		Init(unit);
		idle = true;
		Idle();
	}
	
	protected static readonly int attackAnim = Animator.StringToHash("AttackAnimation");
	protected static readonly int idleAnim = Animator.StringToHash("IdleAnimation");
	
	internal bool Attacking { get { return attacking; } set { attacking = value; } }
	internal int BaseHealth { get { return stat[level].baseHP; } }
	internal int Defense { get { return stat[level].defense; } }
	
	protected int MaxLevel { get { return stat.Length-1; } }
	
	/// <summary>
	/// Once the delay is used up, GetTarget is called every frame until it returns an enemy.
	/// </summary>
	internal virtual void Update() {
		if(idle) {
			
			if(attackDelayLeft > 0f) {
				attackDelayLeft -= Time.deltaTime;
			}
			else {
				Enemy e = GetTarget();
				if(e != null) {
					unit.StartCoroutine(StartAttack(e));
				}
			}
		}
	}
	protected IEnumerator StartAttack(Enemy e) {
		idle = false;
		// Waiting on the nested cycle keeps idle false until the cycle ends, so the next attack
		// comes attackDelay seconds after the cycle finishes, not after it began.
		yield return unit.StartCoroutine(DoAttackCycle(e));
		idle = true;
		Idle();
		attackDelayLeft = stat[level].attackDelay;
	}
	protected void Idle() {
		unitAnimator.Play(idleAnim);
	}
	protected void PlayAttack() {
		unitAnimator.Play(attackAnim);
	}
	protected Enemy GetRowEnemy(List<Enemy> le) {
		// Returns the first match in list order, not the nearest: same row and more than 0.7 units
		// to the right. With the unit at x 1.0, an enemy at 1.5 is skipped and one at 1.8
		// qualifies; null when none match.
		return le.Find(delegate(Enemy e) { return e.Row == unit.Row && e.Position.x-0.7f > unit.Position.x; });
	}
	
	protected static RuntimeAnimatorController LoadAnimator(string path) {
		return Resources.Load<RuntimeAnimatorController>("Sprites/Character/"+path);
	}
	
	internal virtual IEnumerator OnTriggerStay2D(Collider2D other) {
		yield break;
	}
	
	protected bool UseMoney(int price) {
		return Singleton<GameManager>.Instance.UseMoney(price);
	}
	
	protected void CloseActionWindow() {
		if(actionWindow != null) {
			actionWindow.gameObject.SetActive(false);
			if(boxClassInfo != null) {
				boxClassInfo.Visible = false;
			}
		}
	}
	
	/// <summary>
	/// Returns true only when a window was attached; dropping the references afterwards turns the
	/// later delay helpers into no-ops.
	/// </summary>
	internal virtual bool RemoveUIControl() {
		bool closed = actionWindow != null;
		if(closed) {
			actionWindow.RemoveDelayButtons(handlers[level].Length);
			actionWindow = null;
			boxClassInfo = null;
		}
		return closed;
	}
	
	protected virtual bool ShowDelay(int i) {
		if(actionWindow != null) {
			actionWindow.SetDelayButton(handlers[level].Length, i);
			return true;
		}
		return false;
	}
	protected virtual bool RemoveDelay(int i) {
		if(actionWindow != null) {
			actionWindow.RemoveDelayButton(handlers[level].Length, i);
			// When the delay ends, the button goes back to its normal confirm state, if taps confirm.
			if(GameSettings.TapToConfirm) actionWindow.SetConfirm(handlers[level].Length, i);
			return true;
		}
		return false;
	}
	protected virtual bool SetDelayText(int i, int d) {
		if(actionWindow != null) {
			actionWindow.SetDelayText(handlers[level].Length, i, d);
			return true;
		}
		return false;
	}
	
	protected void Heal() {
		unit.Heal();
	}
	internal void UpgradeClass() {
		// Jumps straight to the last level rather than advancing by one.
		level = MaxLevel;
		unit.Upgrade();
	}
	
	public virtual string Title { get { return title+" - Lv. "+(level+1); } protected set { title = value; } }
	
	internal bool ActionWindowShown { get { return actionWindow != null && actionWindow.IsActive; } }
	
	internal int Level { get { return level; } }
	
	internal virtual void UpdateWindow() {
		if(ActionWindowShown) {
			actionWindow.SetInfoHP(unit.Health, unit.BaseHealth);
		}
	}
}
