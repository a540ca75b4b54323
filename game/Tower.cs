/*
 * A tower that holds at most one unit. It tracks its own health and defense, lets the player tap
 * it to hire an archer or a mage through an action window and a button ring, and destroys itself
 * with an effect once its health runs out. While the tower is empty it listens for taps; seating a
 * unit removes that tap handler, and clearing the unit adds it back. Health is the tower's base HP
 * plus the seated unit's, and defense is the unit's value (or a default) scaled by a manager-wide
 * modifier. A princess occupant triggers a looping warning sound and marker when hit, and takes no
 * damage once the game is won.
 */
using UnityEngine;
using System.Collections;

public class Tower : Building {
	protected SpriteRenderer spriteRenderer;
	protected GameObject buildingEffect;
	protected Rigidbody2D towerBody;
	protected SpriteRenderer balconySpriteRenderer;
	protected GameObject hpBar;
	
	protected Unit unit;
	
	protected PlayUIManager uiManager;
	protected TowerManager towerManager;
	
	protected ActionWindow actionWindow;
	protected ButtonRing ring;
	protected BoxClassInfo boxClassInfo;
	
	internal int Level { get; set; }
	
	/// <summary>
	/// Combines the tower's own base with the seated unit's. For example, baseHP 100 with a unit
	/// whose BaseHealth is 50 gives 150. OnHeal refills hp to this total.
	/// </summary>
	internal override int BaseHealth {
		get {
			int hp = baseHP;
			
			if (unit != null) {
				hp += unit.BaseHealth;
			}
			
			return hp;
		}
	}
	
	private const int DEFAULT_DEFENSE = 3;
	
	/// <summary>
	/// Written only through SetDefense, so it always holds the modifier-scaled value.
	/// </summary>
	private int def;
	internal override int Defense {
		get {
			return def;
		}
	}
	
	/// <summary>
	/// Starts at 1 so SetDefense leaves values unscaled until Awake reads the manager's modifier.
	/// </summary>
	protected float defenseMod = 1;
	
	protected override void Awake () {
		base.Awake();
		
		unitName = string.Empty;
		unitType = TYPE_BUILDING;
		
		spriteRenderer = GetComponent<SpriteRenderer>();
		
		buildingEffect = unitTransform.Find("BuildingEffect").gameObject;
		buildingEffect.SetActive(false);
		
		hpBar = unitTransform.Find("HPBar").gameObject;
		
		towerBody = unitTransform.GetComponent<Rigidbody2D>();
		balconySpriteRenderer = unitTransform.Find("Balcony").GetComponent<SpriteRenderer>();
		
		towerManager = Singleton<TowerManager>.Instance;
		// Read before the SetDefense call below so that the default defense already includes the
		// modifier.
		defenseMod = towerManager.TowerDefenseMod;
		
		SetDefense(DEFAULT_DEFENSE);
	}
	
	protected override void Start () {
		base.Start();
		
		uiManager = Singleton<PlayUIManager>.Instance;
	}
	
	protected virtual void Update () {
		// Disabling the component stops further Update calls, so the destroy coroutine is started
		// only once.
		if (hp <= 0) {
			enabled = false;
			StartCoroutine(DestroyTower());
		}
	}
	
	/// <summary>
	/// The seated unit follows the tower only while it falls (negative y velocity). Horizontal
	/// velocity is zeroed every physics step, so the tower moves only vertically.
	/// </summary>
	void FixedUpdate () {	
		if (towerBody.velocity.y < 0 && unit != null) {
			unit.Position = unitTransform.position;
		}
		
		Vector2 vel = towerBody.velocity;
		vel.x = 0;
		towerBody.velocity = vel;
	}
	
	/// <summary>
	/// hp is reset to baseHP only while the component is enabled, and the new unit's base health is
	/// then added: baseHP 100 with a unit base of 40 gives 140. unit is assigned last because the
	/// handler toggling below compares the previous occupant with the new one.
	/// </summary>
	internal void SetUnit (Army u) {
		if (enabled) {
			hp = baseHP;
		}
		if (u != null) {
			hp += u.BaseHealth;
			
			Transform t = u.GetComponent<Transform>();
			t.position = unitTransform.position;
			
			u.gameObject.SetActive(true);
			// Upgrade and heal refill hp to the combined total, and retire empties the tower
			// through OnRetire.
			u.SetUpgradeEventHandler(OnUpgrade);
			u.SetHealEventHandler(OnHeal);
			u.SetRetireEventHandler(OnRetire);
			
			SetDefense(u.Defense);
		} else {
			SetDefense(DEFAULT_DEFENSE);
		}
		
		if (unit == null) {
			if (u != null) {
				// Going from empty to occupied cancels this component's coroutines and stops tap
				// handling. Going from occupied to empty restores tap handling. Any other
				// transition leaves the handler unchanged.
				StopAllCoroutines();	
				Singleton<InputManager>.Instance.RemoveTapTowerHandler(OnTap);
			}
		} else {
			if (u == null) {
				Singleton<InputManager>.Instance.AddTapTowerHandler(OnTap);
			}
		}
			
		unit = u;
	}
	
	/// <summary>
	/// Unlike the Army overload, this one always resets hp and registers no unit event handlers. It
	/// sets isPrincess, which turns on the hit-warning logic in ProcessDamage.
	/// </summary>
	internal void SetUnit (Princess u) {
		hp = baseHP;
		
		if (u != null) {
			hp += u.BaseHealth;
			
			Transform t = u.GetComponent<Transform>();
			t.position = unitTransform.position;
			
			t.gameObject.SetActive(true);
			
			SetDefense(u.Defense);
			
			isPrincess = true;
		} else {
			SetDefense(DEFAULT_DEFENSE);
		}
		
		if (unit == null) {
			if (u != null) {
				StopAllCoroutines();
				Singleton<InputManager>.Instance.RemoveTapTowerHandler(OnTap);
			}
		} else {
			if (u == null) {
				Singleton<InputManager>.Instance.AddTapTowerHandler(OnTap);
			}
		}
			
		unit = u;
	}
	
	private void OnUpgrade () {
		OnHeal();
	}
	
	/// <summary>
	/// Also resets current hp to the new base, so any unit bonus is dropped until the next heal or
	/// SetUnit.
	/// </summary>
	internal void SetBaseHealth (int val) {
		baseHP = val;
		hp = baseHP;
	}
	
	internal virtual void SetSprite (Sprite towerSprite, Sprite balconySprite) {
		spriteRenderer.sprite = towerSprite;
		balconySpriteRenderer.sprite = balconySprite;
	}

	/// <summary>
	/// Opens the UI only for an unconsumed tap inside the tower, and only while the tower has no
	/// vertical velocity. In both the window and the ring, slot 0 is the archer and slot 1 is the
	/// mage; a locked slot only closes the UI.
	/// </summary>
	protected override void OnTap (TouchEvent ev) {
		if (!ev.Consumed) {
			if (Contains(ev.WorldPos)) {
				if (towerBody.velocity.y == 0) {
					int buttonCount = 2;
					
					actionWindow = uiManager.GetActionWindow(this);
					ring = uiManager.ShowButtonRing(buttonCount, unitTransform);
					boxClassInfo = uiManager.GetBoxClassInfo();
					
					actionWindow.SetInfo(Title, UnitName, Health, BaseHealth);
					
					GameLabelButton[] buttons = actionWindow.Show(2);
					GameButton[] ringButtons = ring.GetButtons();
					
					if (Singleton<GameManager>.Instance.NoArcher) {
						buttons[0].SetText("Locked");
						buttons[0].SetSprite(uiManager.GetSprite("btnBuletLocked"), uiManager.GetSprite("btnBuletLockedSelected"));
						buttons[0].SetActionListener(ClosePlayUI, null);
						
						ringButtons[0].SetSprite(uiManager.GetSprite("btnBuletLocked"), uiManager.GetSprite("btnBuletLockedSelected"));
						ringButtons[0].SetActionListener(ClosePlayUI);
						
						buttons[0].RemoveConfirm();
						ringButtons[0].RemoveConfirm();
					} else {
						buttons[0].SetText("Archer\n$" + ArcherClass.PRICE);
						buttons[0].SetSprite(uiManager.GetSprite("btnArcher"), uiManager.GetSprite("btnArcherSelected"));
						
						// The second callback fills the class info box with the archer's base
						// stats.
						buttons[0].SetActionListener(SetArcher, () => {
							Status st = ArcherClass.BaseStatus;
							boxClassInfo.SetInfo(st.baseHP, st.attackPower, st.defense, BoxClassInfo.ClassInfo.OTHER);
							boxClassInfo.ShowOnActionWindow();
						});
						
						ringButtons[0].SetSprite(uiManager.GetSprite("btnArcher"), uiManager.GetSprite("btnArcherSelected"));
						ringButtons[0].SetActionListener(SetArcher);
					}
					
					if (Singleton<GameManager>.Instance.NoMage) {
						buttons[1].SetText("Locked");
						buttons[1].SetSprite(uiManager.GetSprite("btnBuletLocked"), uiManager.GetSprite("btnBuletLockedSelected"));
						
						ringButtons[1].SetSprite(uiManager.GetSprite("btnBuletLocked"), uiManager.GetSprite("btnBuletLockedSelected"));
						
						buttons[1].SetActionListener(ClosePlayUI, null);
						ringButtons[1].SetActionListener(ClosePlayUI);
						
						buttons[1].RemoveConfirm();
						ringButtons[1].RemoveConfirm();
					} else {
						buttons[1].SetText("Mage\n$" + MageClass.PRICE);
						buttons[1].SetSprite(uiManager.GetSprite("btnMage"), uiManager.GetSprite("btnMageSelected"));
						
						buttons[1].SetActionListener(SetMage, () => {
							Status st = MageClass.BaseStatus;
							boxClassInfo.SetInfo(st.baseHP, st.attackPower, st.defense, BoxClassInfo.ClassInfo.OTHER);
							boxClassInfo.ShowOnActionWindow();
						});
						
						ringButtons[1].SetSprite(uiManager.GetSprite("btnMage"), uiManager.GetSprite("btnMageSelected"));
						ringButtons[1].SetActionListener(SetMage);
					}
					
					// These overrides run after the normal setup and replace it. The archer
					// tutorial makes the mage slot only close the UI while keeping its label and
					// sprite. The mage tutorial shows the archer slot as locked.
					if (GameManager.Tutorial) {
						if (Singleton<TutorialScene>.Instance.IsTutorialArcher) {
							buttons[1].SetActionListener(ClosePlayUI, null);
							ringButtons[1].SetActionListener(ClosePlayUI);
							
							buttons[1].RemoveConfirm();
							ringButtons[1].RemoveConfirm();
						} else if (Singleton<TutorialScene>.Instance.IsTutorialMage) {
							buttons[0].SetText("Locked");
							buttons[0].SetSprite(uiManager.GetSprite("btnBuletLocked"), uiManager.GetSprite("btnBuletLockedSelected"));
							buttons[0].SetActionListener(ClosePlayUI, null);
							
							ringButtons[0].SetSprite(uiManager.GetSprite("btnBuletLocked"), uiManager.GetSprite("btnBuletLockedSelected"));
							ringButtons[0].SetActionListener(ClosePlayUI);
							
							buttons[0].RemoveConfirm();
							ringButtons[0].RemoveConfirm();
						}
					}
					
					// Each window button is linked with its ring counterpart in both directions.
					buttons[0].SetLink(ringButtons[0]);
					buttons[1].SetLink(ringButtons[1]);
					
					ringButtons[0].SetLink(buttons[0].GetButton());
					ringButtons[1].SetLink(buttons[1].GetButton());
					
					// Marking the tap consumed makes handlers that check Consumed, as this one
					// does, ignore the same tap.
					ev.Consumed = true;
					// With tap-to-confirm off, the confirm step is removed from all four buttons.
					if (!GameSettings.TapToConfirm) {
						for (int i = 0; i < buttonCount; i++) {
							buttons[i].RemoveConfirm();
							ringButtons[i].RemoveConfirm();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The UI closes before payment is attempted. On success the new archer is seated through
	/// SetUnit, which also swaps the tap handler. On failure a sound plays and a notice is shown.
	/// </summary>
	protected void SetArcher () {
		ClosePlayUI();
		if (Singleton<GameManager>.Instance.UseMoney(ArcherClass.PRICE)) {
			Army army = Army.CreateArcher(this);
			SetUnit(army);
		} else {
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.Show("Not enough gold", 1);
		}
	}
	
	protected void SetMage () {
		ClosePlayUI();
		if (Singleton<GameManager>.Instance.UseMoney(MageClass.PRICE)) {
			Army army = Army.CreateMage(this);
			SetUnit(army);
		} else {
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.Show("Not enough gold", 1);
		}
	}
	
	protected void ClosePlayUI () {
		// These references can be null after RemoveUIControl clears them.
		if (actionWindow != null) {
			actionWindow.gameObject.SetActive(false);
			if (boxClassInfo != null) {
				boxClassInfo.Visible = false;
			}
		}
		if (ring != null) {
			ring.gameObject.SetActive(false);
		}
	}
	
	internal override void RemoveUIControl() {
		actionWindow = null;
		ring = null;
		boxClassInfo = null;
	}
	
	/// <summary>
	/// Stops a running princess warning, closes the UI and stops listening for taps. It then plays
	/// the effect and waits 0.3 seconds before destroying the unit, notifying the manager and
	/// destroying the tower.
	/// </summary>
	protected virtual IEnumerator DestroyTower () {
		if (!warningStopped) {
			Singleton<SoundManager>.Instance.StopSFXLoop();
			warningPrincess.gameObject.SetActive(false);
		}
		
		ClosePlayUI();
		Singleton<InputManager>.Instance.RemoveTapTowerHandler(OnTap);
		
		Singleton<SoundManager>.Instance.PlaySFX("TowerDestroyed");
		
		buildingEffect.SetActive(true);
		
		yield return new WaitForSeconds(0.3f);
		
		if (unit != null) {
			unit.Destroy();
		}
		
		if (towerManager != null) {
			towerManager.NotifyDestroyed(this);
		}
		
		Destroy();
	}
	
	/// <summary>
	/// Registers the tap handler on every enable except in the Tako challenge.
	/// </summary>
	protected virtual void OnEnable () {
		if (!GameManager.TakoChallenge) {
			Singleton<InputManager>.Instance.AddTapTowerHandler(OnTap);
		}
	}
	
	protected void OnHeal () {
		hp = BaseHealth;
	}
	
	protected void OnRetire () {
		// The cast selects the Army overload, which restores tap handling and the default defense.
		SetUnit((Army) null);
	}
	
	internal override string Title {
		get {
			return "Hire Defender";
		}
	}
	
	internal override bool ActionWindowShown {
		get {
			return actionWindow != null && actionWindow.IsActive;
		}
	}
	
	internal override void UpdateWindow () {
		// An occupied tower delegates the window refresh to its unit.
		if (unit != null) {
			unit.UpdateWindow();
		} else if (ActionWindowShown) {
			actionWindow.SetInfoHP(Health, BaseHealth);
		}
	}
	
	internal override void ShowHPBar (bool show) {
		hpBar.SetActive(show);
	}
	
	protected void SetDefense (int def) {
		// Truncates toward zero: a defense of 3 with defenseMod 1.5 gives 4.5, stored as 4.
		this.def = (int) (def * defenseMod);
	}
	
	internal void SetTapHandler () {
		// Tap handling is restored only when no unit is seated.
		if (IsEmpty) {
			Singleton<InputManager>.Instance.AddTapTowerHandler(OnTap);
		}
	}
	
	internal bool WindowShown {
		get {
			return actionWindow != null && actionWindow.IsActive;
		}
	}
	
	internal bool IsEmpty {
		get {
			return unit == null;
		}
	}
	
	// Custom princess
	private bool isPrincess = false;
	/// <summary>
	/// Created on first use and parented to the seated unit.
	/// </summary>
	private Transform warningPrincess;
	/// <summary>
	/// warningStopped is true while no CountWarning loop is running. warningHide is set false by
	/// each hit and set true by the loop.
	/// </summary>
	private bool warningStopped = true, warningHide = true;

	/// <summary>
	/// Any hit other than DARK_MJOLNIR refreshes the warning, and the loop starts only if none is
	/// running. Damage is zeroed once the game is won and is otherwise returned unchanged.
	/// </summary>
	protected override int ProcessDamage (Unit u, int dmg, GameEnum.AttackType element) {
		if (isPrincess) {
			if (element != GameEnum.AttackType.DARK_MJOLNIR) {
				warningHide = false;
				if (warningStopped) {
					StartCoroutine(CountWarning());
				}
			}
			if (Singleton<GameManager>.Instance.Win) {
				dmg = 0;
			}
		}
		return dmg;
	}

	/// <summary>
	/// Each pass sets warningHide to true and waits 0.5 seconds; a hit during the wait sets it back
	/// to false, which keeps the loop going. With hits at 0 and 0.3 seconds, the check at 0.5
	/// continues the loop and the check at 1.0 ends it.
	/// </summary>
	private IEnumerator CountWarning () {
		warningStopped = false;
		
		if (warningPrincess == null) {
			warningPrincess = GameManager.CreateObject("PlayUI/WarningPrincess").GetComponent<Transform>();
			warningPrincess.parent = unit.transform;
			warningPrincess.localPosition = new Vector3(0.05f, 1.26f, 0);
		}
		
		warningPrincess.gameObject.SetActive(true);
		
		Singleton<SoundManager>.Instance.PlaySFXLoop("PrincessHit");
		while (!warningHide) {
			warningHide = true;
			yield return new WaitForSeconds(0.5f);
		}
		Singleton<SoundManager>.Instance.StopSFXLoop();
		
		warningPrincess.gameObject.SetActive(false);
		
		warningHide = true;
		warningStopped = true;
	}
}
