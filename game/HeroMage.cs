/*
 * Defines a hero whose skill costs gold and fires one piercing projectile to the right. Its
 * special plays a falling effect and a cutscene while the game is paused, then flies the hero up
 * to fire two blasts in opposite directions. TrySkill and TrySpecial are the entry points, and
 * each starts coroutines that set idle false while acting. Each ability also starts a per-second
 * cooldown coroutine that writes delaySkill and skillDelayLeft, or delaySpecial and
 * specialDelayLeft. specialState blocks movement and the skill from the start of the special until
 * the hero lands, and isSpecial blocks a second special until the blast coroutine ends.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class HeroMage : Hero
{
#pragma warning disable
	/// <summary>
	/// Cooldowns in seconds, each counted down one per second by its CountDelay coroutine.
	/// </summary>
	const int DELAY_LASERARROW = 20;
	const int DELAY_LASERBLAST = 30;
	const float LASERARROW_SPEED = 10f;
	/// <summary>
	/// Hashes are computed once per type so Animator.Play can be called without string lookups.
	/// </summary>
	static readonly int flyUpAnim = Animator.StringToHash("FlyUpAnimation");
	static readonly int flyDownAnim = Animator.StringToHash("FlyDownAnimation");
	static readonly int preSpecialAnim = Animator.StringToHash("PreSpecialAnimation");
	GameObject magicCircle, magicCircle2;
	ThroughAttack laserArrow;
	/// <summary>
	/// True from the start of StartSpecial until the hero lands at the end of StartLaserBlast;
	/// TryMove and TrySkill refuse to act while it is set.
	/// </summary>
	bool specialState;
	internal const string NAME = "Leila Tawning";
	internal static readonly Status STATUS;

	/// <summary>
	/// Created on the first special only, then toggled active for later casts.
	/// </summary>
	Transform specialCutscene;
	SpriteRenderer specialCutsceneRenderer;
	SpriteRenderer blackLayerRenderer;
	Transform specialSphere;
	Transform specialSkillFXTransform;

	/// <summary>
	/// Base stats shared by every instance of this hero; Awake assigns them to stat.
	/// </summary>
	static HeroMage()
	{
		STATUS.baseHP = 465;
		STATUS.attackPower = 60;
		STATUS.defense = 16;
		STATUS.element = GameEnum.AttackType.DARK;
		STATUS.speed = 3f;
		STATUS.attackDelay = 0.5f;
	}

	protected override void Awake()
	{
		base.Awake();
		// Both circles start hidden and are shown only while StartLaserBlast hovers and fires.
		magicCircle = unitTransform.Find("MagicCircle").gameObject;
		magicCircle.SetActive(false);
		magicCircle2 = unitTransform.Find("MagicCircle2").gameObject;
		magicCircle2.SetActive(false);
		unitName = NAME;
		stat = STATUS;
		skillSpriteName = "btnMageHeroTembak";
		skillPrice = 100;
		skillName = "Laser Arrow";
		specialSpriteName = "btnMageHeroSpecial";
		specialName = "Laser Blast";
		unitType = TYPE_MAGE;
	}

	protected override void Start()
	{
		base.Start();
		// One projectile per hero is reused for every cast, so each cast repositions and
		// relaunches the same object.
		laserArrow = GameManager.CreateObject("Particles/Character/LaserArrow").GetComponent<ThroughAttack>();
	}

	protected override void TryMove()
	{
		if (!specialState)
		{
			base.TryMove();
		}
	}

	protected override void TrySkill()
	{
		CloseActionWindow();
		// Checks run in this order: cooldown first, then gold, then the special state.
		if (!delaySkill)
		{
			// Gold is taken before the special-state check and given back when the cast is refused
			// during the special.
			if (gameManager.UseMoney(skillPrice))
			{
				if (!specialState)
				{
					StartCoroutine(StartLaserArrow());
				}
				else
				{
					gameManager.AddGold(skillPrice);
					Singleton<SoundManager>.Instance.PlaySFX("Failed");
					NotificationBox.Instance.Show("Laser Arrow is cannot be used right now");
				}
			}
			else
			{
				Singleton<SoundManager>.Instance.PlaySFX("Failed");
				NotificationBox.Instance.Show("Not enough gold");
			}
		}
		else
		{
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.ShowSkillDelay("Laser Arrow");
		}
	}

	// laser arrow casting phase.
	IEnumerator StartLaserArrow()
	{
		// The cooldown starts at once, so the 20 seconds include the 0.3 second wind-up before the
		// arrow appears.
		idle = false;
		StartCoroutine(CountDelayLaserArrow());
		heroAnimator.Play(Hero.skillAnim);
		yield return new WaitForSeconds(0.3f);
		Singleton<SoundManager>.Instance.PlaySFX("LaserArrow");
		// The arrow appears 0.3 units right of and above the hero and always flies right; its
		// damage is four times attack power, 240 with the base 60.
		Vector2 pos = Position;
		pos.x += 0.3f;
		pos.y += 0.3f;
		laserArrow.Position = pos;
		laserArrow.SetAttr(this, stat.attackPower * 4, GameEnum.AttackType.SKILL_NEUTRAL);
		laserArrow.gameObject.SetActive(true);
		laserArrow.Body.velocity = new Vector2(LASERARROW_SPEED, 0f);
		Idle();
		idle = true;
	}

	/// <summary>
	/// Shows 20, 19 ... 1 in delay slot 1, one second each, then clears the flag and the slot,
	/// about 20 seconds in all.
	/// </summary>
	IEnumerator CountDelayLaserArrow()
	{
		delaySkill = true;
		const int i = 1;
		ShowDelay(i);
		skillDelayLeft = DELAY_LASERARROW;
		while (skillDelayLeft > 0)
		{
			SetDelayText(i, skillDelayLeft);
			yield return new WaitForSeconds(1f);
			skillDelayLeft--;
		}
		skillDelayLeft = 0;
		delaySkill = false;
		RemoveDelay(i);
	}

	protected override void TrySpecial()
	{
		CloseActionWindow();
		// isSpecial is checked first, so while a special runs the player gets the delay message
		// rather than the paid bypass offer.
		if (isSpecial)
		{
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.ShowSkillDelay("Laser Blast");
		}
		else if (delaySpecial)
		{
			// offer to bypass the delay by paying for it.
			StartCoroutine(TryBypassLaserBlast());
		}
		else
		{
			StartCoroutine(StartSpecial());
		}
	}

	// special casting ritual.
	IEnumerator StartSpecial()
	{
		// Set before any yield so movement and the skill are blocked for the whole ritual.
		specialState = true;

		// do this check once.
		if(specialCutscene == null)
		{
			GameObject o = GameManager.CreateObject("PlayUI/CutsceneMage");
			specialCutscene = o.GetComponent<Transform>();
			specialCutsceneRenderer = o.GetComponent<SpriteRenderer>();
			o.SetActive(false);

			o = GameManager.CreateObject("PlayUI/BlackLayer");
			blackLayerRenderer = o.GetComponent<SpriteRenderer>();
			o.SetActive(false);

			o = GameManager.CreateObject("Particles/SpecialSphere");
			specialSphere = o.GetComponent<Transform>();
			o.SetActive(false);

			o = GameManager.CreateObject("Particles/SpecialSkillFX");
			specialSkillFXTransform = o.GetComponent<Transform>();
			o.SetActive(false);
		}

		isSpecial = true;
		idle = false;
		specialSkillFXTransform.gameObject.SetActive(true);
		// The effect falls from y 7 to the hero's height in 0.5 s: r is elapsed times 2, so at
		// 0.25 s r is 0.5 and the effect is halfway; Mathf.Lerp clamps r above 1, so it stops at
		// the hero.
		float yTarget = Position.y;
		Vector2 fxPos = Position;
		fxPos.y = 7f;
		specialSkillFXTransform.position = fxPos;
		float elapsedTime = 0f;
		while(elapsedTime < 0.5f)
        {
			yield return null;

			elapsedTime += Time.deltaTime;
			float r = elapsedTime * 2f;
			fxPos.y = Mathf.Lerp(7f, yTarget, r);
			specialSkillFXTransform.position = fxPos;
        }

		gameManager.OnLaserBlast();
		Singleton<SoundManager>.Instance.PlaySFX("SpecialFX");
		specialSphere.position = Position;
		specialSphere.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);

		// From here on, timing uses a Stopwatch on wall-clock time instead of Time.deltaTime, so
		// it does not depend on game time.
		gameManager.Pause(false);
		float startY = -2f;
		float endY = 0f;
		blackLayerRenderer.gameObject.SetActive(true);
		specialCutscene.gameObject.SetActive(true);
		Color cLayer = blackLayerRenderer.color;
		cLayer.a = 0f;
		blackLayerRenderer.color = cLayer;
		Color cCutscene = specialCutsceneRenderer.color;
		cCutscene.a = 0f;
		specialCutsceneRenderer.color = cCutscene;
		Vector3 pos = specialCutscene.position;
		pos.y = startY;
		specialCutscene.position = pos;

		Stopwatch stopwatch = new Stopwatch();
		stopwatch.Start();

		// Fade in over 500 ms, with both alphas going from 0 to 0.8 and the cutscene rising from y
		// -2 by r capped at 1; at 250 ms, r is 0.5, the alpha is 0.4 and y is -1.5.
		while (stopwatch.ElapsedMilliseconds < 500)
		{
			yield return null;
			float r = stopwatch.ElapsedMilliseconds / 500f;
			cLayer.a = Mathf.Lerp(0f, 0.8f, r);
			cCutscene.a = Mathf.Lerp(0f, 0.8f, r);
			pos.y = startY + (r > 1 ? 1 : r);
			blackLayerRenderer.color = cLayer;
			specialCutsceneRenderer.color = cCutscene;
			specialCutscene.position = pos;
		}

		// r is divided by 1000 here, so over 400 ms the cutscene climbs at most 0.4 more, from
		// about -1 to about -0.6.
		startY = pos.y;
		stopwatch.Reset();
		stopwatch.Start();

		while (stopwatch.ElapsedMilliseconds < 400)
		{
			yield return null;
			float r = stopwatch.ElapsedMilliseconds / 1000f;
			pos.y = startY + (r > 0.4f ? 0.4f : r);
			specialCutscene.position = pos;
		}

		stopwatch.Reset();
		stopwatch.Start();
		// Over 250 ms both alphas fade from 0.8 to 0, and y is eased toward endY 0 by lerping from
		// its current value each frame.
		while (stopwatch.ElapsedMilliseconds < 250)
		{
			yield return null;
			float r = stopwatch.ElapsedMilliseconds / 250f;
			cLayer.a = Mathf.Lerp(0.8f, 0f, r);
			cCutscene.a = Mathf.Lerp(0.8f, 0f, r);
			pos.y = Mathf.Lerp(pos.y, endY, r);
			blackLayerRenderer.color = cLayer;
			specialCutsceneRenderer.color = cCutscene;
			specialCutscene.position = pos;
		}

		stopwatch.Stop();
		specialCutscene.gameObject.SetActive(false);
		blackLayerRenderer.gameObject.SetActive(false);
		specialSphere.gameObject.SetActive(false);
		specialSkillFXTransform.gameObject.SetActive(false);
		// The game resumes before the attack; isSpecial clears only after StartLaserBlast has
		// fully finished, landing included.
		gameManager.Resume();
		yield return StartCoroutine(StartLaserBlast());
		isSpecial = false;
	}

	// laser blast attack phase.
	IEnumerator StartLaserBlast()
	{
		float yStart = Position.y;
		idle = false;
		// The collider stays off from takeoff until the hero is back at its starting height.
		unitCollider.enabled = false;
		// Started by name so TryBypassLaserBlast can stop it with StopCoroutine by the same name.
		StartCoroutine("CountDelayLaserBlast");
		heroAnimator.Play(flyUpAnim);
		// fly up.
		heroBody.velocity = new Vector2(0f, 7f);
		float yTarget = 3f;
		// The hero rises at 7 units per second and is checked each physics step, then snaps to
		// exactly y 3, since the last step usually overshoots.
		while (Position.y < yTarget)
		{
			yield return new WaitForFixedUpdate();
		}

		Position = new Vector2(Position.x, yTarget);
		heroBody.velocity = Vector2.zero;
		heroAnimator.Play(preSpecialAnim);
		magicCircle.SetActive(true);
		// let the magic to start.
		yield return new WaitForSeconds(0.2f);
		Singleton<SoundManager>.Instance.PlaySFX("LaserBlast");
		heroAnimator.Play(specialAnim);
		magicCircle2.SetActive(true);
		float x = Position.x;
		float y = 4.07f;
		// Two pooled blasts start at the hero's x and y 4.07 and move apart at 7 units per second,
		// each dealing four times attack power.
		LaserBlast[] laserBlast = new LaserBlast[]
		{
			ParticlePoolManager.Instance.GetLaserBlast(),
			ParticlePoolManager.Instance.GetLaserBlast()
		};
		GameObject[] laserObject = new GameObject[laserBlast.Length];
		for (int idx = 0; idx < 2; idx++)
		{
			laserObject[idx] = laserBlast[idx].gameObject;
			laserBlast[idx].SetAttr(this, stat.attackPower * 4, GameEnum.AttackType.NEUTRAL);
			laserBlast[idx].Position = new Vector3(x, y);
			laserObject[idx].SetActive(true);
		}

		laserBlast[0].Body.velocity = new Vector2(-7f, 0);
		laserBlast[1].Body.velocity = new Vector2(7f, 0);
		// wait until done.
		while (laserObject[0].activeSelf || laserObject[1].activeSelf)
		{
			// Ends only once both blast objects are inactive.
			yield return null;
		}

		// end of attack.
		magicCircle.SetActive(false);
		magicCircle2.SetActive(false);
		heroAnimator.Play(flyDownAnim);
		// fall down.
		heroBody.velocity = new Vector2(0, -7f);
		// The hero descends to the height it had before takeoff and snaps to it, and only then are
		// the collider, idle and specialState restored.
		while (Position.y > yStart)
		{
			yield return new WaitForFixedUpdate();
		}

		heroBody.velocity = Vector2.zero;
		Position = new Vector2(Position.x, yStart);
		Idle();
		unitCollider.enabled = true;
		idle = true;
		specialState = false;
	}

	/// <summary>
	/// The same countdown as the skill's, but 30 seconds long in slot 2; TryBypassLaserBlast can
	/// stop it early.
	/// </summary>
	IEnumerator CountDelayLaserBlast()
	{
		delaySpecial = true;
		const int i = 2;
		ShowDelay(i);
		specialDelayLeft = DELAY_LASERBLAST;
		while (specialDelayLeft > 0)
		{
			SetDelayText(i, specialDelayLeft);
			yield return new WaitForSeconds(1f);
			specialDelayLeft--;
		}
		specialDelayLeft = 0;
		delaySpecial = false;
		RemoveDelay(i);
	}

	IEnumerator TryBypassLaserBlast()
	{
		// stop while popup is opened.
		gameManager.Pause(false);
		PopupBuyMenu popupBuy = GameManager.PopupBuy;
		// The price is 125 gold per remaining second, so 12 seconds left costs 1500.
		int cost = 125 * specialDelayLeft;
		popupBuy.OfferCast("Laser Blast", cost);
		// wait until popup is hidden.
		while (popupBuy.Showing)
		{
			yield return null;
		}
		// resume, no matter if player fail or not to buy.
		gameManager.Resume();
		if (popupBuy.Success)
		{
			// stop delay coroutine.
			StopCoroutine("CountDelayLaserBlast");
			// set locking attributes to false.
			specialDelayLeft = 0;
			delaySpecial = false;
			RemoveDelay(2);
			// force to cast ultimate skill.
			TrySpecial();
		}
		else
		{
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.ShowSkillDelay("Laser Blast");
		}
	}
}
