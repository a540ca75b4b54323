using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleFlow;

/// <summary>The rules GameManager adds that the battles rest on, through GameManager as a level's scene holds it.</summary>
public class GameManagerTests
{
	[Fact]
	public void EachWaveBringsTheEnemiesOfItsCodeAndTheLastHidesTheDemonIcon()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 0, proud: true);
			GameLevel level = GameLevel.GetLevel(0);
			for (int w = 0; w < level.NumberWaves; w++) {
				int before = GameManager.EnemyCount;
				SpawnWave();
				Player.Wait(6);
				GameLevel.Wave wave = level.GetWave(w);
				List<int> ids = wave.melees.Concat(wave.ranges).SelectMany(e => Enumerable.Repeat(e.id, e.n)).ToList();
				Assert.Equal(before + ids.Count, GameManager.EnemyCount);
				Assert.Equal(ids.OrderBy(i => i), GameManager.GetEnemies().Skip(before).Select(e => e.ID).OrderBy(i => i));
				Assert.Equal((w + 1) + " / " + level.NumberWaves, Info()[1]);
			}
			Assert.Equal(level.TotalEnemies, GameManager.EnemyCount);
			Assert.Null(GameObject.Find("SpawnWaveButton"));
		}
	}

	[Fact]
	public void GoldStartsFromTheLevelIsRefusedWhenShortAndKillsPayTheEnemysGold()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 0, setup: p => p.AddItem(GameEnum.ShopItem.DYNAMITE));
			GameManager gm = GameManager.Instance;
			Assert.Equal(GameLevel.GetClassicLevel(0).StartingGold, Gold());
			Assert.False(gm.UseMoney(751));
			Assert.Equal(750, Gold());
			Assert.True(gm.UseMoney(750));
			Assert.Equal("$ 0", Info()[2]);
			SpawnWave();
			Player.Wait(9);
			TapBox(7);
			TapWorld(5.61f, 0.35f);
			TapWorld(2.2f, 1.6f);
			Player.Wait(2);
			// Three goblins at 25 gold each, a fifth less outside Proud mode.
			Assert.Empty(GameManager.GetEnemies());
			Assert.Equal(3 * 20, Gold());
		}
	}

	[Fact]
	public void AWinBooksStarsCrystalsAndCountersAndOpensTheMapsNoticesOnce()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, 2, setup: p => {
				for (int i = 0; i < 9; i++) {
					p.AddItem(GameEnum.ShopItem.PENDANT);
				}
				// Three later levels won too: this win is the slot's sixth completion.
				for (int i = 3; i < 6; i++) {
					p.CompleteStory(i, 3, 0, 0, 0, 0, 0, p.Inventory, 0, 0, 0);
				}
			});
			Assert.False(pm.IsProudUnlocked());
			Assert.Equal(-1, pm.SelectedHero);
			int waves = GameLevel.GetClassicLevel(2).NumberWaves;
			for (int i = 0; i < waves + 3 && GameManager.Instance.Playing; i++) {
				if (i < waves) {
					SpawnWave();
				}
				if (i % 2 == 1) {
					Player.Wait(4);
					TapBox(7);
					TapWorld(6.61f, 0.35f);
				}
			}
			Assert.True(MenuFlow.Until(() => GameManager.Instance.Win, 20));
			int towers = TowerManager.Instance.TowerCount, numTowers = TowerManager.Instance.NumTowers;
			int stars = towers == numTowers ? 3 : towers * 2 >= numTowers ? 2 : 1;
			Assert.Equal(stars, pm.GetLevel(2));
			Assert.True(pm.Crystals >= (waves - 1) * 10);
			Assert.Equal(1, GameManager.TotalStoryWin);
			Assert.Equal(0, GameManager.ConsecutiveLose);
			// The first win of the third level grants the knight and opens the hero room.
			Assert.Equal(0, pm.SelectedHero);
			Assert.True(pm.IsHeroUnlocked(0));
			Assert.True(pm.IsProudUnlocked());
		}
	}

	[Fact]
	public void ALossIsBookedAndCountedInARowUntilAWin()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, 9);
			GameManager gm = GameManager.Instance;
			for (int i = 0; i < 4; i++) {
				SpawnWave();
			}
			Assert.True(MenuFlow.Until(() => !gm.Playing, 120));
			Assert.False(gm.Win);
			Assert.Equal(1, pm.LoseCount);
			Assert.Equal(1, GameManager.ConsecutiveLose);
			Assert.Equal(-1, pm.GetLevel(9));
			Player.Wait(0.5f);
			h.Tap("Retry");
			// Leaving a later Classic level shows an ad before the gate opens again.
			Assert.True(MenuFlow.Until(() => h.Printed("[ads] interstitial closed") && !TransitionGate.Instance.enabled, 10));
			// The Evil King called in at once and worn down, standing in for the level's waves and fight.
			gm = GameManager.Instance;
			OpenTower(0);
			Choose(2, 0);
			gm.SpawnBoss(20, 0);
			Player.Wait(6);
			GameManager.Boss.Health = 1;
			Assert.True(MenuFlow.Until(() => gm.Win, 10));
			Assert.Equal(0, GameManager.ConsecutiveLose);
		}
	}
}
