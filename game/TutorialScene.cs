/*
 * Runs the scripted tutorial level as one long coroutine: StartTutorial walks through the steps in
 * order, and each step shows a dialog from sceneStrings and then runs a helper coroutine. Each
 * helper shows a notification, points pooled arrows at the control to tap, and polls game state
 * every frame until the player has done the task. iTutorial holds the current step, and the
 * IsTutorial* properties expose it to other code. Arrows move between activeArrows and arrowPool,
 * and CleanActiveArrows always empties the list before the next step uses activeArrows[0]. When
 * the tutorial ends, the player is sent to level selection and OnDestroy wipes the inventory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialScene : Singleton<TutorialScene>
{
	/// <summary>
	/// Step ids double as indices into sceneStrings, so their order must match the array's element
	/// order (0 to 11).
	/// </summary>
	private const int TUTORIAL_SWORDSMAN = 0;
	private const int TUTORIAL_MAGE = 1;
	private const int TUTORIAL_ARCHER = 2;
	private const int TUTORIAL_BARRACK = 3;
	private const int TUTORIAL_SPAWNWAVE = 4;
	private const int TUTORIAL_WINDBLAST = 5;
	private const int TUTORIAL_UPGRADE = 6;
	private const int TUTORIAL_SHARPSHOOTER = 7;
	private const int TUTORIAL_SPECIAL = 8;
	private const int TUTORIAL_ITEM = 9;
	private const int TUTORIAL_ITEM2 = 10;
	private const int TUTORIAL_END = 11;

	/// <summary>
	/// Current step id, or -1 outside a dialog-driven step; the IsTutorial* properties compare
	/// against it.
	/// </summary>
	private int iTutorial = -1;
	/// <summary>
	/// One element per step, in step order. Within an element, the dialog lines are joined with ';'
	/// through string concatenation and handed whole to DialogManager.ParseScene.
	/// </summary>
	private string[] sceneStrings = new string[]
		{
			// TUTORIAL_SWORDSMAN 0
			"c|n|1:l|W-W-What's going on?!;" +
			"c|n|3:l|What's happening here? *sob*;" +
			"c|n|6:r,3:l|Princess Rena! Good to see you still alive.;" +
			"c|n|5:r,3:l|The Kingdom is under attack and we need your help!;" +
			"c|n|1:l,5:r|Me? But... w-w-Why? Why me?;" +
			"c|n|5:r,1:l|You'll find out why really soon. So, first let me start by introducing you with our armies.;" +
			"c|n|5:r,1:l|We have three types of army, the first type is Swordsman. Swordsman is strong, has a big amount of health, and can repel the enemy back.",
			// TUTORIAL_MAGE 1
			"c|n|5:r,1:l|Try to have at least 3 swordsmen on each battle. They will prevent the demon from reaching the castle.;" +
			"c|n|5:r,1:l|Next, the Mages can cast a powerful magic that can kill the enemy easily. But Mage must be protected inside the tower or barrack. Tap the tower to hire Mage.",
			// TUTORIAL_ARCHER 2
			"c|n|1:l,5:r|I don't think women should be involved in the war.;" +
			"c|n|5:r,1:l|Yes Princess. I agree. But we need to do everything we can to protect everyone.;" +
			"c|n|5:r,1:l|The last type, Archers. Although not as strong as Mage's magic, they can aim their arrow to almost anywhere.;" +
			"c|n|5:r,1:l|Like Mages, Archers doesn't have great defense. You need to place them inside the tower or barrack. ",
			// TUTORIAL_BARRACK 3
			"c|n|5:r,1:l|You can always hire mage or archer as long as there is still empty barracks or towers.;" +
			"c|n|5:r,1:l|But you can create new barracks to make more place for the archer and mage.",
			// TUTORIAL_SPAWNWAVE 4
			"c|n|5:r,1:l|Great! Now we are ready to give the demons some lessons!;" +
			"c|n|1:l,5:r|A-a-are you sure?;" +
			"c|n|5:r,1:l|Yes we are, your majesty.;" +
			"c|n|5:r,1:l|Tap the demon icon to start the battle.",
			// TUTORIAL_WINDBLAST 5
			"c|n|7:r,1:l|See? We have strong armies and powerful defense that can hold the enemy. But we also have other greater power, it's you Princess.",
			// TUTORIAL_UPGRADE 6
			"c|n|7:r,1:l|Look, you're really powerful. Just don't forget that you'll need to rest before you can use your magic again.;" +
			"c|n|4:l,7:r|I understand, Jade. Thank you.;" +
			"c|n|5:r,4:l|My pleasure, your majesty. But do you notice that your swordsman is injured?;" +
			"c|n|5:r,4:l|Let's heal the swordsman. We can heal each unit by upgrading their power.",
			// TUTORIAL_SHARPSHOOTER 7
			"c|n|5:r,4:l|If you keep upgrading the armies, they will become more and more powerful, just like our elite guardian.;" +
			"c|n|5:r,1:l|Uh oh, here comes more enemy. I think we'll need more unit to fight them... Hmm...;" +
			"c|n|5:r,1:l|Oh, right on the time. Here comes our elite sharpshooters of the Own Kingdom! Let's face them!",
			// TUTORIAL_SPECIAL 8
			"c|n|5:r,1:l|High level armies have special power just like your magic. Let's try it!",
			// TUTORIAL_ITEM 9
			"c|n|1:l,5:r|Oh no, more enemies are coming!;" +
			"c|n|5:r,1:l|Let's try to use an item to get rid of them. Tap the bag icon and select Tako Pendant icon.",
			// TUTORIAL_ITEM2 10
			"c|n|0:l,5:r|That's super effective!;" +
			"c|n|7:r,0:l|Yeah, you can get more items in the shop later.",
			// TUTORIAL_END 11
			"c|n|9:r,1:l|MUAHAHAHAHAH!!;" +
			"c|n|8:r,1:l|Having fun are we?;" +
			"c|n|2:l,8:r|Who are you?! How dare you come to our Kingdom! Leave us alone!;" +
			"c|n|9:r,1:l|Let's see... MUAHAHAHAH!"
		};
	GameManager gameManager;
	TowerManager towerManager;
	DialogManager dialogManager;
	InputManager inputManager;
	NotificationBox notifBox;

	/// <summary>
	/// Hidden arrows waiting for reuse; GetTutorialArrow draws from it and AddPool refills it.
	/// </summary>
	ObjectPool<Transform> arrowPool;
	/// <summary>
	/// Arrows currently on screen. Steps write to activeArrows[0] right after adding one, which
	/// relies on this list being empty beforehand.
	/// </summary>
	List<Transform> activeArrows;
	/// <summary>
	/// The sharpshooter placed at barrack index 1 by SpawnSharpshooter; TutorialSpecial reads it
	/// later.
	/// </summary>
	Army specialShooter;

	void Awake()
	{
		// Fixes the camera width-to-height ratio at about 1.67 before any Start runs.
		Camera.main.aspect = 1.6666666f;
	}

	// Use this for initialization
	void Start()
	{
		// Initialize
		arrowPool = new ObjectPool<Transform>();
		activeArrows = new List<Transform>();

		// Get GameManager Component
		gameManager = Singleton<GameManager>.Instance;
		towerManager = Singleton<TowerManager>.Instance;

		dialogManager = DialogManager.Instance;
		inputManager = Singleton<InputManager>.Instance;
		notifBox = NotificationBox.Instance;

		PersonalManager person = PersonalManager.Instance;
		// TutorialItem only teaches while a pendant is in stock, so one is granted if the player
		// has none.
		if (person.GetItemCount(GameEnum.ShopItem.PENDANT) == 0)
		{
			person.AddItem(GameEnum.ShopItem.PENDANT);
		}

		StartCoroutine(StartTutorial());
	}

	/// <summary>
	/// Reuses a pooled arrow if there is one, otherwise instantiates the prefab. The rotation is
	/// reset because a pooled arrow keeps whatever rotation its last step gave it.
	/// </summary>
	Transform GetTutorialArrow()
	{
		Transform arrow = arrowPool.Take();
		
		if (arrow == null)
		{
			arrow = GameManager.CreateObject("PlayUI/TutorialArrow").transform;
		}

		arrow.eulerAngles = Vector3.zero;
		arrow.gameObject.SetActive(true);

		return arrow;
	}

	/// <summary>
	/// Shows the dialog for the current iTutorial value and polls IsDone once per frame, so callers
	/// must set iTutorial first. Game and input stay paused until the dialog finishes.
	/// </summary>
	IEnumerator WaitForDialog()
	{
		ShowDialog(iTutorial);
		while (!dialogManager.IsDone)
		{
			yield return null;
		}
		EndDialog();
	}
	/// <summary>
	/// Same as the parameterless version, but the step is passed in and iTutorial is left
	/// untouched.
	/// </summary>
	IEnumerator WaitForDialog(int tutorialId)
	{
		ShowDialog(tutorialId);
		while (!dialogManager.IsDone)
		{
			yield return null;
		}
		EndDialog();
	}

	IEnumerator StartTutorial()
	{
		// Waits one frame so other components have finished their Start before the tutorial drives
		// them.
		yield return null;

		gameManager.ShowSpawnWaveButton(false);
		yield return new WaitForSeconds(0.5f);		
		// Show Text : Greeting
		float startTime = Time.realtimeSinceStartup;
		iTutorial = TUTORIAL_SWORDSMAN;

		yield return StartCoroutine(WaitForDialog());

		// Clears every tap handler, so only what each step re-enables can respond.
		inputManager.RemoveAllTapPlay();
		inputManager.RemoveAllTapTower();
		// Swordsman
		// Show Play Box
		// Highlight Swordsman
		// Show Text : tap the swordsman button
		yield return StartCoroutine(TutorialSwordsman());
		yield return new WaitForSeconds(1);

		// Mage
		iTutorial = TUTORIAL_MAGE;
		yield return StartCoroutine(WaitForDialog());
		
		yield return StartCoroutine(TutorialMage());
		yield return new WaitForSeconds(1);

		// Archer
		iTutorial = TUTORIAL_ARCHER;
		yield return StartCoroutine(WaitForDialog());
		
		yield return StartCoroutine(TutorialArcher());
		yield return new WaitForSeconds(1);

		// Create Barrack
		iTutorial = TUTORIAL_BARRACK;
		yield return StartCoroutine(WaitForDialog());
		
		yield return StartCoroutine(TutorialBarrack());
		yield return new WaitForSeconds(1);

		// Start Spawn Wave
		iTutorial = TUTORIAL_SPAWNWAVE;
		yield return StartCoroutine(WaitForDialog());
		
		yield return StartCoroutine(TutorialSpawnWave());
		yield return new WaitForSeconds(5f);

		// Tutorial Wind Blast
		iTutorial = TUTORIAL_WINDBLAST;
		yield return StartCoroutine(WaitForDialog());

		// This step finishes as soon as the blast is cast. The enemies are then left to die before
		// the upgrade step.
		yield return StartCoroutine(TutorialWindBlast());
		NotificationBox.Instance.Hide();

		while (GameManager.EnemyCount > 0)
		{
			yield return null;
		}

		yield return new WaitForSeconds(4f);

		// Tutorial upgrade
		iTutorial = TUTORIAL_UPGRADE;
		yield return StartCoroutine(WaitForDialog());

		yield return StartCoroutine(TutorialUpgrade());

		yield return new WaitForSeconds(1);

		// Tutorial sharpshooter and wave 2
		iTutorial = TUTORIAL_SHARPSHOOTER;
		yield return StartCoroutine(WaitForDialog());
		// Not yielded: sharpshooters keep appearing every 0.3 s while the player is led through
		// starting the second wave.
		StartCoroutine(SpawnSharpshooter());
		yield return StartCoroutine(TutorialSpawnWave());
		yield return new WaitForSeconds(3f);

		// Tutorial special
		iTutorial = TUTORIAL_SPECIAL;
		yield return StartCoroutine(WaitForDialog());

		yield return StartCoroutine(TutorialSpecial());

		while (GameManager.EnemyCount > 0)
		{
			yield return null;
		}

		yield return new WaitForSeconds(2f);

		// Tutorial Items
		iTutorial = TUTORIAL_ITEM;
		// The wave is spawned before the dialog, so the enemies are already present when the item
		// is introduced.
		gameManager.SpawnNextWave();
		yield return StartCoroutine(WaitForDialog());
		
		yield return StartCoroutine(TutorialItem());

		while (GameManager.EnemyCount > 0)
		{
			yield return null;
		}

		yield return new WaitForSeconds(2f);

		iTutorial = TUTORIAL_ITEM2;
		yield return StartCoroutine(WaitForDialog());

		// Remove all tutorial mode
		iTutorial = -1;

		// Only the first melee unit gets its handler back; the tutorial hires exactly one
		// swordsman.
		GameManager.GetMelees()[0].SetTapHandler();

		List<Army> ranges = GameManager.GetRanges();
		foreach (Army arm in ranges)
		{
			arm.SetTapHandler();
		}

		GameManager.Princess.SetTapHandler();

		PlayBox playBox = GameManager.PlayBoxUI;
		playBox.UnlockButton(PlayBox.CREATE_BARRACK);
		playBox.UnlockButton(PlayBox.CREATE_SWORDSMAN);
		playBox.UnlockButton(PlayBox.BLAST);

		Tower[] tows = Singleton<TowerManager>.Instance.GetTowers();
		foreach (Tower t in tows)
		{
			t.SetTapHandler();
		}

		Barrack[] barrs = towerManager.GetBarracks();
		foreach (Barrack b in barrs)
		{
			b.SetTapHandler();
		}

		while (GameManager.EnemyCount > 0)
		{
			yield return null;
		}

		yield return new WaitForSeconds(1.0f);

		iTutorial = TUTORIAL_END;
		// The boss appears first, and its dialog starts 2 seconds later.
		gameManager.SpawnBoss(20, 1);

		yield return new WaitForSeconds(2);

		yield return StartCoroutine(WaitForDialog());

		iTutorial = -1;
		
		// Waits for the match to end, win or lose, before fading out.
		while (gameManager.Playing)
		{
			yield return null;
		}

		FadeManager fadeManager = Singleton<FadeManager>.Instance;
		// Fades to black over 2 seconds, then fades back over 1 second while the level selection
		// scene is shown.
		fadeManager.StartFade(true, Color.black, 2);
		while (fadeManager.IsFading)
		{
			yield return null;
		}
		fadeManager.StartFade(false, Color.black, 1);

		Singleton<GameManager>.Instance.DestroyInstance();
		// Restores normal time scale for the next scene.
		Time.timeScale = 1;

		LevelSelection.LevelDialog = 0;
		
		TransitionGate.Instance.Show("LevelSelection");

		// Reports the whole tutorial duration in whole seconds, truncated by the int cast.
		ObvoTo.GoogleSDK.GA.LogEvent("Tutorial", 
			"Finish", "Time", (int)(Time.realtimeSinceStartup - startTime));
	}

	IEnumerator TutorialSwordsman()
	{
		// The outer loop repeats the whole prompt if the player closes the selector without hiring
		// anyone.
		while (GameManager.MeleeCount == 0)
		{
			notifBox.Show("Tap the sword icon to hire swordsman");

			GameManager.PlayBoxUI.UnlockButton(PlayBox.CREATE_SWORDSMAN);

			activeArrows.Add(GetTutorialArrow());
			activeArrows[0].position = new Vector3(1.7f, 0.7f);

			while (!gameManager.SwordsmanSelectorShown)
			{
				yield return null;
			}

			CleanActiveArrows();

			// Disabled once the selector is open, so the player must finish or cancel placement
			// before the button works again.
			GameManager.PlayBoxUI.DisableButton(PlayBox.CREATE_SWORDSMAN);

			notifBox.Show("Select the base location of the swordsman");

			float x = 2.2f;
			// Four placement arrows, one unit apart at x = 2.2, 3.2, 4.2 and 5.2, all at height
			// 1.6.
			for (int i = 0; i < 4; i++)
			{
				Transform t = GetTutorialArrow();
				t.position = new Vector3(x, 1.6f);
				activeArrows.Add(t);
				x++;
			}

			while (gameManager.SwordsmanSelectorShown)
			{
				yield return null;
			}

			CleanActiveArrows();
		}
		NotificationBox.Instance.Hide();
		inputManager.RemoveAllTapPlay();
	}

	IEnumerator TutorialMage()
	{
		notifBox.Show("Tap the tower to hire mage");

		Tower tow = towerManager.GetTower(0);
		// Only this tower accepts taps, so the player cannot hire from another one.
		tow.SetTapHandler();
		// The loop ends once the first ranged unit exists; closing the window without hiring shows
		// the arrows again.
		while (GameManager.RangeCount == 0)
		{
			activeArrows.Add(GetTutorialArrow());
			activeArrows[0].position = new Vector3(1.4f, 1.7f);
			activeArrows[0].eulerAngles = new Vector3(0, 0, 270);
			while (!tow.WindowShown)
			{
				yield return null;
			}

			CleanActiveArrows();

			Transform t = GetTutorialArrow();
			t.position = new Vector3(1.7f, 1.3f);
			t.eulerAngles = new Vector3(0, 0, 270);
			activeArrows.Add(t);

			t = GetTutorialArrow();
			t.position = new Vector3(8.5f, 4.5f);
			t.eulerAngles = new Vector3(0, 0, 180);
			activeArrows.Add(t);

			while (tow.WindowShown)
			{
				yield return null;
			}

			CleanActiveArrows();
		}
		NotificationBox.Instance.Hide();
		inputManager.RemoveAllTapPlay();
	}

	IEnumerator TutorialArcher()
	{
		notifBox.Show("Tap the tower to hire archer");

		Tower tow = towerManager.GetTower(1);
		tow.SetTapHandler();
		// The mage from the previous step makes the count 1, so this loop waits for the second
		// ranged unit.
		while (GameManager.RangeCount == 1)
		{
			activeArrows.Add(GetTutorialArrow());
			activeArrows[0].position = new Vector3(1.4f, 2.7f);
			activeArrows[0].eulerAngles = new Vector3(0, 0, 270);
			while (!tow.WindowShown)
			{
				yield return null;
			}

			CleanActiveArrows();

			Transform t = GetTutorialArrow();
			t.position = new Vector3(0.54f, 3.4f);
			activeArrows.Add(t);

			t = GetTutorialArrow();
			t.position = new Vector3(5.95f, 4.5f);
			t.eulerAngles = new Vector3(0, 0, 180);
			activeArrows.Add(t);

			while (tow.WindowShown)
			{
				yield return null;
			}

			CleanActiveArrows();
		}
		NotificationBox.Instance.Hide();
		inputManager.RemoveAllTapPlay();
	}

	IEnumerator TutorialBarrack()
	{
		// The count is captured first, so the loop ends on any new barrack whatever the starting
		// number.
		int nbarrack = towerManager.BarrackCount;
		while (towerManager.BarrackCount == nbarrack)
		{
			notifBox.Show("Tap the barrack icon to build barrack");

			GameManager.PlayBoxUI.UnlockButton(PlayBox.CREATE_BARRACK);

			activeArrows.Add(GetTutorialArrow());
			activeArrows[0].position = new Vector3(0.7f, 0.7f);

			while (!towerManager.BarrackSelectorShown)
			{
				yield return null;
			}

			CleanActiveArrows();

			GameManager.PlayBoxUI.DisableButton(PlayBox.CREATE_BARRACK);

			notifBox.Show("Tap the green barrack to build barrack");

			float x = 1.95f;
			Transform t = GetTutorialArrow();
			t.position = new Vector3(x, 4.43f);
			t.eulerAngles = new Vector3(0, 0, 180);
			activeArrows.Add(t);

			x = 3.7f;
			for (int i = 0; i < 2; i++)
			{
				t = GetTutorialArrow();
				t.position = new Vector3(x, 2.4f);
				activeArrows.Add(t);
				x += 0.9f;
			}

			while (towerManager.BarrackSelectorShown)
			{
				yield return null;
			}

			CleanActiveArrows();
		}
		NotificationBox.Instance.Hide();
		inputManager.RemoveAllTapTower();
	}

	IEnumerator TutorialSpawnWave()
	{
		// The notification is lowered to y = 1.6 for this step and restored one second after the
		// battle starts.
		Transform notifTransform = notifBox.GetComponent<Transform>();
		Vector3 firstNotifPos = notifTransform.position;
		Vector3 notifPos = firstNotifPos;
		notifPos.y = 1.6f;
		notifTransform.position = notifPos;

		// Loops until enemies exist, so closing the spawn window without spawning shows the prompt
		// again.
		while (GameManager.EnemyCount == 0)
		{
			notifBox.Show("Tap the demon icon to start the battle");

			gameManager.ShowSpawnWaveButton(true);

			activeArrows.Add(GetTutorialArrow());
			activeArrows[0].position = new Vector3(10.43f, 5.7f);
			activeArrows[0].eulerAngles = new Vector3(0, 0, 180);

			while (!gameManager.SpawnWindowShown)
			{
				yield return null;
			}

			NotificationBox.Instance.Show("Tap Spawn button to spawn the enemies");

			// The same arrow is moved to the spawn button, and its rotation is reset from the 180
			// degrees it was given above.
			activeArrows[0].position = new Vector3(7.9f, 2.7f);
			activeArrows[0].eulerAngles = Vector3.zero;

			while (gameManager.SpawnWindowShown)
			{
				yield return null;
			}

			CleanActiveArrows();
		}

		notifBox.Hide();

		yield return new WaitForSeconds(1);

		notifTransform.position = firstNotifPos;
	}

	IEnumerator TutorialWindBlast()
	{
		NotificationBox.Instance.Show("Tap the wind blast icon to cast the magic");

		GameManager.PlayBoxUI.UnlockButton(PlayBox.BLAST);

		activeArrows.Add(GetTutorialArrow());
		activeArrows[0].position = new Vector3(2.7f, 0.7f);

		// No retry loop here: the arrow stays until the blast counter rises above zero.
		while (gameManager.WindBlastCount == 0)
		{
			yield return null;
		}

		CleanActiveArrows();
	}
	
	IEnumerator TutorialUpgrade()
	{
		NotificationBox.Instance.Show("Tap the swordsman");

		Army swordsman = GameManager.GetMelees()[0];

		swordsman.SetTapHandler();

		// Level 0 means not upgraded yet; closing the window without upgrading starts the prompt
		// over.
		while (swordsman.Level == 0)
		{
			float x = 0.5f;
			Vector3 pos = new Vector3(swordsman.Position.x + 0.5f, 1.6f);
			Transform t = GetTutorialArrow();
			t.position = pos;
			// While the window is closed, the arrow follows the swordsman each frame at x + 0.5,
			// height 1.6.
			while (!swordsman.ActionWindowShown)
			{
				pos.x = swordsman.Position.x + x;
				t.position = pos;
				yield return null;
			}

			t.position = new Vector3(5.95f, 4.3f);
			t.eulerAngles = new Vector3(0, 0, 180);
			// The arrow is only added to activeArrows here, so CleanActiveArrows returns it to the
			// pool after the window closes.
			activeArrows.Add(t);

			while (swordsman.ActionWindowShown)
			{
				yield return null;
			}

			CleanActiveArrows();
		}

		inputManager.RemoveAllTapPlay();

		NotificationBox.Instance.Hide();
	}
	
	IEnumerator SpawnSharpshooter()
	{
		// Checks barrack indices 0 to 4 on the second argument 1. Only empty ones get a
		// sharpshooter, and the 0.3 s delay only happens after a spawn.
		for (int i = 0; i < 5; i++)
		{
			Barrack bArcher = towerManager.GetBarrack(i, 1);
			if (bArcher != null && bArcher.IsEmpty)
			{
				Army archer = Army.CreateSharpshooter(bArcher);
				gameManager.RegisterArcher(archer);
				bArcher.SetUnit(archer);
				// The class upgrade comes right after creation and registration, and a level-up
				// effect is shown slightly left of the unit.
				archer.ClassArmy.UpgradeClass();
				inputManager.RemoveAllTapPlay();

				Vector3 pos = archer.Position;
				pos.x -= 0.2f;
				ParticlePoolManager.Instance.ShowLevelUp(pos);

				if (i == 1)
				{
					specialShooter = archer;
				}

				yield return new WaitForSeconds(0.3f);
			}
		}
	}
	
	IEnumerator TutorialSpecial()
	{
		notifBox.Show("Tap the sharpshooter");

		specialShooter.SetTapHandler();
		// Repeats until the laser counter rises above zero, so closing the window without using
		// the special restarts the prompt.
		while (gameManager.LaserShowCount == 0)
		{
			Transform t = GetTutorialArrow();
			t.position = new Vector3(3.1f, 2.7f);
			t.eulerAngles = new Vector3(0, 0, 270);
			activeArrows.Add(t);

			while (!specialShooter.ActionWindowShown)
			{
				yield return null;
			}

			// The first arrow is repositioned rather than replaced, so two arrows are shown while
			// the window is open.
			t.position = new Vector3(2.2f, 2.0f);
			t.eulerAngles = new Vector3(0, 0, 180);

			t = GetTutorialArrow();
			t.position = new Vector3(5.65f, 3.53f);
			t.eulerAngles = new Vector3(0, 0, 90);
			activeArrows.Add(t);

			while (specialShooter.ActionWindowShown)
			{
				yield return null;
			}
			CleanActiveArrows();
		}

		notifBox.Hide();
		inputManager.RemoveAllTapPlay();
	}

	IEnumerator TutorialItem()
	{
		// Keeps a reference to the live inventory array, so the count read in the loop drops as
		// soon as the pendant is used.
		int[] inventory = PersonalManager.Instance.Inventory;
		int iPendant = (int)GameEnum.ShopItem.PENDANT;
		PlayBox playBox = GameManager.PlayBoxUI;

		// Loops until every pendant has been used. Start guarantees at least one, so the body runs
		// at least once.
		while (inventory[iPendant] > 0)
		{
			notifBox.Show("Tap the bag icon");

			playBox.UnlockButton(PlayBox.INVENTORY);

			activeArrows.Add(GetTutorialArrow());
			activeArrows[0].position = new Vector3(8.71f, 0.7f);

			while (!playBox.InventoryShown)
			{
				yield return null;
			}

			notifBox.Show("Tap the Tako Pendant icon");

			// Disabled while the bag is open, so the only way forward is choosing an item or
			// closing the bag.
			playBox.DisableButton(PlayBox.INVENTORY);

			activeArrows[0].position = new Vector3(6.61f, 0.7f);

			while (playBox.InventoryShown)
			{
				yield return null;
			}

			CleanActiveArrows();
		}

		notifBox.Hide();
	}
	
	#region Utility
	private void ShowDialog(int tutorialId)
	{
		// Parses the step's dialog string and shows it, then pauses the game and turns off
		// InputManager so taps reach only the dialog.
		dialogManager.ShowDialog(DialogManager.ParseScene(sceneStrings[tutorialId]), true);
		Singleton<GameManager>.Instance.Pause(false);
		inputManager.enabled = false;
	}
	
	private void EndDialog()
	{
		Singleton<GameManager>.Instance.Resume();
		inputManager.enabled = true;
	}
	
	private void AddPool(Transform tutorialArrow)
	{
		// Deactivated before pooling; GetTutorialArrow reactivates it on reuse.
		tutorialArrow.gameObject.SetActive(false);
		arrowPool.Put(tutorialArrow);
	}

	/// <summary>
	/// Returns every on-screen arrow to the pool and empties the list, so the next step's
	/// activeArrows[0] is its own new arrow.
	/// </summary>
	private void CleanActiveArrows()
	{
		foreach (Transform t in activeArrows)
		{
			AddPool(t);
		}
		activeArrows.Clear();
	}

	internal bool IsTutorialMage { get { return iTutorial == TUTORIAL_MAGE; } }

	internal bool IsTutorialArcher { get { return iTutorial == TUTORIAL_ARCHER; } }

	internal bool IsTutorialUpgrade { get { return iTutorial == TUTORIAL_UPGRADE; } }

	internal bool IsTutorialSpecial { get { return iTutorial == TUTORIAL_SPECIAL; } }
	#endregion

#region Clean up
	/// <summary>
	/// Zeroes every inventory slot when the tutorial scene is destroyed, including the pendant
	/// granted in Start.
	/// </summary>
	void OnDestroy()
	{
		int[] inventory = PersonalManager.Instance.Inventory;
		for (int i = 0; i < inventory.Length; i++)
		{
			inventory[i] = 0;
		}
	}
#endregion
}
