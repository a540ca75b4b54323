/*
 * An archer hero with a paid Bomb skill aimed by a game tap and a free Meteo Bomb special. The
 * special plays a cutscene while the game is paused, launches a bomb upward, then drops a row of
 * pooled bombs. Both abilities use the base class's delay slots (1 skill, 2 special). specialState
 * keeps move and skill out during the launch phase, and isSpecial blocks a second cast and zeroes
 * incoming damage. While the special is cooling down, choosing it offers to buy out the remaining
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;

public class HeroArcher : Hero {
	/// <summary>
	/// Eleven drops are attempted from a pool of nine bombs; a drop is skipped when no pooled bomb
	/// is inactive.
	/// </summary>
	private const int METEOBOMB_NUMBER = 11;
	private const int THROWINGBOMB_POWER = 150;
	private const int METEOBOMB_POWER = 200;
	private const int DELAY_THROWBOMB = 20;
	private const int DELAY_METEOBOMB = 30;
	internal const string NAME = "Axxa Poho";
	/// <summary>
	/// Filled in the static constructor, before any instance's Awake assigns it to stat.
	/// </summary>
	internal static readonly Status STATUS;
	private Bomb throwingBomb;
	private Bomb[] meteoBombs;
	/// <summary>
	/// specialState is true from StartSpecial until CastMeteoBomb finishes the launch. isSpecial
	/// lasts longer, until 0.5 s after the drops start.
	/// </summary>
	private bool specialState = false;
	private Transform specialCutscene;
	private SpriteRenderer specialCutsceneRenderer;
	private SpriteRenderer blackLayerRenderer;
	private Transform specialSphere;
	private Transform specialSkillFXTransform;
	
	static HeroArcher () {
		STATUS = new Status();
		STATUS.baseHP = 375;
		STATUS.attackPower = 50;
		STATUS.defense = 10;
		STATUS.element = GameEnum.AttackType.NEUTRAL;
		STATUS.speed = 3f;
		STATUS.attackDelay = 0.65f;
	}
	
	protected override void Awake () {
		base.Awake();
		
		// Initiate the unit
		this.unitName = HeroArcher.NAME;
		this.stat = HeroArcher.STATUS;

		// Archer hero skills and specials
		this.skillSpriteName = "btnArcherHeroTembak";
		this.skillPrice = 100;
		this.skillName = "Bomb";
		this.specialSpriteName = "btnArcherHeroSpecial";
		this.specialName = "Meteo Bomb";

		// Overrides the base TYPE_NORMAL, since base.Awake has already run.
		this.unitType = TYPE_ARCHER;
	}

	// Use this for initialization
	protected override void Start () {
		base.Start();

		// Setup the throwing bomb
		this.throwingBomb = GameManager.CreateObject("Particles/Character/Bomb").GetComponent<Bomb>();

		// Setup the meteo bombs list
		this.meteoBombs = new Bomb[9];
		for (int i = 0; i < meteoBombs.Length; i++) {
			this.meteoBombs[i] = GameManager.CreateObject("Particles/Character/Bomb").GetComponent<Bomb>();
		}
	}

	protected override void TrySkill () {
		this.CloseActionWindow();
		
		// The cooldown is checked first, so no gold is touched while delaySkill is set.
		if (this.delaySkill == false) {
			// Gold is charged before specialState is checked, and given back when the skill is refused.
			if (this.gameManager.UseMoney(skillPrice)) {
				// Only able to use this skill if the current hero doesn't
				// Using any special.
				if (this.specialState == false) {
					NotificationBox.Instance.Show("Tap location to throw the weapon");
					// ThrowingBomb receives the world position of the next game tap.
					this.gameManager.SetGameTapHandler(this.ThrowingBomb);
					this.gameTapHandler = true;
				}
				else {
					this.gameManager.AddGold(skillPrice);
					SoundManager.Instance.PlaySFX("Failed");
					NotificationBox.Instance.Show("Bomb is cannot be used right now", 1f);
				}
			}
			else {
				SoundManager.Instance.PlaySFX("Failed");
				NotificationBox.Instance.Show("Not enough gold", 1f);
			}
		}
		else {
			SoundManager.Instance.PlaySFX("Failed");
			NotificationBox.Instance.ShowSkillDelay(skillName);
		}
	}

	protected override void TryMove () {
		// Move requests are silently ignored during the special's launch phase.
		if (this.specialState == false) {
			base.TryMove();
		}
	}

	protected override void TrySpecial () {
		this.CloseActionWindow();
		
		// isSpecial blocks a second cast outright; when only the cooldown blocks it, the buy-out
		// popup runs instead.
		if (this.isSpecial == false) {
			if (this.delaySpecial == false) {
				StartCoroutine(this.StartSpecial());
			}
			else {
				StartCoroutine(this.TryBypassMeteoBomb());
			}
		}
		else {
			// Fail to use because of doing special already.
			SoundManager.Instance.PlaySFX("Failed");
			NotificationBox.Instance.ShowSkillDelay("Meteo Bomb");
		}
	}

	private void ThrowingBomb (Vector2 targetPos) {
		this.gameTapHandler = false;
		this.gameManager.RemoveGameTapHandler();
		NotificationBox.Instance.Hide();
		
		// Checked again because the hero may have died or started the special between the request
		// and the tap.
		if (this.hp > 0 && this.specialState == false) {
			StartCoroutine(this.StartThrowingBomb(targetPos));
		}
	}

	private IEnumerator StartThrowingBomb (Vector2 targetPos) {
		this.idle = false;
		// The hero turns left only for targets on its left, and facing is reset to the right 0.5 s
		// after release.
		if (targetPos.x < Position.x) {
			this.hpBarTransform.parent = null;
			this.unitTransform.right = -Vector3.right;
			this.hpBarTransform.parent = this.unitTransform;
		}
		
		// The cooldown starts at the throw, before the bomb leaves the hand.
		StartCoroutine(this.CountDelayThrowingBomb());
		SoundManager.Instance.PlaySFX("LaunchBomb");
		this.heroAnimator.Play(Hero.skillAnim);

		yield return new WaitForSeconds(0.2f);
		
		this.throwingBomb.gameObject.SetActive(true);
		Vector2 bombPos = Position;
		// The release point is 0.4 to the right of and 0.6 above the hero's position.
		bombPos.x += 0.4f;
		bombPos.y += 0.6f;
		this.throwingBomb.Position = bombPos;
		// The launch velocity comes from GameManager.GetInitialVelocity for the release and tapped
		// points.
		this.throwingBomb.Body.velocity = GameManager.GetInitialVelocity(bombPos, targetPos);
		
		// Bomb will element neutral, and attack power = atk pwer * 3;
		this.throwingBomb.SetAttr(this, stat.attackPower * 3, GameEnum.AttackType.SKILL_NEUTRAL);

		this.Idle();
		this.idle = true;
		
		yield return new WaitForSeconds(0.5f);
		
		this.hpBarTransform.parent = null;
		this.unitTransform.right = Vector3.right;
		this.hpBarTransform.parent = this.unitTransform;
	}

	/// <summary>
	/// In order: the FX falls from y=7 to the hero over 0.5 s, enemies are notified through
	/// OnMeteoBomb, the sphere charges for 0.5 s, and the game pauses for a 1.5 s cutscene (fade
	/// in, hold, fade out). The game then resumes, CastMeteoBomb runs, and isSpecial clears 0.5 s
	/// later.
	/// </summary>
	private IEnumerator StartSpecial () {
		// Activate this special
		this.specialState = true;

		// Instance the cutscene if it doesn't exist
		if (this.specialCutscene == null) {
			GameObject clone = GameManager.CreateObject("PlayUI/CutsceneArcher");
			this.specialCutscene = clone.GetComponent<Transform>();
			this.specialCutsceneRenderer = clone.GetComponent<SpriteRenderer>();
			clone.SetActive(false);
			
			clone = GameManager.CreateObject("PlayUI/BlackLayer");
			this.blackLayerRenderer = clone.GetComponent<SpriteRenderer>();
			clone.SetActive(false);
			
			// Meteo-bomb sphere
			clone = GameManager.CreateObject("Particles/SpecialSphere");
			this.specialSphere = clone.GetComponent<Transform>();
			clone.SetActive(false);
			
			// Special skill FX while charging
			clone = GameManager.CreateObject("Particles/SpecialSkillFX");
			this.specialSkillFXTransform = clone.GetComponent<Transform>();
			clone.SetActive(false);
		}
		
		this.isSpecial = true;
		this.idle = false;
		
		// Preset fx to start position
		this.specialSkillFXTransform.gameObject.SetActive(true);
		float endSkillFXY = Position.y;
		Vector2 preSpecialSkillFXPos = Position;
		preSpecialSkillFXPos.y = 7f;
		this.specialSkillFXTransform.position = preSpecialSkillFXPos;
		
		float elapsedTime = 0;
		while (elapsedTime < 0.5f) {
			yield return null;
			
			elapsedTime += Time.deltaTime;
			// progress reaches 1 at 0.5 s; at 0.25 s the FX sits halfway between y=7 and the
			// hero's y.
			float progress = elapsedTime * 2f;
			preSpecialSkillFXPos.y = Mathf.Lerp(7f, endSkillFXY, progress);
			
			this.specialSkillFXTransform.position = preSpecialSkillFXPos;
		}
		
		this.gameManager.OnMeteoBomb(); // Enemies have mind freezed
		
		// And start charging
		SoundManager.Instance.PlaySFX("SpecialFX");
		this.specialSphere.position = Position;
		this.specialSphere.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		
		// Pause the game first
		this.gameManager.Pause(false);
		
		// Init the cutscene position
		float endX = -5f;
		
		this.blackLayerRenderer.gameObject.SetActive(true);
		this.specialCutscene.gameObject.SetActive(true);
		Color cLayer = this.blackLayerRenderer.color;
		cLayer.a = 0;
		this.blackLayerRenderer.color = cLayer;
		
		Color cCutscene = this.specialCutsceneRenderer.color;
		cCutscene.a = 0;
		this.specialCutsceneRenderer.color = cCutscene;
		
		Vector3 pos = this.specialCutscene.position;
		pos.x = 4.5f;
		this.specialCutscene.position = pos;
		
		// Stopwatch counts wall-clock time regardless of Time.timeScale, so the cutscene timing
		// does not depend on how Pause stops the game.
		Stopwatch timer = new Stopwatch();
		timer.Start();
		while (timer.ElapsedMilliseconds < 500) {
			yield return null;

			float progress = timer.ElapsedMilliseconds / 500f;
			cLayer.a = Mathf.Lerp(0f, 0.8f, progress);
			// Lerping to 2 makes the cutscene fully opaque by about 250 ms; the fade-out starts
			// from 1.
			cCutscene.a = Mathf.Lerp(0f, 2f, progress);
			// pos.x lerps from its current value each frame, so it eases from 4.5 toward 1 instead
			// of moving linearly.
			pos.x = Mathf.Lerp(pos.x, 1, progress);
			
			this.blackLayerRenderer.color = cLayer;
			this.specialCutsceneRenderer.color = cCutscene;
			this.specialCutscene.position = pos;
		}
		
		timer.Reset();
		timer.Start();
		while (timer.ElapsedMilliseconds < 500) {
			yield return null;
		}
		
		timer.Reset();
		timer.Start();
		while (timer.ElapsedMilliseconds < 500) {
			yield return null;

			float progress = timer.ElapsedMilliseconds / 500f;
			cLayer.a = Mathf.Lerp(0.8f, 0f, progress);
			cCutscene.a = Mathf.Lerp(1f, 0f, progress);
			pos.x = Mathf.Lerp(pos.x, endX, progress);
			
			this.blackLayerRenderer.color = cLayer;
			this.specialCutsceneRenderer.color = cCutscene;
			this.specialCutscene.position = pos;
		}
		
		timer.Stop();
		this.specialCutscene.gameObject.SetActive(false);
		this.blackLayerRenderer.gameObject.SetActive(false);
		this.gameManager.Resume();
		
		// Waits for the launch only; the drops started inside CastMeteoBomb keep running on their
		// own.
		yield return StartCoroutine(this.CastMeteoBomb());
		this.specialSphere.gameObject.SetActive(false);
		this.specialSkillFXTransform.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		this.isSpecial = false;
	}

	private IEnumerator CastMeteoBomb () {
		this.idle = false;
		
		// Started by name so TryBypassMeteoBomb can stop it with StopCoroutine using the same
		// string.
		StartCoroutine("CountDelayMeteoBomb");

		// This one has a longer cast.
		SoundManager.Instance.PlaySFX("MeteoBomb");
		this.heroAnimator.Play(Hero.specialAnim);

		yield return new WaitForSeconds(0.2f);
		
		Vector2 bPos = Position;
		bPos.y++;
		this.throwingBomb.Position = bPos;
		this.throwingBomb.gameObject.SetActive(true);
		// The bomb flies straight up at 10 units/s with no gravity and no collider until it passes
		// y=7, and then it is hidden.
		this.throwingBomb.Body.velocity = new Vector2(0f, 10f);
		this.throwingBomb.Body.gravityScale = 0f;
		this.throwingBomb.SetCollider(false);

		while (this.throwingBomb.Position.y < 7f) {
			yield return new WaitForFixedUpdate();
		}
		
		this.throwingBomb.gameObject.SetActive(false);
		
		this.Idle();
		// StartMeteoBomb is not awaited, so idle and specialState return at once while the drops
		// continue.
		StartCoroutine(this.StartMeteoBomb());
		
		this.idle = true;
		this.specialState = false;
	}

	private IEnumerator StartMeteoBomb () {
		// Drops fall at x = 1, 2, ..., 11 from y=7.2, one every 0.3 s. x advances even when a drop
		// is skipped. Each bomb deals attackPower*3, which is 150 for base attack 50.
		float x = 1f;
		const float Y = 7.2f;

		for (int idx = 0; idx < METEOBOMB_NUMBER; ) {
			// Get an available one.
			Bomb bomb = null;
			for (int i = 0; i < meteoBombs.Length; i++) {
				if (meteoBombs[i].gameObject.activeSelf == false) {
					bomb = meteoBombs[i];
					break;
				}
			}
			
			if (bomb != null) {
				bomb.SetAttr(this, stat.attackPower * 3, GameEnum.AttackType.SKILL_NEUTRAL);
				bomb.Position = new Vector2(x, Y);
				bomb.gameObject.SetActive(true);
			}
			
			x++;
			yield return new WaitForSeconds(0.3f);
			
			idx++;
		}
	}

	/// <summary>
	/// Skill cooldown on slot 1: it shows 20 down to 1 at one-second steps, then clears delaySkill
	/// and the overlay.
	/// </summary>
	private IEnumerator CountDelayThrowingBomb () {
		// Create new delay in controller
		this.delaySkill = true;
		int i = 1;
		this.ShowDelay(i);
		
		// Start counting until 0
		this.skillDelayLeft = DELAY_THROWBOMB;
		while (this.skillDelayLeft > 0) {
			// Update one second left
			this.SetDelayText(i, this.skillDelayLeft);
			yield return new WaitForSeconds(1f);
			
			// Le's count
			this.skillDelayLeft--;
		}
		
		// Make it zero to be likely sure
		this.skillDelayLeft = 0;
		
		this.delaySkill = false;
		this.RemoveDelay(i);
	}

	/// <summary>
	/// Special cooldown on slot 2, 30 seconds, counted the same way as the skill cooldown.
	/// </summary>
	private IEnumerator CountDelayMeteoBomb () {
		// Create new delay in controller
		this.delaySpecial = true;
		int i = 2;
		this.ShowDelay(i);
		
		// Start counting until 0
		this.specialDelayLeft = DELAY_METEOBOMB;
		while (this.specialDelayLeft > 0) {
			// Update one second left
			this.SetDelayText(i, this.specialDelayLeft);
			yield return new WaitForSeconds(1f);
			
			// Le's count
			this.specialDelayLeft--;
		}
		
		// Make it zero to be likely sure
		this.specialDelayLeft = 0;
		
		this.delaySpecial = false;
		this.RemoveDelay(i);
	}

	private IEnumerator TryBypassMeteoBomb () {
		// Pause the game
		this.gameManager.Pause(false);
		
		// Show the popup
		PopupBuyMenu popupBuy = GameManager.PopupBuy;	
		// Cost is 125 for each second left
		int cost = 125 * this.specialDelayLeft;
		// For example, 12 seconds left costs 125 * 12 = 1500.
		popupBuy.OfferCast("Meteo Bomb", cost);

		// Wait until true or false
		while (popupBuy.Showing) yield return null;

		// Money is deducted with OK button
		this.gameManager.Resume();

		// Check the result
		if (popupBuy.Success) {			
			// Cast the skill by stop the delay coroutine
			this.StopCoroutine("CountDelayMeteoBomb");
			
			// Make the skill as doesn't delay at all
			this.specialDelayLeft = 0;
			// Clearing delaySpecial first sends TrySpecial down the StartSpecial branch instead of
			// offering the popup again.
			this.delaySpecial = false;
			this.RemoveDelay(2);
			
			// Try to cast the skill
			this.TrySpecial();
		}
		else {
			SoundManager.Instance.PlaySFX("Failed");
			NotificationBox.Instance.ShowSkillDelay("Meteo Bomb");
		}
	}
}
