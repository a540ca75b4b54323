/*
 * Defines a hero whose skill takes gold, waits for a tap, and throws a sword at the tapped point.
 * Its special plays a falling effect and a cutscene while the game is paused, then sends four
 * waves outward in two pairs. TrySkill and TrySpecial are the entry points. The tap is routed
 * through the game manager to FlyingSword, which unregisters itself before throwing. Cooldowns run
 * as per-second coroutines that write delaySkill and skillDelayLeft, or delaySpecial and
 * specialDelayLeft, and isSpecial blocks a second special until the ritual ends.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class HeroMelee : Hero
{
#pragma warning disable
	/// <summary>
	/// The skill price is in gold, and the cooldowns are in seconds.
	/// </summary>
	const int FLYINGSWORD_PRICE = 100;
	const int FLYINGSWORD_DELAY = 20;
	const int SWORDQUAKE_DELAY = 30;
	const float SWORDQUAKE_SPEED = 6f;
	/// <summary>
	/// Created once in Start and reused for every cast.
	/// </summary>
	ThrowingAttack flyingSword;
	ThroughAttack[] swordQuake;
	internal const string NAME = "Jade Iegor";
	internal static readonly Status STATUS;

	Transform specialCutscene;
	SpriteRenderer specialCutsceneRenderer;
	SpriteRenderer blackLayerRenderer;
	Transform specialSphere;
	Transform specialSkillFXTransform;

	static HeroMelee()
	{
		STATUS.baseHP = 300;
		STATUS.attackPower = 40;
		STATUS.defense = 6;
		STATUS.element = GameEnum.AttackType.NEUTRAL;
		STATUS.speed = 3f;
		STATUS.attackDelay = 1f;
	}

	protected override void Awake()
	{
		base.Awake();
		unitName = NAME;
		stat = STATUS;
		skillSpriteName = "btnKnightHeroTembak";
		skillPrice = FLYINGSWORD_PRICE;
		skillName = "Flying Sword";
		specialSpriteName = "btnKnightHeroSpecial";
		specialName = "Sword Quake";
		unitType = TYPE_NORMAL;
	}

	protected override void Start()
	{
		base.Start();
		flyingSword = GameManager.CreateObject("Particles/Character/FlyingSword").GetComponent<ThrowingAttack>();
		swordQuake = new ThroughAttack[4];
		// Four wave objects; StartSwordQuake sends indexes 0 and 1 right and indexes 2 and 3 left.
		for (int i = 0; i < swordQuake.Length; i++)
		{
			swordQuake[i] = GameManager.CreateObject("Particles/Character/SwordQuake").GetComponent<ThroughAttack>();
		}
	}

	protected override void TrySkill()
	{
		CloseActionWindow();
		if (!delaySkill)
		{
			// Gold is taken here, before the tap, while the cooldown starts only when the sword is
			// actually thrown.
			if (gameManager.UseMoney(skillPrice))
			{
				NotificationBox.Instance.Show("Tap location to throw the weapon", 0f);
				gameManager.SetGameTapHandler(FlyingSword);
				// Marks a pending tap handler; FlyingSword clears it when the tap arrives.
				gameTapHandler = true;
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
			NotificationBox.Instance.ShowSkillDelay("Flying Sword");
		}
	}

	protected override void TrySpecial()
	{
		CloseActionWindow();
		if (isSpecial)
		{
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.ShowSkillDelay("Sword Quake");
		}
		else if (delaySpecial)
		{
			// offer to bypass the delay by paying for it.
			StartCoroutine(TryBypassSwordQuake());
		}
		else
		{
			StartCoroutine(StartSpecial());
		}
	}

	void FlyingSword(Vector2 targetPos)
	{
		// The handler removes itself first, so one tap throws one sword; if Health has reached 0,
		// nothing is thrown.
		gameTapHandler = false;
		gameManager.RemoveGameTapHandler();
		NotificationBox.Instance.Hide();
		if (Health > 0)
		{
			StartCoroutine(StartFlyingSword(targetPos));
		}
	}

	IEnumerator StartFlyingSword(Vector2 targetPos)
	{
		idle = false;
		// When the tap is left of the hero, the hero turns to face left; the HP bar is unparented
		// during the turn so it keeps its world orientation, then reattached.
		if (targetPos.x < Position.x)
		{
			hpBarTransform.parent = null;
			unitTransform.right = -Vector3.right;
			hpBarTransform.parent = unitTransform;
		}
		StartCoroutine(CountDelayFlyingSword());
		Singleton<SoundManager>.Instance.PlaySFX("ThrowWeapon");
		heroAnimator.Play(Hero.skillAnim);
		yield return new WaitForSeconds(0.2f);
		// Damage is twice attack power, 80 with the base 40.
		flyingSword.Throw(this, targetPos, stat.attackPower * 2, 10f);
		Idle();
		idle = true;
		// Half a second after the throw, the hero turns back to face right, whichever way it was
		// facing.
		yield return new WaitForSeconds(0.5f);
		hpBarTransform.parent = null;
		unitTransform.right = Vector3.right;
		hpBarTransform.parent = unitTransform;
	}

	IEnumerator StartSpecial()
	{
		// Created on the first special only, then toggled active for later casts.
		if(specialCutscene == null)
		{
			GameObject o = GameManager.CreateObject("PlayUI/CutsceneKnight");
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
		float yTarget = Position.y;
		Vector2 fxPos = Position;
		fxPos.y = 7f;
		specialSkillFXTransform.position = fxPos;
		float elapsedTime = 0f;
		// The effect falls from y 7 to the hero's height in 0.5 s; r reaches 1 at 0.5 s, and
		// Mathf.Lerp clamps anything above that.
		while (elapsedTime < 0.5f)
		{
			yield return null;

			elapsedTime += Time.deltaTime;
			float r = elapsedTime * 2f;
			fxPos.y = Mathf.Lerp(7f, yTarget, r);
			specialSkillFXTransform.position = fxPos;
		}

		gameManager.OnSwordQuake();
		Singleton<SoundManager>.Instance.PlaySFX("SpecialFX");
		specialSphere.position = Position;
		specialSphere.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);

		// From here on, timing uses a Stopwatch on wall-clock time instead of Time.deltaTime.
		gameManager.Pause(false);
		float endX = 11.43f;
		blackLayerRenderer.gameObject.SetActive(true);
		specialCutscene.gameObject.SetActive(true);
		Color cLayer = blackLayerRenderer.color;
		cLayer.a = 0;
		blackLayerRenderer.color = cLayer;
		Color cCutscene = specialCutsceneRenderer.color;
		cCutscene.a = 0;
		specialCutsceneRenderer.color = cCutscene;
		Vector3 pos = specialCutscene.position;
		pos.x = -2f;
		specialCutscene.position = pos;

		Stopwatch stopwatch = new Stopwatch();
		stopwatch.Start();

		// Fade in over 500 ms: the layer alpha goes to 0.8, the cutscene alpha to 1, and x eases
		// from -2 toward 0 by lerping from its current value each frame.
		while (stopwatch.ElapsedMilliseconds < 500)
		{
			yield return null;
			float r = stopwatch.ElapsedMilliseconds / 500f;
			cLayer.a = Mathf.Lerp(0f, 0.8f, r);
			cCutscene.a = Mathf.Lerp(0f, 1f, r);
			pos.x = Mathf.Lerp(pos.x, 0f, r);
			blackLayerRenderer.color = cLayer;
			specialCutsceneRenderer.color = cCutscene;
			specialCutscene.position = pos;
		}

		stopwatch.Reset();
		stopwatch.Start();

		// A 500 ms hold in which nothing changes.
		while (stopwatch.ElapsedMilliseconds < 500)
		{
			yield return null;
		}

		stopwatch.Reset();
		stopwatch.Start();
		// Over 500 ms the layer fades out and the cutscene slides toward x 11.43; the cutscene's
		// alpha is left unchanged until it is deactivated below.
		while (stopwatch.ElapsedMilliseconds < 500)
		{
			yield return null;
			float r = stopwatch.ElapsedMilliseconds / 500f;
			cLayer.a = Mathf.Lerp(0.8f, 0f, r);
			pos.x = Mathf.Lerp(pos.x, endX, r);
			blackLayerRenderer.color = cLayer;
			specialCutscene.position = pos;
		}

		stopwatch.Stop();
		specialCutscene.gameObject.SetActive(false);
		blackLayerRenderer.gameObject.SetActive(false);
		gameManager.Resume();
		// The sphere and falling effect stay shown through the quake, and isSpecial clears 0.5 s
		// after they are hidden.
		yield return StartCoroutine(StartSwordQuake());
		specialSphere.gameObject.SetActive(false);
		specialSkillFXTransform.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		isSpecial = false;
	}

	IEnumerator StartSwordQuake()
	{
		idle = false;
		// Started by name so TryBypassSwordQuake can stop it with StopCoroutine by the same name.
		StartCoroutine("CountDelaySwordQuake");
		heroAnimator.Play(Hero.specialAnim);
		// let the attack going.
		yield return new WaitForSeconds(0.3f);

		Singleton<SoundManager>.Instance.PlaySFX("SwordQuake");
		Vector2 pos = Position;
		// All four waves start at the hero with twice attack power; the two pairs launch 0.2 s
		// apart at 6 units per second in opposite directions.
		for (int idx = 0; idx < swordQuake.Length; idx++)
		{
			swordQuake[idx].Position = pos;
			swordQuake[idx].SetAttr(this, stat.attackPower * 2, GameEnum.AttackType.SKILL_NEUTRAL);
		}

		swordQuake[0].gameObject.SetActive(true);
		swordQuake[2].gameObject.SetActive(true);
		swordQuake[0].Body.velocity = new Vector2(SWORDQUAKE_SPEED, 0);
		swordQuake[2].Body.velocity = new Vector2(-SWORDQUAKE_SPEED, 0);

		yield return new WaitForSeconds(0.2f);
		swordQuake[1].gameObject.SetActive(true);
		swordQuake[3].gameObject.SetActive(true);
		swordQuake[1].Body.velocity = new Vector2(SWORDQUAKE_SPEED, 0);
		swordQuake[3].Body.velocity = new Vector2(-SWORDQUAKE_SPEED, 0);

		yield return new WaitForSeconds(0.1f);
		// The hero returns to idle 0.6 s (0.3 + 0.2 + 0.1) after the special animation starts.
		Idle();
		idle = true;
	}

	/// <summary>
	/// Shows 20 down to 1 in delay slot 1, one second each, then clears the flag and the slot.
	/// </summary>
	IEnumerator CountDelayFlyingSword()
	{
		delaySkill = true;
		const int i = 1;
		ShowDelay(i);
		skillDelayLeft = FLYINGSWORD_DELAY;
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

	/// <summary>
	/// Shows 30 down to 1 in delay slot 2; TryBypassSwordQuake can stop it early.
	/// </summary>
	IEnumerator CountDelaySwordQuake()
	{
		delaySpecial = true;
		const int i = 2;
		ShowDelay(i);
		specialDelayLeft = SWORDQUAKE_DELAY;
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

	IEnumerator TryBypassSwordQuake()
	{
		// stop while popup is opened.
		gameManager.Pause(false);
		PopupBuyMenu popupBuy = GameManager.PopupBuy;
		// The price is 125 gold per remaining second, so 8 seconds left costs 1000.
		int cost = 125 * specialDelayLeft;
		popupBuy.OfferCast("Sword Quake", cost);
		// wait until popup is hidden.
		while (popupBuy.Showing)
		{
			yield return null;
		}
		// resume, no matter when player success to buy or not
		gameManager.Resume();
		if (popupBuy.Success)
		{
			// stop delay coroutine.
			StopCoroutine("CountDelaySwordQuake");
			specialDelayLeft = 0;
			delaySpecial = false;
			RemoveDelay(2);
			// force to cast ultimate skill.
			TrySpecial();
		}
		else
		{
			Singleton<SoundManager>.Instance.PlaySFX("Failed");
			NotificationBox.Instance.ShowSkillDelay("Sword Quake");
		}
	}
}
