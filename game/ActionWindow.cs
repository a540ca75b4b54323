/*
 * A Unity side window slides in from the right and shows one of three action panels (two, three or
 * four labelled buttons) with a title, a name and an HP bar, or a spawn-wave summary with a spawn
 * button. Awake caches every child object by name, so the prefab hierarchy must match those names.
 * Show re-enables the object each time, which makes OnEnable start the slide-in again. Callers
 * identify a panel by its button count (2 to 4), and each per-button method turns that into a
 * panel index by subtracting 2. OnTap consumes taps that land on the window so they do not reach
 * things behind it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GameEvent = InputManager.OnTouchEvent;

public class ActionWindow : MonoBehaviour
{
	/// <summary>
	/// World x the window is placed at before it slides in; Show and StartAnimation both use it, so
	/// the slide always starts from this x.
	/// </summary>
	private const int STARTX = 15;
	
	private GameObject windowObject;
	private Transform windowTransform;
	private BoxCollider2D windowCollider;
	
	private TextMesh titleText;
	private TextMesh nameText;
	private GameObject hpBar;
	private Transform hpTransform;
	private TextMesh hpText;
	
	private GameObject[] panels;
	private GameLabelButton[][] labels;
	
	private GameObject[][] delayLayer;
	private GameObject[][] delayTextObject;
	private TextMesh[][] delayText;
	
	/// <summary>
	/// Resting position, read from the scene placement in Awake; every slide-in ends here.
	/// </summary>
	private Vector3 destPos;
	
	// SPAWN WAVE WINDOW STUFF
	private GameObject spawnWave;
	private TextMesh waveEnemiesText;
	private PanelButton spawnButton;
	
	private void Awake()
	{
		windowObject = gameObject;		
		windowTransform = GetComponent<Transform>();
		windowCollider = GetComponent<BoxCollider2D>();
		
		destPos = windowTransform.position;
		
		titleText = windowTransform.Find("Title").GetComponent<TextMesh>();
		nameText = windowTransform.Find("CharName").GetComponent<TextMesh>();
		
		Transform hpTrans = windowTransform.Find("HPBar");
		hpBar = hpTrans.gameObject;
		hpTransform = hpTrans.Find("HP");
		hpText = hpTrans.Find("HPText").GetComponent<TextMesh>();
		
		// Three panels: index 0, 1 and 2 hold 2, 3 and 4 buttons, because n starts at 2 and
		// increases on each pass below.
		labels = new GameLabelButton[3][];
		panels = new GameObject[labels.Length];
		
		// The delay arrays have the same jagged shape as labels, so [panel][button] addresses the
		// same button in each of them.
		delayLayer = new GameObject[labels.Length][];
		delayTextObject = new GameObject[delayLayer.Length][];
		delayText = new TextMesh[delayTextObject.Length][];
		
		int n = 2;
		for (int i = 0; i < 3; i++)
		{
			labels[i] = new GameLabelButton[n++];
			delayLayer[i] = new GameObject[labels[i].Length];
			delayTextObject[i] = new GameObject[labels[i].Length];
			delayText[i] = new TextMesh[delayTextObject[i].Length];
			
			// Requires children named Panel0..Panel2, each with Button0..ButtonK-1, and each
			// button with BlackLayer and DelayText children.
			Transform pTrans = windowTransform.Find("Panel" + i);
			panels[i] = pTrans.gameObject;
			
			for (int j = 0; j < labels[i].Length; j++)
			{
				Transform buttonTrans = pTrans.Find("Button" + j);
				GameObject go = buttonTrans.gameObject;
				labels[i][j] = new GameLabelButton(go);
				
				delayLayer[i][j] = buttonTrans.Find("BlackLayer").gameObject;
				delayTextObject[i][j] = buttonTrans.Find("DelayText").gameObject;
				delayText[i][j] = delayTextObject[i][j].GetComponent<TextMesh>();
				
				// Stacks the overlay above its button: for a button with sorting order 5, the
				// black layer gets 6 and the delay text gets 7.
				int o = go.GetComponent<SpriteRenderer>().sortingOrder;
				delayLayer[i][j].GetComponent<SpriteRenderer>().sortingOrder = ++o;
				delayTextObject[i][j].GetComponent<MeshRenderer>().sortingOrder = ++o;
			}
		}
		
		// GET SPAWN WAVE WINDOW STUFF
		Transform spawnWaveTrans = windowTransform.Find("SpawnWave");
		spawnWave = spawnWaveTrans.gameObject;
		waveEnemiesText = spawnWaveTrans.Find("WaveEnemiesText").GetComponent<TextMesh>();
        spawnButton = new PanelButton(spawnWaveTrans.Find("SpawnButton").gameObject, Resources.Load<Sprite>("UI/Buttons/btnBiru"), Resources.Load<Sprite>("UI/Buttons/btnBiruPressed"));
	}
	
	// Use this for initialization
	private void Start ()
	{
		Singleton<InputManager>.Instance.AddTapWindowHandler(OnTap);
	}
	
	/// <summary>
	/// Slides in from STARTX to one unit past destPos.x over 0.25 s, then back to destPos.x over
	/// 0.1 s, which gives a small overshoot.
	/// </summary>
	private IEnumerator StartAnimation()
	{
		const float dist = STARTX;
		const float animTime = 0.25f;
		const float animTime1 = 0.1f;
		
		Vector3 pos = new Vector3(dist, destPos.y, 0f);
		float elapsedTime = 0f;
		
		float destX = destPos.x - 1f;
		while (elapsedTime < animTime)
		{
			yield return null;
			elapsedTime += Time.deltaTime;
			// On the last frame t can go past 1, but Mathf.Lerp clamps it, so the window stops
			// exactly on destX.
			float t = elapsedTime * (1f / animTime);
			pos.x = Mathf.Lerp(dist, destX, t);
			windowTransform.position = pos;
		}
		
		elapsedTime = 0f;
		while (elapsedTime < animTime1)
		{
			yield return null;
			elapsedTime += Time.deltaTime;
			float t = elapsedTime * (1f / animTime1);
			pos.x = Mathf.Lerp(destX, destPos.x, t);
			windowTransform.position = pos;
		}
	}
	
	/// <summary>
	/// Runs each time the window is re-enabled, which is how Show replays the slide-in.
	/// </summary>
	private void OnEnable()
	{
		#region Animationn 
        StartCoroutine(StartAnimation());
        #endregion
	}

	/// <summary>
	/// Registered once in Start with the InputManager tap-window handlers. Taps another handler has
	/// already consumed are ignored.
	/// </summary>
	private void OnTap(TouchEvent ev)
	{
		if (ev.Consumed) return;
		
		// Taps on the spawn button while the spawn-wave view is open are left unconsumed, so the
		// spawn button can still handle them.
		if (spawnWave.activeSelf && spawnButton.Contains(ev.WorldPos))
		{
			return;
		}
		
		if (windowCollider.OverlapPoint(ev.WorldPos))
		{
			ev.Consumed = true;
		}
	}

    /// <summary>
    /// n is the number of action buttons wanted (2 to 4). For example, Show(3) shows Panel1 and
    /// returns its three buttons. Any other n changes nothing and returns null.
    /// </summary>
    internal GameLabelButton[] Show(int n)
    {
		GameLabelButton[] buttons = null;
		if (n >= 2 && n <= 4)
		{
			spawnWave.SetActive(false);
			HideAllPanels();
			n -= 2;
			hpBar.SetActive(true);
			panels[n].SetActive(true);
			buttons = labels[n];
			
			#region Animationn
			// Turning the object off and on again fires OnEnable, which restarts the slide-in from
			// STARTX even if the window was already open.
			windowObject.SetActive(false);
			windowTransform.position = new Vector3(STARTX, destPos.y, 0f);
			windowObject.SetActive(true);
			#endregion
			
			// Each returned button has its confirm state reset, so a check mark left from an
			// earlier showing does not carry over.
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].ResetOnConfirm();
			}
		}
		
		return buttons;
    }
	
	private void HideAllPanels()
	{
		for (int i = 0; i < panels.Length; i++)
		{
			if (panels[i].activeSelf)
			{
				panels[i].SetActive(false);
			}
		}
	}

	internal bool IsActive
	{
		get
		{
			return windowObject.activeSelf;
		}
	}
	
	/// <summary>
	/// n is the panel's button count and i is the button index within that panel; only n is
	/// range-checked. Shows the black layer and the delay text over that button.
	/// </summary>
	internal void SetDelayButton(int n, int i)
	{
		if (n >= 2 && n <= 4)
		{
			n -= 2;
			delayLayer[n][i].SetActive(true);
			delayTextObject[n][i].SetActive(true);
		}
	}
	
	internal void SetDelayText(int n, int i, int d)
	{
		if (n >= 2 && n <= 4)
		{
			n -= 2;
			// Writes the number d as text, for example 3 becomes "3".
			delayText[n][i].text = string.Empty + d;
		}
	}
	
	/// <summary>
	/// Hides the delay overlay on every button of the panel with n buttons; overlays that are
	/// already hidden are skipped.
	/// </summary>
	internal void RemoveDelayButtons(int n)
	{
		if (n >= 2 && n <= 4)
		{
			n -= 2;
			int end = delayLayer[n].Length;
			for (int i = 0; i < end; i++)
			{
				if (delayLayer[n][i].activeSelf)
				{
					delayLayer[n][i].SetActive(false);
					delayTextObject[n][i].SetActive(false);
				}
			}
		}
	}
	
	internal void RemoveDelayButton(int n, int i)
	{
		if (n >= 2 && n <= 4)
		{
			n -= 2;
			if (delayLayer[n][i].activeSelf)
			{
				delayLayer[n][i].SetActive(false);
				delayTextObject[n][i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Forwards to that label's RemoveConfirm; an n outside 2 to 4 is ignored.
	/// </summary>
	internal void RemoveConfirm(int n, int i)
	{
		if (n >= 2 && n <= 4)
		{
			n -= 2;
			labels[n][i].RemoveConfirm();
		}
	}
	
	/// <summary>
	/// Forwards to that label's SetConfirm; an n outside 2 to 4 is ignored.
	/// </summary>
	internal void SetConfirm(int n, int i)
	{
		if (n >= 2 && n <= 4)
		{
			n -= 2;
			labels[n][i].SetConfirm();
		}
	}

    internal void SetInfo(string title, string name, int hp, int baseHP)
    {
        titleText.text = title;
        nameText.text = name;
		SetInfoHP(hp, baseHP);
    }
	
	internal void SetInfoHP(int hp, int baseHP)
	{
		// The bar is scaled along x by the hp fraction: hp 30 of baseHP 120 gives an x scale of
		// 0.25.
		hpTransform.localScale = new Vector3(hp / (float) baseHP, 1f, 0f);
        hpText.text = "HP: " + hp + " / " + baseHP;
	}
	
	// SPAWN WAVE WINDOW METHODS
	internal PanelButton Show(List<GameLevel.WaveEnemy> melees, List<GameLevel.WaveEnemy> ranges, string boss = null)
	{
		// Switches to the spawn-wave view: the panels and HP bar are hidden, the name is cleared,
		// and the enemy list is written below.
		HideAllPanels();
		titleText.text = "Spawn Wave";
        nameText.text = string.Empty;
		hpBar.SetActive(false);
		spawnWave.SetActive(true);
		
		// Each entry becomes a line such as "3x name": melee entries first, then ranged entries,
		// then the boss, if any, as "1x boss" with no trailing newline.
		string s = string.Empty;
		int i = 0, end = melees.Count;
		for (; i < end; i++)
		{
			s += melees[i].n + "x " + melees[i].name + "\n";
		}
		
		end = ranges.Count;
		for (i = 0; i < end; i++)
		{
			s += ranges[i].n + "x " + ranges[i].name + "\n";
		}
		
		if (boss != null)
		{
			s += "1x " + boss;
		}
		waveEnemiesText.text = s;
		
		#region Animation
		// Same off/on toggle as the other Show, so this view also slides in.
		windowObject.SetActive(false);
		windowTransform.position = new Vector3(STARTX, destPos.y, 0f);
		windowObject.SetActive(true);
		#endregion
		
		// Returned so the caller can attach its own listener to the spawn button.
		return spawnButton;
	}
}
