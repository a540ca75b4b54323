/*
 * Stand-in for the prefabs the battles load from Resources/Prefabs: the buildings and units, the
 * enemies, bosses, heroes and princess, and the play UI (the units' action window, button rings,
 * class box, bag, tutorial arrow, cutscenes), each with the components, children, tags and boxes
 * their scripts look up, and blank art. The projectiles and effects are in BattleParticles.cs.
 *
 * Layout in world units (the camera shows x 0..11.43, y 0..6.86): the ground's top is at y 1.13.
 * The tower's art is 83 pixels wide (1.19 units), so the fourth barrack column ends where the
 * longest platform rows end. A building's box is that wide, to the right of its pivot, and one
 * unit high from 0.15 under it, so a tower or barrack placed at row r (y r + 1.28) rests on the
 * one under it. An enemy's pivot is at its feet: its box reaches 0.3 ahead of it, so it meets a
 * building within the 1.5 units its scripts allow, and its foot, 0.1 under it, stands it on the
 * ground or a platform until it walks off the platform's end.
 */
using System;
using UnityEngine;

/// <summary>The battle stand-in's layers, with the project's collision matrix, and small builders the menu scenes use too.</summary>
internal static class Battle
{
	internal const float TowerWidth = 83f / 70;
	internal const int UI = 5, Ground = 8, Platform = 9, Border = 10, Building = 11, Army = 12, Enemy = 13, Foot = 14, Attack = 15, EnemyAttack = 16, Roof = 17;

	/// <summary>Which layers meet: everything else on these layers passes through.</summary>
	private static readonly int[][] meets = {
		new int[] { Ground, Building, Foot, Attack, EnemyAttack },
		new int[] { Platform, Foot },
		new int[] { Border, Enemy, Army, Attack, EnemyAttack },
		new int[] { Building, Building, Enemy, EnemyAttack },
		new int[] { Army, Enemy, EnemyAttack },
		new int[] { Enemy, Attack },
		new int[] { Roof, Building }
	};

	internal static void SetLayerMatrix()
	{
		int[] layers = { UI, Ground, Platform, Border, Building, Army, Enemy, Foot, Attack, EnemyAttack, Roof };
		foreach (int a in layers) {
			for (int b = 0; b < 32; b++) {
				Physics2D.IgnoreLayerCollision(a, b, b != 0 || a == UI);
			}
		}
		foreach (int[] m in meets) {
			for (int i = 1; i < m.Length; i++) {
				Physics2D.IgnoreLayerCollision(m[0], m[i], false);
			}
		}
	}

	/// <summary>An object at a local position under a parent (or at the root), on the parent's layer unless told.</summary>
	internal static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, int layer = -1)
	{
		GameObject go = new GameObject(name);
		go.layer = layer >= 0 ? layer : parent != null ? parent.gameObject.layer : 0;
		if (parent != null) {
			go.transform.parent = parent;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>An object with a blank sprite named after it.</summary>
	internal static GameObject Art(string name, Transform parent = null, float x = 0, float y = 0, int layer = -1)
	{
		GameObject go = Obj(name, parent, x, y, layer);
		go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/" + name);
		return go;
	}

	internal static GameObject Anim(string name, Transform parent = null, float x = 0, float y = 0, int layer = -1)
	{
		GameObject go = Art(name, parent, x, y, layer);
		go.AddComponent<Animator>();
		return go;
	}

	internal static BoxCollider2D Box(GameObject go, float cx, float cy, float w, float h, bool trigger = true)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.center = new Vector2(cx, cy);
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return box;
	}

	internal static Rigidbody2D Body(GameObject go, float gravity)
	{
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = gravity;
		return body;
	}

	internal static TextMesh Text(string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<TextMesh>();
	}

	/// <summary>A button sprite with its box, and the cooldown layer and text the panels put over it.</summary>
	internal static GameObject Button(string name, Transform parent, float x, float y, float w = 0.8f, float h = 0.6f, bool delay = true)
	{
		GameObject go = Art(name, parent, x, y);
		Box(go, 0, 0, w, h);
		if (delay) {
			Art("BlackLayer", go.transform).SetActive(false);
			Text("DelayText", go.transform).gameObject.SetActive(false);
		}
		return go;
	}

	/// <summary>A unit's tap area, on the layer that meets nothing.</summary>
	internal static void TouchArea(Transform parent, float cx, float cy, float w, float h)
	{
		Box(Obj("TouchArea", parent, 0, 0, UI), cx, cy, w, h);
	}
}

internal static partial class Prefabs
{
	private static readonly string[] Enemies = {
		"GoblinNormal", "GoblinShaman", "GoblinScout", "GoblinArmor", "GoblinThief",
		"OgreNormal", "OgreShaman", "OgreCatapult", "OgreArmor", "OgreBrute",
		"PixieNormal", "PixieShaman", "PixieScout", "PixieArmor", "PixieSpeed",
		"WolfNormal", "WolfBrute", "WolfSpeed", "WolfNorth", "WolfAncient"
	};

	static partial void RegisterBattlePrefabs()
	{
		Battle.SetLayerMatrix();
		for (int lv = 0; lv < 4; lv++) {
			Resources.RegisterAsset("Sprites/Building/Tower/Level" + lv + "/tower", Sprite.Create(new Texture2D(83, 70), new Rect(0, 0, 83, 70), Vector2.zero, 70));
		}
		Register("Tower", () => BuildingPrefab<Tower>("Tower", "Tower"));
		Register("Barrack", () => BuildingPrefab<Barrack>("Barrack", "Barrack"));
		Register("StonePillar", () => BuildingPrefab<StonePillar>("StonePillar", "Barrack"));
		Register("TowerTop", RoofPrefab);
		Register("Platforms/EnemyPlatform", () => Battle.Art("EnemyPlatform"));
		Register("Platforms/EnemyPlatformEdge", () => Battle.Art("EnemyPlatformEdge"));
		Register("Platforms/PlatformExtension", () => {
			GameObject go = Battle.Obj("PlatformExtension", null, 0, 0, Battle.Platform);
			Battle.Box(go, 0, 0, 1, 0.15f, false);
			return go;
		});
		for (int lv = 0; lv < 4; lv++) {
			Register("Selectors/Barrack/SBarrackLv" + lv, () => SelectorPrefab<BarrackSelector>("SBarrack", Battle.TowerWidth / 2, 0.35f, Battle.TowerWidth, 1));
		}
		Register("Selectors/Character/Swordsman", () => SelectorPrefab<SwordsmanSelector>("SSwordsman", 0, 0.4f, 0.8f, 0.8f));
		Register("Range", RangePrefab);
		Register("Melee", MeleePrefab);
		Register("Princess", PrincessPrefab);
		Register("Heroes/HeroMelee", () => HeroPrefab<HeroMelee>("HeroMelee"));
		Register("Heroes/HeroArcher", () => HeroPrefab<HeroArcher>("HeroArcher"));
		Register("Heroes/HeroMage", () => HeroPrefab<HeroMage>("HeroMage"));
		foreach (string name in Enemies) {
			string n = name;
			Register("Enemies/" + n, () => EnemyPrefab(n, 0.8f, 0.75f, n.StartsWith("Pixie") ? 0.1f : 0));
		}
		Register("Enemies/EvilKing", () => {
			GameObject go = EnemyPrefab("EvilKing", 1.1f, 1.6f, 0, false);
			Transform barrier = Battle.Obj("Barrier", go.transform).transform;
			Battle.Anim("Back", barrier);
			Battle.Anim("Front", barrier);
			go.AddComponent<EvilKing>();
			return go;
		});
		Register("Enemies/Minotaur", () => EnemyPrefab("Minotaur", 1.1f, 1.6f, 0, true, true));
		// The Harpie's special clip carries the event that lifts it off for its dive.
		RuntimeAnimatorController harpie = new RuntimeAnimatorController();
		harpie.name = "Sprites/Enemy/Harpie/Harpie";
		harpie.AddEvent("SpecialAnimation", 0, "FlyUp");
		Register("Enemies/Harpie", () => {
			GameObject go = EnemyPrefab("Harpie", 1.1f, 1.6f, 0, false, true);
			go.GetComponent<Animator>().runtimeAnimatorController = harpie;
			go.AddComponent<Harpie>();
			return go;
		});
		RegisterPlayUI();
		RegisterParticles();
		// The unit classes load these animator controllers untyped and cast them.
		foreach (string c in new string[] { "Swordsman", "Knight", "Warrior", "HolyKnight", "Barbarian", "Mage", "FireMage", "WaterMage", "FireWizard", "IceWizard" }) {
			Resources.RegisterAsset("Sprites/Character/" + c + "/" + c, new RuntimeAnimatorController());
		}
		Resources.RegisterAsset("Sprites/Enemy/EvilKing/2/EvilKing2", new RuntimeAnimatorController());
	}

	private static void Register(string path, Func<GameObject> build)
	{
		Resources.RegisterPrefab("Prefabs/" + path, build);
	}

	/// <summary>A column's roof falls with the column onto its new top, as the buildings do; it meets nothing else.</summary>
	private static GameObject RoofPrefab()
	{
		GameObject go = Battle.Art("TowerTop", null, 0, 0, Battle.Roof);
		Battle.Body(go, 1);
		Battle.Box(go, Battle.TowerWidth / 2, 0, Battle.TowerWidth, 0.3f, false);
		return go;
	}

	/// <summary>A tower, barrack or stone: a solid box that falls onto what is under it.</summary>
	private static GameObject BuildingPrefab<T>(string name, string tag) where T : Component
	{
		GameObject go = Battle.Art(name, null, 0, 0, Battle.Building);
		go.tag = tag;
		Battle.Body(go, 1);
		Battle.Box(go, Battle.TowerWidth / 2, 0.35f, Battle.TowerWidth, 1, false);
		Battle.Art("Balcony", go.transform, 0.6f, 0.5f);
		Battle.Art("HPBar", go.transform, 0.6f, 1);
		Battle.Anim("BuildingEffect", go.transform, 0.6f, 0.35f);
		go.AddComponent<T>();
		return go;
	}

	private static GameObject SelectorPrefab<T>(string name, float cx, float cy, float w, float h) where T : Component
	{
		GameObject go = Battle.Art(name, null, 0, 0, Battle.UI);
		Battle.Box(go, cx, cy, w, h);
		go.AddComponent<T>();
		return go;
	}

	/// <summary>An archer's or mage's body: it stands in a tower and is tapped over the tower's box.</summary>
	private static GameObject RangePrefab()
	{
		GameObject go = Battle.Anim("Range", null, 0, 0, Battle.UI);
		Battle.Box(go, 0.6f, 0.5f, 0.6f, 0.8f);
		Battle.TouchArea(go.transform, Battle.TowerWidth / 2, 0.35f, Battle.TowerWidth, 1);
		return go;
	}

	/// <summary>A swordsman: its class moves its box in front of it, where it strikes.</summary>
	private static GameObject MeleePrefab()
	{
		GameObject go = Battle.Anim("Melee", null, 0, 0, Battle.Army);
		go.tag = "Melee";
		Battle.Body(go, 0);
		Battle.Box(go, 0, 0.4f, 0.5f, 0.7f);
		Battle.TouchArea(go.transform, 0, 0.4f, 0.6f, 0.8f);
		Battle.Art("HPBar", go.transform, 0, 1);
		return go;
	}

	private static GameObject PrincessPrefab()
	{
		GameObject go = Battle.Anim("Princess", null, 0, 0, Battle.UI);
		Battle.Box(go, Battle.TowerWidth / 2, 0.35f, Battle.TowerWidth, 1);
		go.AddComponent<Princess>();
		return go;
	}

	private static GameObject HeroPrefab<T>(string name) where T : Component
	{
		GameObject go = Battle.Anim(name, null, 0, 0, Battle.Army);
		go.tag = "Hero";
		Battle.Body(go, 0);
		Battle.Box(go, 0, 0.4f, 0.7f, 0.75f);
		Battle.TouchArea(go.transform, 0, 0.45f, 0.8f, 1);
		GameObject bar = Battle.Obj("HPBar", go.transform, 0, 1.1f);
		Battle.Art("HeroHPBar", bar.transform).AddComponent<HeroHealthManager>();
		Battle.Anim("HeroSpawnFX", go.transform);
		if (typeof(T) == typeof(HeroMage)) {
			Battle.Anim("MagicCircle", go.transform);
			Battle.Anim("MagicCircle2", go.transform);
		}
		go.AddComponent<T>();
		return go;
	}

	/// <summary>An enemy of the class named: its box meets what it walks into, its foot stands it on the ground or a platform.</summary>
	private static GameObject EnemyPrefab(string name, float width, float height, float lift, bool script = true, bool dust = false)
	{
		GameObject go = Battle.Anim(name, null, 0, 0, Battle.Enemy);
		go.tag = "Enemy";
		Battle.Body(go, 0);
		Battle.Box(go, width / 2 - 0.3f, lift + height / 2, width, height);
		Battle.Box(Battle.Obj("Foot", go.transform, 0, 0, Battle.Foot), 0, -0.05f, 0.6f, 0.1f, false);
		Battle.Art("HPBar", go.transform, 0, lift + height + 0.1f);
		if (dust) {
			Battle.Anim("DustEffect", go.transform);
		}
		if (script) {
			go.AddComponent(typeof(Tower).Assembly.GetType(name));
		}
		return go;
	}
}

internal static partial class Prefabs
{
	/// <summary>
	/// The play UI. The action window rests over the right of the field (x 5..10, y 2.6..6), its
	/// panels' buttons in a row at y 3.9 and its spawn button at (7.9, 3.2); the bag opens along the
	/// bottom over the play box, its items from x 4.61 one unit apart.
	/// </summary>
	private static void RegisterPlayUI()
	{
		Register("PlayUI/ActionWindow", ActionWindowPrefab);
		for (int n = 2; n <= 4; n++) {
			int count = n;
			Register("PlayUI/ButtonRings/ButtonRing" + n, () => {
				GameObject go = Battle.Obj("ButtonRing" + count, null, 0, 0, Battle.UI);
				for (int i = 0; i < count; i++) {
					float a = Mathf.PI * (i + 0.5f) / count;
					Battle.Button("button" + i, go.transform, -0.8f * Mathf.Cos(a), 0.8f * Mathf.Sin(a), 0.5f, 0.5f);
				}
				go.AddComponent<ButtonRing>();
				return go;
			});
		}
		Register("PlayUI/BoxClassInfo", () => {
			GameObject go = Battle.Art("BoxClassInfo", null, 0, 0, Battle.UI);
			Battle.Text("HPText", go.transform, 0, 0.45f);
			Battle.Text("ATKText", go.transform, 0, 0.15f);
			Battle.Text("DEFText", go.transform, 0, -0.15f);
			Battle.Text("InfoText", go.transform, 0, -0.45f);
			go.AddComponent<BoxClassInfo>();
			return go;
		});
		Register("PlayUI/InventoryBox", () => {
			GameObject go = Battle.Art("InventoryBox", null, 0, 0, Battle.UI);
			for (int i = 0; i < 5; i++) {
				Battle.Text("Text", Battle.Button("Button" + i, go.transform, 4.61f + i, 0.35f, 0.8f, 0.6f, false).transform, 0.3f, -0.2f);
			}
			Battle.Button("BackButton", go.transform, 9.81f, 0.35f, 0.8f, 0.6f, false);
			go.AddComponent<InventoryBox>();
			return go;
		});
		Register("PlayUI/TutorialArrow", () => Battle.Art("TutorialArrow", null, 0, 0, Battle.UI));
		Register("PlayUI/WarningPrincess", () => Battle.Art("WarningPrincess", null, 0, 0, Battle.UI));
		Register("PlayUI/BlackLayer", () => Battle.Art("BlackLayer", null, 5.715f, 3.43f, Battle.UI));
		foreach (string who in new string[] { "Princess", "Knight", "Archer", "Mage" }) {
			string name = "Cutscene" + who;
			Register("PlayUI/" + name, () => Battle.Art(name, null, 5.715f, 3.43f, Battle.UI));
		}
	}

	private static GameObject ActionWindowPrefab()
	{
		GameObject go = Battle.Art("ActionWindow", null, 7.5f, 4.3f, Battle.UI);
		Battle.Box(go, 0, 0, 5, 3.4f);
		Battle.Text("Title", go.transform, 0, 1.4f);
		Battle.Text("CharName", go.transform, 0, 1.05f);
		GameObject hp = Battle.Obj("HPBar", go.transform, 0, 0.7f);
		Battle.Art("HP", hp.transform, -1, 0);
		Battle.Text("HPText", hp.transform);
		for (int p = 0; p < Scenes.ActionButtonX.Length; p++) {
			GameObject panel = Battle.Obj("Panel" + p, go.transform);
			for (int i = 0; i < Scenes.ActionButtonX[p].Length; i++) {
				Battle.Text("Label", Battle.Button("Button" + i, panel.transform, Scenes.ActionButtonX[p][i] - 7.5f, -0.4f, 1.2f, 0.9f).transform);
			}
			panel.SetActive(false);
		}
		GameObject spawn = Battle.Obj("SpawnWave", go.transform);
		Battle.Text("WaveEnemiesText", spawn.transform, 0, 0.3f);
		Battle.Button("SpawnButton", spawn.transform, 0.4f, -1.1f, 1.6f, 0.6f, false);
		go.AddComponent<ActionWindow>();
		return go;
	}
}
