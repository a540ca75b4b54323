/*
 * Base behaviour for a player-controlled hero. Start builds four parallel action tables (move,
 * skill, special, heal) and runs Revive, and tapping the hero opens an action window whose buttons
 * call those handlers. In melee, OnTriggerStay2D picks an enemy while the hero is idle, Update
 * launches StartAttack, and StartAttack hits once or twice and then holds hasAttack until the
 * attack delay passes. When hp reaches zero, Update tears down the window, the tap handler and all
 * coroutines, then runs Die, which hands CountRevive to the GameManager so the countdown outlives
 * this deactivated object. Subclasses supply stats, skill data and the TrySkill/TrySpecial
 * handlers in their Awake.
 */
using UnityEngine;
using System.Collections;

public abstract class Hero : Unit {
	private const int PRICE_HEAL = 250;
	private const int TIME_REVIVE = 30;
	private const int DELAY_HEAL = 20;
	/// <summary>
	/// Hashed once and shared by every hero, so Play skips string hashing; each name must match a
	/// state in the hero's Animator.
	/// </summary>
	protected static int idleAnim = Animator.StringToHash("IdleAnimation");
	protected static int forwardAnim = Animator.StringToHash("ForwardAnimation");
	protected static int attackAnim1 = Animator.StringToHash("AttackAnimation1");
	protected static int attackAnim2 = Animator.StringToHash("AttackAnimation2");
	protected static int skillAnim = Animator.StringToHash("SkillAnimation");
	protected static int specialAnim = Animator.StringToHash("SpecialAnimation");
	protected static int dieAnim = Animator.StringToHash("DieAnimation");
	protected static int spawnAnim = Animator.StringToHash("SpawnAnimation");
	/// <summary>
	/// spriteNames, prices, labelTexts and handlers are parallel arrays indexed 0 move, 1 skill, 2
	/// special, 3 heal; DoAction and the delay helpers depend on this order.
	/// </summary>
	private string[] spriteNames;
	private int[] prices;
	private string[] labelTexts;
	private GameButton.OnActionEvent[] handlers;
	protected GameObject spawnFX;
	protected GameObject hpBar;
	protected Transform hpBarTransform;
	protected Animator heroAnimator;
	protected Rigidbody2D heroBody;
	private ActionWindow actionWindow;
	protected Status stat;
	protected GameManager gameManager;
	/// <summary>
	/// idle means the hero is free to start an attack. hasAttack stays true from target pick-up
	/// until the attack delay ends, which blocks a new target. attacking asks Update to start one
	/// StartAttack.
	/// </summary>
	protected bool idle = false;
	protected bool hasAttack = false;
	protected bool attacking = false;
	private bool delayHeal = false;
	protected bool delaySkill = false;
	protected bool delaySpecial = false;
	/// <summary>
	/// Seconds of cooldown left, kept so DoAction can redraw the delay overlay when the window is
	/// reopened mid-countdown.
	/// </summary>
	private int healDelayLeft = 0;
	protected int skillDelayLeft = 0;
	protected int specialDelayLeft = 0;
	/// <summary>
	/// True while this hero has a tap handler registered with GameManager, so the death branch in
	/// Update knows to unregister it.
	/// </summary>
	protected bool gameTapHandler = false;
	protected string skillSpriteName;
	protected string specialSpriteName;
	protected int skillPrice;
	protected string skillName;
	protected string specialName;
	/// <summary>
	/// Leaving level n needs nextExp[n] experience; index 0 is never read because level starts at
	/// 1, and AddExp stops once level reaches 9, the array length.
	/// </summary>
	private int[] nextExp = { 0, 500, 700, 1000, 1500, 2000, 2600, 3300, 4000 };
	private int level = 1;
	private int experience;
	private BoxCollider2D touchCollider;
	protected bool isSpecial = false;
	private Enemy target;

	protected abstract void TrySkill ();

	protected abstract void TrySpecial ();

	internal override int BaseHealth {
		get {
			return this.stat.baseHP;
		}
	}

	internal override int Defense {
		get {
			return this.stat.defense;
		}
	}

	internal override string Title {
		get {
			return "Hero";
		}
	}

	internal int Level {
		get {
			return this.level;
		}
	}

	protected override void Awake () {
		base.Awake();
		
		this.heroAnimator = this.GetComponent<Animator>();
		this.heroBody = this.GetComponent<Rigidbody2D>();
		// Awake needs child objects named TouchArea, HPBar and HeroSpawnFX under the unit; Find
		// returns null otherwise.
		this.touchCollider = this.unitTransform.Find("TouchArea").GetComponent<BoxCollider2D>();
		
		// HPBar
		this.hpBarTransform = this.unitTransform.Find("HPBar");
		this.hpBar = this.hpBarTransform.gameObject;
		
		// Hero spawn FX
		this.spawnFX = this.unitTransform.Find("HeroSpawnFX").gameObject;
		this.spawnFX.SetActive(false);
		
		this.idle = true;
		
		// Subclasses call base.Awake first and then overwrite unitType, so this value is only a
		// default.
		this.unitType = TYPE_NORMAL;
	}

	// Use this for initialization
	protected override void Start () {
		base.Start();

		this.gameManager = GameManager.Instance;

		// Setup action activity
		this.handlers = new GameButton.OnActionEvent[] {
			this.TryMove,
			this.TrySkill,
			this.TrySpecial,
			this.TryHeal
		};

		// Set the button sprite for move, skill, and heal
		this.spriteNames = new string[] {
			"btnRelocation",
			this.skillSpriteName,
			this.specialSpriteName,
			"btnHealUnit"
		};

		// Set the button price for move, skill and heal
		this.prices = new int[] { 0, this.skillPrice, 0, PRICE_HEAL };
		
		// Set the button text for move, skill, and heal
		this.labelTexts = new string[] {
			"Move",
			this.skillName,
			this.specialName,
			"Heal"
		};

		// Disabled so Update does nothing until Revive finishes the spawn effect and re-enables
		// the component.
		this.enabled = false;
		StartCoroutine(this.Revive());
	}

	internal void Idle () {
		this.heroAnimator.Play(Hero.idleAnim);
	}
	
	protected void Forward () {
		this.heroAnimator.Play(Hero.forwardAnim);
	}

	protected void PlayAttack1() {
		this.heroAnimator.Play(Hero.attackAnim1);
	}

	protected void PlayAttack2() {
		this.heroAnimator.Play(Hero.attackAnim2);
	}

	/// <summary>
	/// Heroes ignore Hit; the coroutine ends at once without effect.
	/// </summary>
	internal override IEnumerator Hit (Unit u, GameEnum.AttackType element) {
		yield break;
	}

	protected virtual void TryMove () {
		this.CloseActionWindow();
		
		NotificationBox.Instance.Show("Tap location to move the Hero");
		// Move receives the world position of the next game tap, and gameTapHandler records that
		// the request is pending.
		this.gameManager.SetGameTapHandler(Move);
		this.gameTapHandler = true;
	}

	private void TryHeal () {
		this.CloseActionWindow();
		
		// Check the delay and the money
		if (this.delayHeal == false && this.gameManager.UseMoney(prices[3])) {
			SoundManager.Instance.PlaySFX("HeroRevived");
			
			// Heal restores the full BaseHealth, not a fixed amount.
			this.Health = BaseHealth;			
			StartCoroutine(CountDelayHeal());
		}
		else {
			SoundManager.Instance.PlaySFX("Failed");
			NotificationBox.Instance.ShowSkillDelay("Heal");
		}
	}

	protected void Move (Vector2 pos) {
		// The handler is one-shot: it unregisters itself before acting.
		this.gameTapHandler = false;
		this.gameManager.RemoveGameTapHandler();
		NotificationBox.Instance.Hide();
		
		if (this.hp > 0) {
			float deltaX = Mathf.Abs(Position.x - pos.x);
			// Taps within 0.1 units horizontally are ignored; a hero at x=2.05 tapped at x=2.0
			// gives 0.05, so there is no move.
			if (deltaX > 0.1f) {
				StartCoroutine(this.StartMove(pos.x));
			}
		}
	}

	private IEnumerator StartMove (float xDest) {
		this.idle = false;
		
		float vx;
		// test keeps the loop running until the hero passes xDest in its direction of travel.
		System.Predicate<float> test;
		if (xDest < Position.x) {
			test = delegate (float x) {
				return x > xDest;
			};
			
			vx = -stat.speed;
			// The HP bar is detached while the hero turns, because reparenting keeps its world
			// rotation; the bar is therefore not mirrored with the body.
			this.hpBarTransform.parent = null;
			this.unitTransform.right = -Vector3.right;
			this.hpBarTransform.parent = this.unitTransform;
		}
		else {
			test = delegate (float x) {
				return x < xDest;
			};

			vx = stat.speed;
		}
		
		this.heroBody.velocity = new Vector2(vx, 0f);
		this.Forward();
		
		// The loop also ends when the velocity is zeroed elsewhere, for example by OnTriggerStay2D
		// touching a non-enemy collider.
		while (test(Position.x) && this.heroBody.velocity.x != 0f) {
			yield return null;
		}

		this.hpBarTransform.parent = null;
		this.unitTransform.right = Vector3.right;
		this.hpBarTransform.parent = this.unitTransform;

		// With velocity still > 0, set hero position to idle
		if (heroBody.velocity.x != 0f) {
			// Only a hero still moving is snapped exactly to xDest; a blocked hero stays where it
			// stopped.
			this.heroBody.velocity = Vector2.zero;
			
			Vector2 pos = Position;
			pos.x = xDest;
			Position = pos;
		}
		
		this.Idle();
		this.idle = true;
		// Clearing hasAttack and attacking lets the next trigger contact start a fresh attack
		// after the move.
		this.hasAttack = false;
		this.attacking = false;
	}

	protected override bool Contains (Vector2 pos) {
		return this.touchCollider.OverlapPoint(pos);
	}
	
	protected override void OnTap (TouchEvent ev) {
		// The first handler to claim an unconsumed tap inside TouchArea wins; later handlers see
		// Consumed set.
		if (ev.Consumed == false && Contains(ev.WorldPos)) {
			ev.Consumed = true;
			
			this.DoAction();
		}
	}

	internal void DoAction () {
		if (this.hp > 0) {
			// Prepare a window for the actions
			int actionNum = this.spriteNames.Length;
			PlayUIManager playUI = PlayUIManager.Instance;
			this.actionWindow = playUI.GetActionWindow(this);
			this.actionWindow.SetInfo(Title, UnitName, Health, BaseHealth);
			GameLabelButton[] actionButtons = this.actionWindow.Show(actionNum);

			// All buttons are ready to go
			if (GameManager.WaveNumber > 0) {
				// Deactivate the end of level actions
				bool[] delayActions = new bool[] { false, this.delaySkill, this.delaySpecial, this.delayHeal };
				// Move has no cooldown, so its entries are fixed at false and 0.
				int[] delayActionNums = new int[] { 0, this.skillDelayLeft, this.specialDelayLeft, this.healDelayLeft };
	
				for (int i = 0; i < actionButtons.Length; i++) {
					string sName = this.spriteNames[i];

					Sprite[] sprList = {
						playUI.GetSprite(sName),
						playUI.GetSprite(sName + "Selected")
					};
					
					GameButton.OnActionEvent action = this.handlers[i];
					string label = this.labelTexts[i];
					if (this.prices[i] > 0) {
						// Only nonzero prices are shown; heal, for example, becomes "Heal\n$250".
						label += "\n$" + this.prices[i];
					}

					// Set all action buttons
					actionButtons[i].SetSprite(sprList[0], sprList[1]);
					actionButtons[i].SetText(label);
					actionButtons[i].SetActionListener(action);
					actionButtons[i].SetLink(null);

					// Show the button with delay notification properly
					if (delayActions[i] == true) {
						// actionWindow was assigned above, so the overlay and remaining seconds
						// land on this freshly shown window.
						this.ShowDelay(i);
						this.SetDelayText(i, delayActionNums[i]);
						actionButtons[i].RemoveConfirm();
					}
				}
			}
			else {
				// Only All the normal actions
				string sName = this.spriteNames[0];

				Sprite[] sprList = {
					playUI.GetSprite(sName),
					playUI.GetSprite(sName + "Selected")
				};
				
				GameButton.OnActionEvent action = this.handlers[0];
				string label = this.labelTexts[0];

				// Show the move button properly
				actionButtons[0].SetSprite(sprList[0], sprList[1]);
				actionButtons[0].SetText(label);
				actionButtons[0].SetActionListener(action);
				actionButtons[0].SetLink(null);
				
				// Show other buttons as locked
				Sprite sprLocked = playUI.GetSprite("btnBuletLocked");
				Sprite sprLockedSelected = playUI.GetSprite("btnBuletLockedSelected");
				
				string lockedLabel = "Locked";
				for (int i = 1; i < actionButtons.Length; i++) {
					// All those buttons are disabled
					actionButtons[i].SetSprite(sprLocked, sprLockedSelected);
					actionButtons[i].SetText(lockedLabel);
					// Before the first wave, locked buttons only close the window.
					actionButtons[i].SetActionListener(this.CloseActionWindow);
					actionButtons[i].RemoveConfirm();
				}
			}
			
			// Remove the confirm button if the option is disabled
			if (GameSettings.TapToConfirm == false) {
				for (int i = 0; i < actionButtons.Length; i++) {
					actionButtons[i].RemoveConfirm();
				}
			}
		}
	}
	
	// Update is called once per frame
	private void Update () {
		if (this.hp > 0) {
			if (this.idle) {
				// Start attacking with less priority
				// Less priority because of the computation logic
				// Enemy will stay updated
				if (this.attacking == false && this.target != null && this.hasAttack == false) {
					// A target kept by StartAttack (alive and unmoved) is attacked again here once
					// hasAttack clears, without a new trigger contact.
					this.hasAttack = true;
					this.attacking = true;
				}
				
				if (this.attacking) {
					// StartAttack clears attacking on its first line, so each request starts
					// exactly one coroutine.
					StartCoroutine(this.StartAttack());
				}
			}
		}
		else {			
			// Disabling the component stops further Update calls, so this cleanup runs once;
			// StopAllCoroutines cancels moves, attacks and cooldown countdowns before Die starts.
			this.heroBody.velocity = Vector2.zero;
			this.enabled = false;
			this.StopAllCoroutines();
			
			// Close the action window properly
			if (this.actionWindow != null) {
				this.actionWindow.gameObject.SetActive(false);

				// By RemoveDelayButton too
				this.actionWindow.RemoveDelayButtons(this.handlers.Length);
			}
			
			if (this.gameTapHandler) {
				this.gameTapHandler = false;
				this.gameManager.RemoveGameTapHandler();
				NotificationBox.Instance.Hide();
			}
			
			InputManager.Instance.RemoveTapPlayHandler(this.OnTap);
			
			StartCoroutine(Die());
		}
	}

	private IEnumerator StartAttack () {
		this.idle = false;
		this.attacking = false;
		
		// targetPos is captured so that a target which moved during the swings can be dropped
		// afterwards.
		var targetPos = this.target.Position;
		// Damage is applied at the start of the swing, before its animation and wait.
		this.ApplyHit(this.target);
		this.PlayAttack1();
		yield return new WaitForSeconds(0.5f);
		
		// Double attack is random, 50% chance for each attack
		if (Random.Range(0, 2) == 0  && this.target != null && this.target.Health > 0) {
			this.ApplyHit(this.target);
			this.PlayAttack2();
			yield return new WaitForSeconds(0.5f);
		}

		// If a move began during the attack, idle is left false; StartMove sets it back when the
		// move ends.
		if (this.heroBody.velocity.x == 0f) {
			// Double-check again here
			this.Idle();
			this.idle = true;
		}
		
		// Clear target data after done with the same targets.
		if (this.target == null ||
		    this.target.Health == 0 ||
		    this.target.Position != targetPos) {
			this.target = null;
		}
		
		// hasAttack stays true for stat.attackDelay seconds after the swings, for example 0.65 s
		// with the archer's base stats.
		yield return new WaitForSeconds(this.stat.attackDelay);
		this.hasAttack = false;
	}

	/// <summary>
	/// Runs each physics step while colliders overlap. An enemy becomes the target only when the
	/// hero is idle with no attack pending, and any other non-particle collider stops a moving
	/// hero.
	/// </summary>
	void OnTriggerStay2D (Collider2D other) {
		if (!other.CompareTag("Particle")) {
			if (other.CompareTag("Enemy")) {
				if (this.idle && this.hasAttack == false) {
					this.target = other.GetComponent<Enemy>();
					this.hasAttack = true;
					this.attacking = true;
				}
			}
			else if (this.heroBody.velocity.x != 0f) {
				this.heroBody.velocity = Vector2.zero;
			}
		}
	}

	private void ApplyHit (Enemy target) {
		// Counterable is raised only for the duration of this single ApplyDamage call.
		this.Counterable = true;
		target.ApplyDamage(this, stat.attackPower, GameEnum.AttackType.NEUTRAL);
		this.Counterable = false;
	}

	protected override int ProcessDamage (Unit u, int dmg, GameEnum.AttackType element) {
		// While isSpecial is set, incoming damage becomes 0.
		return isSpecial ? 0 : base.ProcessDamage(u, dmg, element);
	}

	internal override bool ActionWindowShown {
		get {
			// actionWindow is null before the first tap and after RemoveUIControl.
			return this.actionWindow != null && this.actionWindow.IsActive;
		}
	}

	internal override void UpdateWindow () {
		if (this.ActionWindowShown) {
			// Just data update
			this.actionWindow.SetInfoHP(Health, BaseHealth);
		}
	}

	/// <summary>
	/// Heal cooldown on button 3: with DELAY_HEAL at 20, the text counts 20 down to 1 at one-second
	/// steps, and then the overlay is removed and heal is allowed again.
	/// </summary>
	private IEnumerator CountDelayHeal () {
		this.delayHeal = true;
		
		// Show the delay button
		int i = 3;
		this.ShowDelay(i);
		
		// Setup the delay text
		this.healDelayLeft = DELAY_HEAL;
		
		while (this.healDelayLeft > 0) {
			this.SetDelayText(i, this.healDelayLeft);
			yield return new WaitForSeconds(1f);
			
			this.healDelayLeft--;
		}
		
		this.healDelayLeft = 0;
		
		this.delayHeal = false;
		this.RemoveDelay(i);
	}

	internal override void RemoveUIControl () {
		if (this.actionWindow != null) {
			// Clears the delay overlays and drops the window reference, so the delay helpers and
			// UpdateWindow become no-ops until DoAction runs again.
			this.actionWindow.RemoveDelayButtons(this.handlers.Length);
			this.actionWindow = null;
		}
	}
	
	protected void ShowDelay (int i) {
		if (this.actionWindow != null) {
			// The helpers pass handlers.Length (4) along with the slot index, and do nothing when
			// no window has been opened.
			this.actionWindow.SetDelayButton(this.handlers.Length, i);
		}
	}

	protected void RemoveDelay (int i) {
		if (this.actionWindow != null) {
			this.actionWindow.RemoveDelayButton(this.handlers.Length, i);
		}
	}

	protected void SetDelayText (int i, int d) {
		if (this.actionWindow != null) {
			this.actionWindow.SetDelayText(this.handlers.Length, i, d);
		}
	}

	protected void CloseActionWindow () {
		if (this.actionWindow != null) {
			// Only deactivates the window's GameObject; the reference is kept for later delay
			// updates.
			this.actionWindow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Plays the death animation for 1 s. The revive countdown runs on gameManager because
	/// deactivating this object next stops coroutines started on the hero.
	/// </summary>
	private IEnumerator Die () {
		PersonalManager.Instance.AddHeroDeath();
		
		this.heroAnimator.Play(Hero.dieAnim);	
		yield return new WaitForSeconds(1f);

		if (this.gameManager != null) {
			this.gameManager.StartCoroutine(this.CountRevive());
		}

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs both at first spawn from Start and after CountRevive. It restores the tap handler and
	/// the enabled flag that the death branch in Update removed.
	/// </summary>
	private IEnumerator Revive () {
		Reset();
		SoundManager.Instance.PlaySFX("HeroRevived");
		this.heroAnimator.Play(Hero.spawnAnim);

		this.spawnFX.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		this.spawnFX.SetActive(false);
		
		this.Idle();		
		InputManager.Instance.AddTapPlayHandler(this.OnTap);
		this.enabled = true;
	}

	/// <summary>
	/// Resets combat flags and cooldowns, because StopAllCoroutines at death leaves the delay flags
	/// as they were.
	/// </summary>
	private void Reset () {
		this.idle = true;
		this.hasAttack = false;
		this.attacking = false;
		
		this.delayHeal = false;
		this.delaySkill = false;
		this.delaySpecial = false;
		
		this.healDelayLeft = 0;
		this.skillDelayLeft = 0;
		this.specialDelayLeft = 0;
		
		this.hp = stat.baseHP;
		this.ShowHPBar(GameSettings.CharHP);
	}

	private IEnumerator CountRevive () {
		// Create new delay in PlayBox
		int i = 4;
		float secondsLeft = TIME_REVIVE;
		PlayBox playBox = GameManager.PlayBoxUI;
		playBox.ShowDelay(i);
		playBox.SetDelayText(i, (int) secondsLeft);
		
		while (secondsLeft > 0) {
			yield return new WaitForSeconds(1f);
			
			// Update the time text
			secondsLeft--;
			playBox.SetDelayText(i, (int) secondsLeft);
		}
		
		// The object is reactivated before StartCoroutine, since Unity cannot start a coroutine on
		// an inactive object; facing is reset to the right.
		this.gameObject.SetActive(true);
		this.hpBarTransform.parent = null;
		this.unitTransform.right = Vector3.right;
		this.hpBarTransform.parent = this.unitTransform;

		StartCoroutine(this.Revive());
		
		// Remove that delay after done
		GameManager.PlayBoxUI.RemoveDelay(i);
	}

	internal override void ShowHPBar (bool show) {
		this.hpBar.SetActive(show);
	}

	/// <summary>
	/// Gains at most one level per call and counts nothing once level reaches nextExp.Length (9).
	/// </summary>
	internal void AddExp (int exp) {
		if (level < nextExp.Length) {
			experience += exp;

			if (experience >= nextExp[level]) {
				// The doubled multiplier applies only to the final level-up, from 8 to 9.
				int additionalStatMulti = (level < nextExp.Length - 1) ? 1 : 2; 
				
				// HP growth shrinks with level, from 8% at level 1 to 1% at level 8; for example,
				// 375 becomes (int)(375*1.08) = 405.
				stat.baseHP = (int) (stat.baseHP * (1f + ((9 - level) / 100f)));
				// Integer division: attack 50 gains 50/20 = 2 and defense 10 gains 10/4 = 2, while
				// attack under 20 or defense under 4 gains nothing.
				stat.attackPower += (stat.attackPower / 20) * additionalStatMulti;
				stat.defense += (stat.defense / 4) * additionalStatMulti;
				// With a multiplier of 1: 0.65 * 0.9 = 0.585 seconds; with 2 the delay drops by 20%.
				stat.attackDelay = stat.attackDelay * (1f - 0.1f * additionalStatMulti);
				
				// A living hero is refilled to the new maximum; a dead one gets it through Reset
				// on revive.
				if (hp > 0) hp = stat.baseHP;

				// Experience beyond the threshold is discarded, not carried over.
				experience = 0;
				level++;
				
				// Set the new level at PlayBoxUI
				GameManager.PlayBoxUI.SetLevelText(level);
				
				// Show level up particle.
				ParticlePoolManager.Instance.ShowLevelUp(Position);
			}
		}
	}
}
