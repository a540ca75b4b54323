/*
 * Plays the tutorial and the battles end to end through the harness, mostly as a player would
 * reach them. The tutorial goes through the menus, the battles through ToBattle, and the boss
 * tests call SpawnBoss directly. Each test disposes its Harness at the end of a using block and
 * drives play with taps on play-box buttons, towers, barracks, units and world points. Game time
 * moves only through Player.Wait, Player.Frames and MenuFlow.Until, so many assertions depend on
 * the seconds waited before them. Results are read from the GameManager, TowerManager and
 * PersonalManager counters, the screen lines and the harness's printed output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static BattleFlow;

/// <summary>Jobs 12 and 23 to 36: the tutorial and the battles, reached as a player reaches them (map, level, Go).</summary>
public class BattleTests
{
	[Fact]
	public void TheTutorialLeadsThroughEachStepToTheBossAndThenTheMap()
	{
		using (Harness h = new Harness()) {
			MenuFlow.ToMainMenu(h);
			h.Tap("Start");
			MenuFlow.Go(h, "Create");
			// The Escape key taken after Create is followed by a 1.5 second wait. The test then
			// expects the Tutorial scene to be loaded.
			Player.Key(KeyCode.Escape);
			Player.Wait(1.5f);
			Assert.Equal("Tutorial", Application.loadedLevelName);
			Step("Tap the sword icon to hire swordsman");
			TapBox(1);
			TapWorld(2.2f, 1.6f);
			Step("Tap the tower to hire mage");
			OpenTower(0);
			// The tower's menu must show Locked before the mage is chosen from it.
			Assert.True(Shows("Label", "Locked"));
			Choose(2, 1);
			Step("Tap the tower to hire archer");
			OpenTower(1);
			Choose(2, 0);
			Step("Tap the barrack icon to build barrack");
			TapBox(0);
			TapColumn(2, 0);
			Assert.Equal(9, TowerManager.Instance.BarrackCount);
			Step("Tap the demon icon to start the battle");
			SpawnWave();
			Step("Tap the wind blast icon to cast the magic");
			TapBox(2);
			Step("Tap the swordsman");
			OpenUnit(GameManager.GetMelees()[0]);
			Choose(2, 0);
			Step("Tap the demon icon to start the battle");
			SpawnWave();
			Step("Tap the sharpshooter");
			OpenBarrack(1, 1);
			// Choose(4, 3) on the barrack's unit fires the sharpshooter's special, the same button
			// used for specials in the battle tests.
			Choose(4, 3);
			Step("Tap the bag icon");
			TapBox(7);
			// The bag slots sit one unit apart, at x 4.61, 5.61, 6.61, 7.61 and 8.61. This tap
			// uses the third.
			TapWorld(6.61f, 0.35f);
			Assert.Equal(1, GameManager.Instance.LaserShowCount);
			Assert.True(MenuFlow.Until(() => DialogManager.Instance.enabled, 30));
			SkipDialog();
			// The second dialog the test waits for must come with a boss on the field.
			Assert.True(MenuFlow.Until(() => GameManager.Boss != null && DialogManager.Instance.enabled, 30));
			SkipDialog();
			Assert.True(MenuFlow.Until(() => Application.loadedLevelName == "LevelSelection", 30));
			// xUnit compares the arrays element by element, so all five item counts must be zero
			// once the tutorial is over.
			Assert.Equal(new int[5], PersonalManager.Instance.Inventory);
		}
	}

	/// <summary>Through the tutorial's dialog, to the prompt of its next step.</summary>
	private static void Step(string prompt)
	{
		// A dialog may open before the prompt, so the test waits for either one and skips any
		// dialog. It then requires the prompt itself, with the prompt as the failure message.
		Assert.True(MenuFlow.Until(() => DialogManager.Instance.enabled || Shows("NotificationText", prompt), 30));
		SkipDialog();
		Assert.True(MenuFlow.Until(() => Shows("NotificationText", prompt), 30), prompt);
	}

	[Fact]
	public void WavesComeInTheLevelsOrderAfterTheirDelayOrEarlierFromTheSpawnWindow()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 1);
			// Info returns the level name, the wave counter and the gold label, in that order.
			Assert.Equal(new[] { "Lv. 2", "0 / 10", "$ 850" }, Info());
			Assert.Empty(GameManager.GetEnemies());
			// Tapping this point opens the wave preview. The tap at (7.9, 3.2) then calls the wave
			// in early.
			TapWorld(10.43f, 6.2f);
			Player.Wait(0.4f);
			Assert.True(Shows("WaveEnemiesText", "4x Goblin\n"));
			TapWorld(7.9f, 3.2f);
			Player.Wait(2);
			Assert.Equal("1 / 10", Info()[1]);
			Assert.Equal(Enumerable.Repeat("GoblinNormal", 4), Kinds());
			// After 32 seconds only the first four goblins are present. The next two seconds let
			// the second wave come in on its own delay.
			Player.Wait(32);
			Assert.Equal(4, GameManager.EnemyCount);
			Player.Wait(2);
			Assert.Equal("2 / 10", Info()[1]);
			Player.Wait(3);
			// Nine goblins and three shamans in total means the second wave added five goblins and
			// three shamans to the first four.
			Assert.Equal(9, Kinds().Count(k => k == "GoblinNormal"));
			Assert.Equal(3, Kinds().Count(k => k == "GoblinShaman"));
			TapWorld(10.43f, 6.2f);
			Player.Wait(0.4f);
			Assert.True(Shows("WaveEnemiesText", "8x Goblin\n3x Goblin Scout\n"));
			TapWorld(7.9f, 3.2f);
			Player.Wait(2);
			Assert.Equal("3 / 10", Info()[1]);
			Assert.Contains("GoblinScout", Kinds());
		}
	}

	[Fact]
	public void BarrackSwordsmanArcherAndMageAreHiredUntilTheGoldRunsOut()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 1);
			TapBox(0);
			TapColumn(0, 0);
			Assert.Equal(1, TowerManager.Instance.BarrackCount);
			TapBox(1);
			TapWorld(3.2f, 1.6f);
			Player.Wait(0.5f);
			// The swordsman does not keep the tapped y of 1.6; it stands at the y the game places
			// melee units on.
			Assert.Equal(new Vector2(3.2f, 1.285714f), GameManager.GetMelees()[0].Position);
			OpenTower(0);
			Choose(2, 0);
			OpenBarrack(0, 0);
			Choose(2, 1);
			Assert.Equal(new[] { "Archer - Lv. 1", "Mage - Lv. 1" }, GameManager.GetRanges().Select(a => a.Title));
			// Gold runs out exactly: 850 less 200, 250 and 300 leaves 100, which the barrack took.
			Assert.Equal("$ 0", Info()[2]);
			TapBox(1);
			TapWorld(4.2f, 1.6f);
			Player.Wait(0.5f);
			Assert.Single(GameManager.GetMelees());
			// The second swordsman is refused: there is still only one melee unit and the shortage
			// notice is shown.
			Assert.True(Shows("NotificationText", "Not enough gold"));
		}
	}

	[Fact]
	public void AUnitIsUpgradedPromotedHealedAndRetiredWithinTheLevelsLimit()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 3);
			TapBox(1);
			TapWorld(2.2f, 1.6f);
			Player.Wait(0.5f);
			SpawnWave();
			Army unit = GameManager.GetMelees()[0];
			int gold = Gold();
			OpenUnit(unit);
			Choose(2, 0);
			Assert.Equal("Swordsman - Lv. 2", unit.Title);
			OpenUnit(unit);
			Choose(3, 0);
			Assert.Equal("Knight - Lv. 1", unit.Title);
			// The upgrade and the promotion together cost 450.
			Assert.Equal(gold - 450, Gold());
			// The unit must first lose some health in the wave, so that the heal at Choose(3, 1)
			// has something to restore.
			Assert.True(MenuFlow.Until(() => unit.Health < unit.BaseHealth, 30));
			OpenUnit(unit);
			Choose(3, 1);
			Assert.Equal(unit.BaseHealth, unit.Health);
			OpenUnit(unit);
			Choose(3, 0);
			Assert.Equal("Knight - Lv. 2", unit.Title);
			OpenUnit(unit);
			Assert.True(Shows("Label", "Max"));
			gold = Gold();
			// At the last level, the button used for retiring is Choose(3, 2); it pays 262.
			Choose(3, 2);
			Assert.Equal(gold + 262, Gold());
			Assert.Empty(GameManager.GetMelees());
		}
	}

	[Fact]
	public void UnitSpecialsWorkAndCrystalsSkipACooldown()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, 7, setup: p => {
				p.AddCrystals(1000);
				p.UnlockUpgrade(PersonalManager.UPGRADE_TOWER, 4);
				for (int i = 0; i < 5; i++) {
					p.AddItem(GameEnum.ShopItem.GOLD);
				}
			});
			SpawnWave();
			// Each tap on the first slot uses one of the five gold items, which together bring the
			// gold to 13,500.
			for (int i = 0; i < 5; i++) {
				TapBox(7);
				TapWorld(4.61f, 0.35f);
			}
			Assert.Equal("$ 13,500", Info()[2]);
			// Archer to Ranger, archer to Sharpshooter, mage to Fire Wizard and to Ice Wizard, in towers 0 to 3.
			int[][] paths = { new[] { 0, 1, 0 }, new[] { 0, 1, 1 }, new[] { 1, 1, 0 }, new[] { 1, 1, 1 } };
			for (int r = 0; r < 4; r++) {
				OpenTower(r);
				Choose(2, paths[r][0]);
				OpenTower(r);
				Choose(2, 0);
				OpenTower(r);
				Choose(3, paths[r][2]);
				OpenTower(r);
				Choose(3, 0);
				OpenTower(r);
				Choose(3, 0);
			}
			Assert.Equal(new[] { "Ranger - Lv. 1", "Sniper - Lv. 1", "Fire Wizard - Lv. 1", "Ice Mage - Lv. 1" }, GameManager.GetRanges().Select(a => a.Title));
			OpenTower(0);
			Choose(4, 3);
			// The ranger's special waits for a target tap, and only then is the Arrow Rain
			// counted.
			TapWorld(8, 3);
			Assert.Equal(1, pm.ArrowRainCount);
			OpenTower(1);
			Choose(4, 3);
			OpenTower(2);
			Choose(4, 3);
			OpenTower(3);
			Choose(4, 3);
			TapWorld(7, 3);
			Player.Wait(2);
			Assert.Equal(new[] { 1, 1, 1 }, new[] { pm.LaserShowCount, pm.LionDanceCount, pm.IceWallCount });
			Assert.IsType<IceWall>(TowerManager.Instance.GetBuilding(0));
			// A swordsman to Barbarian and one to Holy Knight, at the first two slots.
			for (int slot = 0; slot < 2; slot++) {
				TapBox(1);
				TapWorld(2.2f + slot, 1.6f);
				Player.Wait(0.5f);
				// Slot 0 promotes with choice 1 and slot 1 with choice 0, which gives Barbarian
				// and Holy Knight. The two later (3, 0) steps bring each one to the class whose
				// special is used below.
				foreach (int[] step in new[] { new[] { 2, 0 }, new[] { 3, 1 - slot }, new[] { 3, 0 }, new[] { 3, 0 } }) {
					OpenUnit(GameManager.GetMelees()[slot]);
					Choose(step[0], step[1]);
				}
			}
			Army barbarian = GameManager.GetMelees()[0], holyKnight = GameManager.GetMelees()[1];
			Assert.Equal(new[] { "Barbarian - Lv. 1", "Holy Knight - Lv. 1" }, new[] { barbarian.Title, holyKnight.Title });
			OpenUnit(barbarian);
			Choose(4, 3);
			Player.Wait(0.5f);
			Assert.Equal(1, pm.AxeBlastCount);
			OpenUnit(holyKnight);
			Choose(4, 3);
			Player.Wait(0.6f);
			// The Holy Knight's special (4, 3) lifts it to row 1; its (4, 2) brings it back to row
			// 0.
			Assert.Equal(1, holyKnight.Row);
			OpenUnit(holyKnight);
			Choose(4, 2);
			Player.Wait(0.6f);
			Assert.Equal(0, holyKnight.Row);
			Assert.True(GameManager.GetEnemies().Exists(e => e.Health < e.BaseHealth) || h.Printed("goblin mati"));
			// Arrow Rain again while it cools down: the offer to cast it now for crystals.
			OpenTower(0);
			Choose(4, 3, false);
			// Opening a special that is still cooling down pauses the game behind the offer.
			Assert.Equal(0, Time.timeScale);
			h.Tap("Cast");
			TapWorld(8, 3);
			Assert.Equal(2, pm.ArrowRainCount);
			// Casting now used all 1000 crystals from the setup.
			Assert.Equal(0, pm.Crystals);
			// Its button, open as the cooldown ends, asks for the confirming tap again after a tap
			// elsewhere. The field is kept clear meanwhile, so the ranger's tower stands.
			for (int s = 0; s < 44; s++) {
				GameManager.KillAllEnemies();
				Player.Wait(1);
			}
			OpenTower(0);
			Assert.True(Player.Screen().Exists(line => line.Contains("/DelayText")));
			// The delay text is still shown when the menu opens and must clear within 3 as the
			// cooldown ends.
			Assert.True(MenuFlow.Until(() => !Player.Screen().Exists(line => line.Contains("/DelayText")), 3));
			// Tapping the special, then another button, then the special again must not arm it: no
			// location prompt appears.
			Choose(4, 3, false);
			Choose(4, 1, false);
			Choose(4, 3, false);
			Assert.False(Shows("NotificationText", "Select location to use Arrow Rain"));
		}
	}

	[Fact]
	public void ThePrincessCastsHerFourSpellsEachThenCoolingDown()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, 5, setup: p => {
				for (int tier = 1; tier <= 3; tier++) {
					p.UnlockUpgrade(PersonalManager.UPGRADE_PRINCESS, tier);
				}
				p.UnlockUpgrade(PersonalManager.UPGRADE_TOWER, 4);
			});
			GameManager gm = GameManager.Instance;
			SpawnWave();
			Player.Wait(8);
			// The test picks the first melee enemy still short of x 9, so the push from Wind Blast
			// can be measured on it.
			Enemy first = GameManager.GetEnemies().Find(e => e is EnemyMelee && e.Position.x < 9);
			float x = first.Position.x;
			TapBox(2);
			Player.Wait(1);
			Assert.True(first.Position.x > x + 1);
			Assert.Equal(1, gm.WindBlastCount);
			// With three princess tiers Wind Blast cools for 15.
			// TheFourthPrincessUpgradeCutsEachSpellsCooldownByAFifth shows 12 with four.
			Assert.True(Shows("DelayText", "15"));
			Player.Wait(1);
			TapBox(2);
			// Tapping Wind Blast while it cools pauses the game. Closing the offer shows the
			// notice, and the cast count stays at 1.
			Assert.Equal(0, Time.timeScale);
			h.Tap("buttonclose");
			Player.Frame();
			Assert.True(Shows("NotificationText", "Wind Blast is cannot be used right now"));
			Assert.Equal(1, gm.WindBlastCount);
			TapBox(3);
			Player.Wait(4);
			Assert.Equal(1, gm.MeteorCount);
			Assert.True(h.Printed("suara meteor"));
			Tower hurt = Array.Find(TowerManager.Instance.GetTowers(), t => t.Health < t.BaseHealth - 20);
			int hp = hurt.Health;
			TapBox(4);
			Player.Wait(3);
			Assert.Equal(1, gm.HealWindCount);
			Assert.True(hurt.Health > hp + 20);
			TapBox(5);
			Player.Wait(3);
			Assert.Equal(1, gm.MjolnirCount);
			Assert.True(h.Printed("petir menyambar"));
			// About 24 seconds have passed since the first Wind Blast by now, past its 15, so the
			// second cast counts.
			Player.Wait(12);
			TapBox(2);
			Assert.Equal(2, gm.WindBlastCount);
		}
	}

	[Fact]
	public void TheHeroMovesStrikesUsesItsSpecialHealsDiesRevivesAndLevelsUp()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, 9, setup: p => {
				p.UnlockHero(0);
				p.SelectHero(0);
				p.UnlockUpgrade(PersonalManager.UPGRADE_TOWER, 4);
			});
			Hero hero = GameManager.GameHero;
			Assert.IsType<HeroMelee>(hero);
			SpawnWave();
			Player.Wait(0.5f);
			// Play-box button 6 opens the hero's menu; Choose(4, 0) then moves it to the tapped
			// point.
			TapBox(6);
			Player.Wait(0.4f);
			Choose(4, 0);
			TapWorld(5, 2);
			Player.Wait(1);
			Assert.Equal(5, hero.Position.x, 1);
			int gold = Gold();
			OpenUnit(hero);
			// The hero's second special needs a target and costs 100 gold.
			Choose(4, 1);
			TapWorld(10, 2);
			Assert.Equal(gold - 100, Gold());
			Assert.True(h.Printed("suara hero knight lempar pedang"));
			Player.Wait(9);
			OpenUnit(hero);
			Choose(4, 2);
			Player.Wait(2);
			Assert.Equal(1, pm.SwordQuakeCount);
			// The gold of each enemy the hero fells is its experience: 500 make level 2.
			Assert.True(MenuFlow.Until(() => {
				// The first live enemy is felled with an overkilling hit each poll, until its gold
				// pays the 500 experience for level 2.
				GameManager.GetEnemies().Find(e => e.enabled && e.Health > 0)?.ApplyDamage(hero, 100000);
				return hero.Level == 2;
			}, 30));
			Assert.True(Shows("LevelText", "2"));
			Assert.True(MenuFlow.Until(() => hero.Health < hero.BaseHealth - 50, 10));
			OpenUnit(hero);
			// The heal (4, 3) lifts the hero to within 20 of full health. The test then waits up
			// to 30 for it to die.
			Choose(4, 3);
			Assert.True(hero.Health > hero.BaseHealth - 20);
			Assert.True(MenuFlow.Until(() => !hero.gameObject.activeSelf, 30));
			Assert.Equal(1, pm.HeroDeathCount);
			Assert.True(Shows("DelayText", "30"));
			// The revive delay shows 30. After 31 seconds the hero is active again at full health.
			Player.Wait(31);
			Assert.True(hero.gameObject.activeSelf);
			Assert.Equal(hero.BaseHealth, hero.Health);
			// Each level-up shortens the attack delay, the one into the last level by twice as much.
			FieldInfo stat = typeof(Hero).GetField("stat", BindingFlags.Instance | BindingFlags.NonPublic);
			Func<float> delay = () => ((Status)stat.GetValue(hero)).attackDelay;
			while (hero.Level < 9) {
				float before = delay();
				hero.AddExp(5000);
				// Each AddExp(5000) must raise exactly one level, since the check applies a single
				// factor. For example, a delay of 1.0 becomes 0.9, but 0.8 on the step into level
				// 9.
				Assert.Equal(before * (hero.Level == 9 ? 0.8f : 0.9f), delay(), 3);
			}
		}
	}

	[Fact]
	public void TheArchersBombAndTheMagesLaserArrowRefusedDuringTheirSpecialCostNoGold()
	{
		// Heroes 1 and 2 are checked in turn, each in a fresh harness.
		foreach (int chosen in new[] { 1, 2 }) {
			using (Harness h = new Harness()) {
				ToBattle(h, 9, setup: p => {
					p.UnlockHero(chosen);
					p.SelectHero(chosen);
				});
				Hero hero = GameManager.GameHero;
				SpawnWave();
				Player.Wait(0.5f);
				OpenUnit(hero);
				Choose(4, 2);
				Player.Wait(0.2f);
				int gold = Gold();
				OpenUnit(hero);
				Choose(4, 1);
				// The second special is tapped while the first one is active, so it is refused and
				// the gold stays the same.
				Assert.True(Shows("NotificationText", chosen == 1 ? "Bomb is cannot be used right now" : "Laser Arrow is cannot be used right now"));
				Assert.Equal(gold, Gold());
			}
		}
	}

	[Fact]
	public void EachItemFromTheBagWorks()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, 1, setup: p => {
				// One of each shop item fills the five bag slots in enum order, which the slot
				// taps below rely on.
				foreach (GameEnum.ShopItem item in Enum.GetValues(typeof(GameEnum.ShopItem))) {
					p.AddItem(item);
				}
			});
			SpawnWave();
			Player.Wait(9);
			TapBox(7);
			TapWorld(4.61f, 0.35f);
			Assert.Equal("$ 1,700", Info()[2]);
			// The wave's goblins stand at the tower: one dynamite for them all.
			Assert.All(GameManager.GetEnemies(), e => Assert.Equal(2, e.Position.x, 0));
			TapBox(7);
			TapWorld(5.61f, 0.35f);
			Assert.True(Shows("NotificationText", "Tap location to throw the dynamite"));
			TapWorld(2.1f, 1.6f);
			Player.Wait(2);
			Assert.Empty(GameManager.GetEnemies());
			SpawnWave();
			Player.Wait(3);
			TapBox(7);
			TapWorld(6.61f, 0.35f);
			Player.Wait(0.1f);
			Assert.Contains(Player.Screen(), line => line.StartsWith("sprite TakoMeteor"));
			Player.Wait(4);
			// The meteor from the third slot must have felled some of the eight enemies present.
			Assert.True(GameManager.EnemyCount < 8);
			SpawnWave();
			Player.Wait(2);
			Enemy scout = GameManager.GetEnemies().Find(e => e is GoblinScout);
			TapBox(7);
			TapWorld(7.61f, 0.35f);
			// The fourth item aims at the scout's x. The frozen colour is then checked on its
			// sprite.
			TapWorld(scout.Position.x, 3);
			Player.Wait(1.5f);
			Color frozen = new Color(0, 150f / 255, 1, 1);
			Assert.Equal(frozen, scout.GetComponent<SpriteRenderer>().color);
			TapBox(7);
			TapWorld(8.61f, 0.35f);
			Player.Wait(0.5f);
			// The fifth item freezes every enabled enemy at once.
			Assert.All(GameManager.GetEnemies().FindAll(e => e.enabled), e => Assert.Equal(frozen, e.GetComponent<SpriteRenderer>().color));
			Assert.Equal(new int[5], pm.Inventory);
			// An item run out is offered for crystals.
			TapBox(7);
			TapWorld(4.61f, 0.35f);
			// Tapping a used-up slot opens the crystal offer; Buy on it leads to the crystal
			// store.
			Assert.True(h.Shows("I Need It Now!"));
			h.Tap("Buy");
			Assert.True(MenuFlow.Until(() => h.Shows("More Diamonds?"), 1));
			// Back closes the crystal store, then the offer.
			Player.Key(KeyCode.Escape);
			Assert.True(MenuFlow.Until(() => !h.Shows("More Diamonds?") && h.Shows("I Need It Now!"), 1));
			Player.Key(KeyCode.Escape);
			Player.Frame();
			// After the second Escape the offer is closed and play resumes at normal speed.
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void FastForwardDoublesTheGameSpeedUntilTappedAgain()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 0);
			SpawnWave();
			TapBox(8);
			Assert.Equal(2, Time.timeScale);
			Assert.Contains(Player.Screen(), line => line.Contains("Button8 'Sprites/PlayUI/btnNormalSpeed'"));
			float t = Time.time;
			// At double speed, 30 frames are expected to move game time forward by 2, checked to
			// two decimal places.
			Player.Frames(30);
			Assert.Equal(t + 2, Time.time, 2);
			TapBox(8);
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void ThePauseMenuResumesTogglesRestartsAndGivesUp()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 0);
			SpawnWave();
			TapBox(9);
			Assert.Equal(0, Time.timeScale);
			Assert.True(h.Shows("Cease Fire"));
			h.Tap("togglebgm");
			Assert.True(h.Printed("[sound] BGM Manager volume 0"));
			h.Tap("togglesfx");
			Assert.False(GameSettings.Sfx);
			h.Tap("Character's Health Bar");
			// Turning off character health bars removes the towers' HP bars from the screen.
			Assert.DoesNotContain(Player.Screen(), line => line.Contains("Tower(Clone)/HPBar"));
			h.Tap("Enemy's Health Bar");
			Assert.False(GameSettings.EnemyHP);
			h.Tap("Double Tap to\nConfirm");
			Assert.False(GameSettings.TapToConfirm);
			h.Tap("Resume");
			Assert.Equal(1, Time.timeScale);
			// With double-tap confirmation turned off, a single Choose is expected to hire a unit
			// at the new barrack.
			TapBox(0);
			TapColumn(0, 0);
			Player.Wait(0.4f);
			Choose(2, 0, false);
			Assert.Single(GameManager.GetRanges());
			Player.Key(KeyCode.Escape);
			Assert.True(h.Shows("Cease Fire"));
			// Restart reloads Lv. 1 without the hired archer and with the wave counter back at 0 /
			// 5.
			MenuFlow.Go(h, "Restart");
			Assert.Equal("Lv. 1", Application.loadedLevelName);
			Assert.Empty(GameManager.GetRanges());
			Assert.Equal("0 / 5", Info()[1]);
			TapBox(9);
			MenuFlow.Go(h, "Give Up");
			Assert.Equal("LevelSelection", Application.loadedLevelName);
		}
	}

	[Fact]
	public void AnEnemyMetForTheFirstTimeIsShownOnACardAndLearnt()
	{
		using (Harness h = new Harness()) {
			// met: false leaves the goblin unmet, so the first wave brings up its card.
			PersonalManager pm = ToBattle(h, 0, met: false);
			SpawnWave();
			Player.Wait(0.2f);
			Assert.True(h.Shows("New Enemy") && h.Shows("Goblin"));
			Assert.Equal(0, Time.timeScale);
			// The enemy is already recorded as met while the card is still open.
			Assert.True(pm.IsEnemyEncountered(0));
			h.Tap("OK");
			Assert.Equal(1, Time.timeScale);
			Player.Wait(2);
			Assert.False(h.Shows("New Enemy"));
			Assert.Equal(3, GameManager.GetEnemies().Count);
		}
	}

	[Fact]
	public void AWinShowsTheStarsSavesThemUnlocksTheNextLevelAndContinuesToTheMap()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, 0, setup: p => {
				p.AddItem(GameEnum.ShopItem.PENDANT);
				p.AddItem(GameEnum.ShopItem.PENDANT);
			});
			// Calling all five waves at once means four of them start early, which the summary
			// reports.
			for (int i = 0; i < 5; i++) {
				SpawnWave();
			}
			Assert.Equal("5 / 5", Info()[1]);
			for (int i = 0; i < 2; i++) {
				// Two pendants are used from the third slot, 2.5 seconds apart.
				Player.Wait(2.5f);
				TapBox(7);
				TapWorld(6.61f, 0.35f);
			}
			Assert.True(MenuFlow.Until(() => !GameManager.Instance.Playing, 10));
			Assert.True(GameManager.Instance.Win);
			Player.Wait(6);
			Assert.True(h.Shows("4 waves started earlier"));
			Assert.Contains(Player.Drawn, item => item.Text != null && item.Text.EndsWith("crystals collected (+40)"));
			// Three stars are expected if both towers still stand, and two otherwise.
			int stars = TowerManager.Instance.TowerCount == 2 ? 3 : 2;
			Assert.Contains(Player.Drawn, item => item.Texture == "UI/capBintang" + stars);
			pm.UseSlot(PersonalManager.SaveSlot.SLOT1);
			Assert.Equal(new[] { stars, -1 }, new[] { pm.GetLevel(0), pm.GetLevel(1) });
			Assert.True(pm.Crystals >= 40);
			// The share offer comes every other time (ServiceBattleTests takes it): this draw passes it by.
			UnityEngine.Random.seed = 1;
			MenuFlow.Go(h, "Continue");
			Assert.Equal("LevelSelection", Application.loadedLevelName);
			// Tako's talk on the way to level 2, once.
			Assert.True(MenuFlow.Until(() => h.Shows("Tako"), 5));
			SkipDialog();
			Player.Wait(4);
			Assert.False(h.Shows("Tako"));
		}
	}

	[Fact]
	public void LosingThePrincesssTowerEndsTheBattleWithRetryShopAndExit()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, 0);
			// The level is lost three times in a row, leaving by Retry, Exit and Shop in turn.
			foreach (string choice in new[] { "Retry", "Exit", "Shop" }) {
				for (int i = 0; i < 5; i++) {
					SpawnWave();
				}
				Assert.True(MenuFlow.Until(() => !GameManager.Instance.Playing, 120));
				Assert.False(GameManager.Instance.Win);
				Player.Wait(0.5f);
				Assert.True(h.Shows("Lv. 1"));
				h.Tap(choice);
				if (choice != "Shop") {
					// Retry and Exit show this hint first; Shop goes straight to the shop.
					Assert.True(h.Shows("Use Princess' Magic to drive the enemy away from the castle and give you more extra time."));
					h.Tap("OK");
				}
				Player.Wait(1.2f);
				if (choice == "Exit") {
					Assert.Equal("LevelSelection", Application.loadedLevelName);
					// Exit goes to the map, so the level is entered again before the next loss.
					Go(h, 0);
				}
			}
			Assert.Equal("Shop", Application.loadedLevelName);
			// All three losses count in a row, and all three are booked.
			Assert.Equal(3, GameManager.ConsecutiveLose);
			Assert.Equal(3, pm.LoseCount);
		}
	}

	[Fact]
	public void InTakosChallengeThePrincessShootsWhereTappedAndTheWinIsStamped()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, 0, proud: true, go: 2);
			Assert.True(GameManager.TakoChallenge);
			TapBox(0);
			// In the challenge, neither the barrack selector nor the hire menu opens.
			Assert.False(TowerManager.Instance.BarrackSelectorShown);
			OpenTower(0);
			Assert.False(Shows("Title", "Hire Defender"));
			for (int i = 0; i < 5; i++) {
				SpawnWave();
			}
			// Up to 900 rounds: each one taps 0.4 above the first live enemy and waits three
			// frames, until the battle ends.
			for (int i = 0; i < 900 && GameManager.Instance.Playing; i++) {
				Enemy e = GameManager.GetEnemies().Find(x => x.enabled && x.Health > 0);
				if (e != null) {
					TapWorld(e.Position.x, e.Position.y + 0.4f);
				}
				Player.Frames(3);
			}
			Assert.True(GameManager.Instance.Win);
			Assert.True(h.Printed("Sounds/SFX/laser"));
			Player.Wait(6);
			Assert.Contains(Player.Drawn, item => item.Texture == "UI/capTakoChallengeComplete");
			Assert.True(pm.GetTakoChallenge(0));
		}
	}

	/// <summary>
	/// The Evil King (Lv. 10), the Minotaur (Lv. A.2) and the Harpie (Lv. B.3), in Proud mode. The boss
	/// is called in at once, standing in for the twenty-odd waves before it, and its health is cut
	/// to a blow's worth, standing in for the long fight; an archer's arrow ends it.
	/// </summary>
	[Theory]
	[InlineData(9)]
	[InlineData(11)]
	[InlineData(14)]
	public void TheBossesFightInTheirOwnWaysAndTheirFallWinsTheLevel(int level)
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = ToBattle(h, level, proud: true, setup: p => p.UnlockUpgrade(PersonalManager.UPGRADE_TOWER, 4));
			for (int col = 1; col < 4; col++) {
				TapBox(0);
				TapColumn(col, 0);
				Player.Wait(0.4f);
				TapWorld(9, 6);
			}
			OpenTower(0);
			Choose(2, 0);
			GameManager gm = GameManager.Instance;
			// The boss IDs 20, 21 and 22 go with levels 9, 11 and 14, by their index in the array.
			gm.SpawnBoss(20 + Array.IndexOf(new[] { 9, 11, 14 }, level), 0);
			Boss boss = GameManager.Boss;
			Player.Wait(1.5f);
			if (boss is EvilKing) {
				Assert.Contains(Player.Screen(), line => line.Contains("EvilKing(Clone)/Barrier/Front"));
				Assert.True(MenuFlow.Until(() => TowerManager.Instance.BarrackCount < 3, 40));
				// Dropping the Evil King to 1 health opens a dialog. After it he stands again at
				// 30000 and casts DarkMjolnir.
				boss.Health = 1;
				Assert.True(MenuFlow.Until(() => DialogManager.Instance.enabled, 10));
				SkipDialog();
				Assert.True(MenuFlow.Until(() => DialogManager.Instance.enabled, 10));
				Assert.Equal(30000, boss.Health);
				SkipDialog();
				Assert.True(MenuFlow.Until(() => Player.Screen().Exists(line => line.StartsWith("sprite DarkMjolnir")), 10));
			} else {
				// The Minotaur stamps the ground row's barracks and leaps away; the Harpie dives down a column.
				Assert.True(MenuFlow.Until(() => boss.Position.y > 6.5f, 40));
				Assert.True(MenuFlow.Until(() => TowerManager.Instance.BarrackCount < 3, 5));
				Assert.True(MenuFlow.Until(() => boss.Position.x >= 11 && boss.enabled, 5));
			}
			boss.Health = 1;
			Assert.True(MenuFlow.Until(() => gm.Win, 20));
			Assert.Null(GameManager.Boss);
			// Felling the boss wins the level and saves it with three stars.
			Assert.Equal(3, pm.GetLevel(level));
		}
	}
}
