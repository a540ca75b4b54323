/*
 * Stand-in for the scene files of the battles: scene 4, the tutorial, and scenes 10 to 24, the
 * fifteen levels. Each holds the battle controller and the tower manager, the input manager, the
 * battle HUD the scripts find (the play box with its ten buttons along the bottom, the level, wave
 * and gold readout, the notification box, the demon icon that calls a wave, the skill background)
 * and the field: the ground and, just off each side of the screen, a window border.
 */
using System;
using UnityEngine;

public static partial class Scenes
{
	private static readonly string[] BattleLevels = {
		"Lv. 1", "Lv. 2", "Lv. 3", "Lv. 4", "Lv. 5", "Lv. 6", "Lv. 7", "Lv. 8", "Lv. 9", "Lv. 10",
		"Lv. A.1", "Lv. A.2", "Lv. B.1", "Lv. B.2", "Lv. B.3"
	};

	/// <summary>Where the play box's buttons sit along the bottom (y 0.35): barrack, swordsman, the four spells, hero, bag, speed, pause.</summary>
	public static readonly float[] PlayBoxButtonX = { 0.7f, 1.7f, 2.7f, 3.7f, 4.7f, 5.7f, 7.2f, 8.71f, 9.71f, 10.71f };

	/// <summary>The action window's buttons, by panel (2, 3 or 4 buttons): x of each, all at y 3.9; its spawn button is at (7.9, 3.2).</summary>
	public static readonly float[][] ActionButtonX = { new float[] { 5.95f, 8.5f }, new float[] { 5.8f, 7.5f, 9.2f }, new float[] { 5.65f, 6.9f, 8.15f, 9.4f } };

	static partial void RegisterBattles()
	{
		Player.RegisterScene(4, "Tutorial", () => {
			BattleScene();
			Add<TutorialScene>("TutorialScene");
		});
		for (int i = 0; i < BattleLevels.Length; i++) {
			Player.RegisterScene(10 + i, BattleLevels[i], BattleScene);
		}
	}

	private static void BattleScene()
	{
		MainCamera();
		Add<InputManager>("InputManager");
		Add<GameManager>("GameManager");
		TowerManager towers = Add<TowerManager>("TowerManager");
		towers.platformSprite = Resources.Load<Sprite>("Sprites/Building/Platform/platform");
		towers.platformEdgeSprite = Resources.Load<Sprite>("Sprites/Building/Platform/platformEdge");
		towers.stoneSprite = Resources.Load<Sprite>("Sprites/Building/Stone/stone");

		GameObject box = Battle.Art("PlayBox", null, 5.715f, 0.35f, Battle.UI);
		Battle.Box(box, 0, 0, 11.43f, 0.7f);
		for (int i = 0; i < PlayBoxButtonX.Length; i++) {
			GameObject button = Battle.Button("Button" + i, box.transform, PlayBoxButtonX[i] - 5.715f, 0);
			if (i == 6) {
				Battle.Text("LevelText", Battle.Art("LevelBox", button.transform, 0.3f, 0.2f).transform);
			}
		}
		box.AddComponent<PlayBox>();

		GameObject info = Battle.Art("InfoArea", null, 1.6f, 6.45f, Battle.UI);
		Battle.Text("LevelText", info.transform, -1, 0);
		Battle.Text("WaveText", info.transform, 0, 0);
		Battle.Text("GoldText", info.transform, 1, 0);
		info.AddComponent<InfoArea>();

		GameObject notice = Battle.Art("NotificationBox", null, 5.715f, 5.6f, Battle.UI);
		notice.AddComponent<Animation>();
		Battle.Text("NotificationText", notice.transform);
		notice.AddComponent<NotificationBox>();

		Battle.Box(Battle.Art("SpawnWaveButton", null, 10.43f, 6.2f, Battle.UI), 0, 0, 0.8f, 0.8f);
		Battle.Art("BGSkill", null, 5.715f, 3.43f, Battle.UI).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

		GameObject ground = Battle.Obj("Ground", null, 5.715f, 0.565f, Battle.Ground);
		ground.tag = "Ground";
		Battle.Box(ground, 0, 0, 16, 1.13f, false);
		foreach (float x in new float[] { -0.5f, 12.15f }) {
			GameObject border = Battle.Obj("WindowBorder", null, x, 3.43f, Battle.Border);
			border.tag = "WindowBorder";
			Battle.Box(border, 0, 0, x < 0 ? 1 : 1.7f, 10);
		}
	}
}
