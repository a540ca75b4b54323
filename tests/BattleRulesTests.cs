/*
 * Checks the numeric battle rules on a live level: the damage formula and each enemy's resistance,
 * the caps a level puts on promotions, barracks and swordsmen, how a barrack roof follows its
 * column, retire refunds, and how upgrades change spell cooldowns and unit stats. Each test opens
 * a Harness, reaches a battle with ToBattle, and then taps the play box, towers and world points
 * as a player would. It then reads GameManager and TowerManager state or the printed screen lines.
 * Drop and AssertHit let the damage test hit freshly placed enemies and check each hit on its own.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleFlow;
using AttackType = GameEnum.AttackType;

/// <summary>The rules the battles rest on, on the units of a level's scene.</summary>
public class BattleRulesTests
{
	/// <summary>An enemy of that class dropped onto the ground row at x, once it has landed.</summary>
	private static Enemy Drop(string name, float x = 10)
	{
		// The enemy is built from the prefab at "Enemies/" plus the class name, so the name must
		// match a prefab exactly.
		Enemy e = GameManager.CreateObject("Enemies/" + name).GetComponent<Enemy>();
		e.Position = new Vector2(x, 7.5f);
		e.StartAtRow(0);
		// Until polls the condition with a limit of 3; if the enemy never becomes enabled, the
		// test fails here rather than hitting an inactive unit later.
		Assert.True(MenuFlow.Until(() => e.enabled, 3));
		return e;
	}

	/// <summary>
	/// A hit's damage: the power less three quarters of the defence (at least 1), times 0.9 to 1.1,
	/// then the target's resistance.
	/// </summary>
	private static void AssertHit(Enemy e, Unit by, int pow, AttackType element, float resistance = 1)
	{
		// The hit is repeated three times because each one takes a random factor. Three draws all
		// landing inside the bounds make a wrong formula more likely to show.
		for (int i = 0; i < 3; i++) {
			int hp = e.Health;
			e.ApplyDamage(by, pow, element);
			// Worked example: with power 20 and a defence of 8, (int)(8 * 0.75) is 6, so d is 14.
			// The bounds are then (int)12.6 = 12 and (int)15.4 = 15.
			int d = pow - (int)(e.Defense * 0.75f);
			// When the defence share reaches or passes the power, both bounds are 1, so the hit
			// must take exactly 1 before resistance.
			int low = d > 0 ? (int)(d * 0.9f) : 1, high = d > 0 ? (int)(d * 1.1f) : 1;
			// Resistance scales each bound and is truncated again. For example, 0.65 turns bounds
			// of 12 and 15 into 7 and 9.
			Assert.InRange(hp - e.Health, (int)(low * resistance), (int)(high * resistance));
			// Restoring the health keeps the enemy alive across the three hits, and keeps it at
			// full health for later calls on the same enemy.
			e.Health = hp;
		}
	}

	[Fact]
	public void DamageIsThePowerLessThreeQuartersOfTheDefenceThenEachEnemysResistance()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 0);
			TapBox(1);
			TapWorld(2.2f, 1.6f);
			OpenTower(0);
			Choose(2, 0);
			Army swordsman = GameManager.GetMelees()[0], archer = GameManager.GetRanges()[0];
			Unit princess = GameManager.Princess;
			Enemy goblin = Drop("GoblinNormal");
			AssertHit(goblin, princess, 20, AttackType.NEUTRAL);
			// Power 2 checks the low end: for any defence of 3 or more, 2 - (int)(3 * 0.75) is 0,
			// so each hit takes exactly 1.
			AssertHit(goblin, princess, 2, AttackType.NEUTRAL);
			// In each of these lines the last argument is the factor this enemy is expected to
			// apply to that attacker and element.
			AssertHit(Drop("GoblinShaman"), princess, 30, AttackType.FIRE, 0.9f);
			AssertHit(Drop("GoblinScout"), swordsman, 30, AttackType.NEUTRAL, 1.05f);
			AssertHit(Drop("OgreCatapult"), archer, 30, AttackType.NEUTRAL, 1.1f);
			AssertHit(Drop("PixieNormal"), princess, 30, AttackType.WATER, 0.65f);
			AssertHit(Drop("PixieScout"), princess, 30, AttackType.SKILL_NEUTRAL, 0.35f);
			AssertHit(Drop("WolfNorth"), princess, 30, AttackType.ICE, 0.5f);
			// Bosses shrug off ailments and knockback.
			Enemy king = Drop("EvilKing");
			king.ApplyAilment(Enemy.FREEZE);
			// A freeze would tint the sprite, as EachItemFromTheBagWorks checks on a scout. The
			// boss keeps its white colour.
			Assert.Equal(Color.white, king.GetComponent<SpriteRenderer>().color);
		}
	}

	[Fact]
	public void TheLevelLimitsPromotionsSpecialsBarracksAndSwordsmen()
	{
		using (Harness h = new Harness()) {
			// Lv. 1 allows no promotion, two barracks and two swordsmen.
			ToBattle(h, 0, setup: p => p.AddItem(GameEnum.ShopItem.GOLD));
			// The first bag slot, at x 4.61, holds the gold item added in the setup; using it pays
			// for the hires below.
			SpawnWave();
			TapBox(7);
			TapWorld(4.61f, 0.35f);
			OpenTower(0);
			Choose(2, 0);
			OpenTower(0);
			Choose(2, 0);
			OpenTower(0);
			// Both promotion buttons must read Max, which is why the test counts the two label
			// positions and expects exactly 2.
			Assert.Equal(2, Player.Screen().Count(line => line.EndsWith("Label \"Max\" at (5.8, 3.9, 0.0)") || line.EndsWith("Label \"Max\" at (7.5, 3.9, 0.0)")));
			// The test tries to build barracks in columns 0, 1 and 2 and taps elsewhere on the
			// field after each one. Only two should stand afterwards.
			for (int i = 0; i < 3; i++) {
				TapBox(0);
				TapColumn(i, 0);
				TapWorld(9, 6);
			}
			Assert.Equal(2, TowerManager.Instance.BarrackCount);
			TapBox(0);
			Assert.True(Shows("NotificationText", "Cannot build barrack anymore"));
			TapWorld(9, 6);
			// Two swordsmen are placed at x 4.2 and 5.2; the third hire attempt must be refused
			// with the notice.
			for (int i = 0; i < 2; i++) {
				TapBox(1);
				TapWorld(4.2f + i, 1.6f);
			}
			TapBox(1);
			Assert.True(Shows("NotificationText", "Cannot hire swordsman anymore"));
		}
		// These are level indices: 3 is Lv. 4 and 4 is Lv. 5, as the comment below says.
		foreach (int level in new[] { 3, 4 }) {
			// Lv. 4 stops a mage at the second class, Lv. 5 an archer at the third, without its special.
			using (Harness h = new Harness()) {
				ToBattle(h, level, setup: p => p.AddItem(GameEnum.ShopItem.GOLD));
				SpawnWave();
				TapBox(7);
				TapWorld(4.61f, 0.35f);
				// Each step is a (row, choice) pair passed to Choose on tower 0. Level 3 starts
				// with a mage (2, 1), and level 4 with an archer (2, 0).
				int[][] steps = level == 3 ? new[] { new[] { 2, 1 }, new[] { 2, 0 }, new[] { 3, 0 }, new[] { 3, 0 } } : new[] { new[] { 2, 0 }, new[] { 2, 0 }, new[] { 3, 0 }, new[] { 3, 0 }, new[] { 3, 0 } };
				foreach (int[] step in steps) {
					OpenTower(0);
					Choose(step[0], step[1]);
				}
				OpenTower(0);
				Assert.True(level == 3 ? Shows("Label", "Max") : Shows("Label", "Locked"));
				if (level == 3) {
					// The fire mage's cast sounds as an effect, over the level's music.
					Assert.True(MenuFlow.Until(() => h.Printed("[sound] SFX Manager plays 'Sounds/SFX/suara nembak api'"), 20));
					Assert.DoesNotContain(h.Output, line => line.StartsWith("[sound] BGM Manager plays 'Sounds/SFX/suara nembak api'"));
				}
			}
		}
	}

	[Fact]
	public void ABarracksRoofComesDownOntoTheNewTopOfItsColumn()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 7);
			// The extra 1000 gold pays for both barracks in column 0, one per row.
			Singleton<GameManager>.Instance.AddGold(1000);
			for (int row = 0; row < 2; row++) {
				TapBox(0);
				TapColumn(0, row);
			}
			Barrack bottom = TowerManager.Instance.GetBarrack(0, 0), top = TowerManager.Instance.GetBarrack(1, 0);
			// The roof is the only TowerTop sprite within half a unit of the top barrack's x.
			// Single fails the test if there are none or several.
			Transform roof = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Select(r => r.transform).Single(t => t.name.StartsWith("TowerTop") && Math.Abs(t.position.x - top.Position.x) < 0.5f);
			// The comparison uses one decimal place: the roof sits one unit above the top barrack.
			Assert.Equal(top.Position.y + 1, roof.position.y, 1);
			top.ApplyDamage(GameManager.Princess, 100000, AttackType.NEUTRAL);
			Player.Wait(3);
			Assert.False(top.gameObject.activeSelf);
			Assert.Equal(bottom.Position.y + 1, roof.position.y, 1);
		}
	}

	[Fact]
	public void RetiringRefundsThreeQuartersOfTheClassPrice()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 2);
			TapBox(1);
			TapWorld(2.2f, 1.6f);
			OpenTower(0);
			Choose(2, 0);
			OpenTower(1);
			Choose(2, 1);
			// Worked example: 850 starting gold, less a 200 swordsman, a 250 archer in tower 0 and
			// a 300 mage in tower 1, leaves 100.
			Assert.Equal(850 - 200 - 250 - 300, Gold());
			int gold = Gold();
			// Choose(2, 1) on a tower that already holds a unit retires it: first the archer in
			// row 0, then the mage in row 1.
			foreach (int row in new[] { 0, 1 }) {
				OpenTower(row);
				Choose(2, 1);
			}
			OpenUnit(GameManager.GetMelees()[0]);
			Choose(2, 1);
			// The refunds are three quarters of each price, truncated: 250 * 0.75 = 187.5 gives
			// 187, 300 gives 225 and 200 gives 150.
			Assert.Equal(gold + 187 + 225 + 150, Gold());
			Assert.Empty(GameManager.GetMelees().Concat(GameManager.GetRanges()));
		}
	}

	[Fact]
	public void TheFourthPrincessUpgradeCutsEachSpellsCooldownByAFifth()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 9, setup: p => {
				for (int tier = 1; tier <= 4; tier++) {
					p.UnlockUpgrade(PersonalManager.UPGRADE_PRINCESS, tier);
				}
			});
			SpawnWave();
			// With four tiers each delay is four fifths of the base: Wind Blast's 15 seen with
			// three tiers becomes 12. The other three follow at 24, 36 and 48.
			int[] delays = { 12, 24, 36, 48 };
			for (int button = 2; button <= 5; button++) {
				TapBox(button);
				string delay = "text PlayBox/Button" + button + "/DelayText \"" + delays[button - 2] + "\"";
				Assert.True(MenuFlow.Until(() => Player.Screen().Exists(line => line.StartsWith(delay)), 3), delay);
				Player.Wait(4);
			}
			Assert.DoesNotContain(Player.Screen(), line => line.StartsWith("sprite PlayBox/Button2/BlackLayer"));
			Assert.Contains(Player.Screen(), line => line.StartsWith("sprite PlayBox/Button3/BlackLayer"));
		}
	}

	[Fact]
	public void StarUpgradesApplyToTheUnitsHired()
	{
		using (Harness h = new Harness()) {
			ToBattle(h, 9, setup: p => {
				for (int tier = 1; tier <= 3; tier++) {
					p.UnlockUpgrade(PersonalManager.UPGRADE_SWORDSMAN, tier);
				}
				p.UnlockUpgrade(PersonalManager.UPGRADE_MAGE, 3);
				p.UnlockUpgrade(PersonalManager.UPGRADE_ARCHER, 1);
			});
			TapBox(1);
			TapWorld(2.2f, 1.6f);
			OpenTower(0);
			Choose(2, 0);
			OpenTower(1);
			Choose(2, 1);
			Army swordsman = GameManager.GetMelees()[0], archer = GameManager.GetRanges()[0];
			// Health +10% and +30% rounded up, defence x1.2 rounded down.
			Assert.Equal(new[] { 280, 6 }, new[] { swordsman.BaseHealth, swordsman.Defense });
			Assert.Equal(8, archer.Defense);
			// The wizard academy takes a tenth off the mage's prices.
			OpenTower(1);
			// The mage's 300 price, less a tenth, is 270; three quarters of that truncates to the
			// 202 retire refund.
			Assert.True(Shows("Label", "Upgrade\n$180") && Shows("Label", "Retire\n$202"));
		}
	}
}
