/*
 * Plays the opening cutscene by activating scene objects one after another and waiting for each
 * object's animation to finish, then moves to the tutorial. A blinking Skip button and the Escape
 * key jump straight to the tutorial, stopping the sequence. Only a sequence that runs to its end
 * reports the opening as watched and saves data.
 */
using UnityEngine;
using System.Collections;

public class Opening : GameGUI
{
	public AudioClip bgm;
	private GameObject bgDark;
	private GameObject ground;
	private GameObject evilKing;
	private GameObject evilKingEye;
	private GameObject evilKingJaw;
	private GameObject princess;
	GameObject[] enemies;

	SoundManager soundManager;
	private GButton skipButton;
	/// <summary>
	/// Tint for the Skip button; only its alpha is changed each frame.
	/// </summary>
	private Color c = Color.white;

	private void Start()
	{
		GUIStyle style = new GUIStyle();
		style.normal.textColor = Color.white;
		style.hover = style.normal;
		style.active = style.normal;
		style.focused = style.normal;
		style.font = GameGUI.gameSkin.label.font;
		style.fontSize = 40;
		style.fontStyle = FontStyle.Bold;

		skipButton = new GButton("Skip", style);
		skipButton.SetBounding(new Rect(GameGUI.ORIGINAL_WIDTH - 150, GameGUI.ORIGINAL_HEIGHT - 70, 100, 50));
		skipButton.SetOnPressed(x => ToTutorial());

		soundManager = Singleton<SoundManager>.Instance;
		bgDark = GameObject.Find("BGDark");
		bgDark.SetActive(false);

		ground = GameObject.Find("Ground");
		ground.SetActive(false);

		evilKing = GameObject.Find("EvilKing");
		Transform trans = evilKing.GetComponent<Transform>();
		evilKingEye = trans.Find("Eye").gameObject;
		evilKingJaw = trans.Find("Jaw").gameObject;
		evilKing.SetActive(false);

		princess = GameObject.Find("Princess");
		princess.SetActive(false);

		// Expects scene objects named Enemy1, Enemy2 and Enemy3.
		enemies = new GameObject[3];
		for (int i = 0; i < enemies.Length; i++)
		{
			enemies[i] = GameObject.Find("Enemy" + (i + 1));
			enemies[i].SetActive(false);
		}

		if (bgm != null)
			soundManager.PlayBGM(bgm, true);
		StartCoroutine(StartInvasion());
	}
	private IEnumerator StartInvasion()
	{
		yield return StartCoroutine(WaitAnimation(bgDark));

		ground.SetActive(true);
		yield return StartCoroutine(WaitAnimation(evilKing));
		yield return StartCoroutine(WaitAnimation(evilKingEye));
		yield return StartCoroutine(WaitAnimation(evilKingJaw));

		// Once the king's parts finish their entry animations, they switch together into their
		// final states.
		evilKing.GetComponent<Animator>().Play("OpeningEvilKingFinal");
		evilKingEye.GetComponent<Animator>().Play("OpeningEvilEyeFinal");
		evilKingJaw.GetComponent<Animator>().Play("OpeningEvilJawFinal");
		yield return new WaitForSeconds(0.7f);

		yield return StartCoroutine(WaitAnimation(princess));
		yield return new WaitForSeconds(1);

		for (int i = 0; i < enemies.Length; i++)
		{
			yield return StartCoroutine(WaitAnimation(enemies[i]));
			yield return new WaitForSeconds(0.2f);
		}

		yield return new WaitForSeconds(1);
		// Reached only when the sequence is not skipped, since ToTutorial stops this coroutine.
		Singleton<AchievementManager>.Instance.OnOpeningWatched();
		PersonalManager.Instance.SaveData();
		ToTutorial();
	}
	/// <summary>
	/// Activates the object, waits 0.1 s so its Animator has entered its first state, then waits
	/// out the rest of that state's length on layer 0.
	/// </summary>
	private IEnumerator WaitAnimation(GameObject o)
	{
		Animator an = o.GetComponent<Animator>();
		o.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		float elapsedTime = 0.1f;
		// For example, a 2.5 s clip waits 0.1 s first and then about 2.4 s more frame by frame.
		float length = an.GetCurrentAnimatorStateInfo(0).length;
		while (elapsedTime < length)
		{
			yield return null;
			elapsedTime += Time.deltaTime;
		}
	}
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ToTutorial();
		}
	}

	/// <summary>
	/// Stops the cutscene coroutines so they cannot continue or call this a second time, then loads
	/// the tutorial.
	/// </summary>
	private void ToTutorial()
	{
		StopAllCoroutines();
		GameManager.Mode = GameEnum.GameMode.Tutorial;
		TransitionGate.Instance.Show("Tutorial");
	}
	protected override void DrawGUI()
	{
		// Alpha rises from 0 to 1 and back, a full blink every 2 seconds.
		c.a = Mathf.PingPong(Time.time, 1);

		GUI.color = c;
		skipButton.Draw();
	}

	void PlaySFX(AudioClip sfx)
	{
		soundManager.PlaySFX(sfx);
	}
}
