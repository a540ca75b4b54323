/*
 * Jobs 33 (the Facebook share bonus and the replay video) and 38 (interstitial ads between
 * battles) through the Facebook, Everyplay and Google Mobile Ads stand-ins, from real battles.
 */
using UnityEngine;
using Xunit;
using static BattleFlow;
using static MenuFlow;

/// <summary>
/// Each test opens its own Harness and ends with it disposed.
/// </summary>
public class ServiceBattleTests
{
	/// <summary>Wins the first level with two pendants and waits out the win animation.</summary>
	private static PersonalManager WinFirstLevel(Harness h)
	{
		// The setup callback gives the slot two pendants before the first level's battle opens.
		PersonalManager pm = ToBattle(h, 0, setup: p => {
			p.AddItem(GameEnum.ShopItem.PENDANT);
			p.AddItem(GameEnum.ShopItem.PENDANT);
		});
		for (int i = 0; i < 5; i++) {
			SpawnWave();
		}
		for (int i = 0; i < 2; i++) {
			Player.Wait(3);
			TapBox(7);
			TapWorld(6.61f, 0.35f);
		}
		// Until gives the battle up to 10 seconds to stop playing, and the && then requires that
		// it ended as a win, not a loss.
		Assert.True(Until(() => !GameManager.Instance.Playing, 10) && GameManager.Instance.Win);
		// The win animation counts as over once an enabled Continue button is drawn, which must
		// happen within 8 seconds.
		Assert.True(Until(() => Player.Drawn.Exists(item => item.Text == "Continue" && item.Enabled), 8));
		return pm;
	}

	[Fact]
	public void AWinsReplayPlaysAndItsFacebookPostAddsTheShareBonus()
	{
		using (Harness h = new Harness()) {
			PersonalManager pm = WinFirstLevel(h);
			// The recording id is the third space-separated token: "[replay] recording 4 stopped"
			// splits into [replay], recording, 4 and stopped, so index 2 gives 4.
			string stopped = h.Output.Find(line => line.StartsWith("[replay] recording ") && line.EndsWith(" stopped"));
			string recording = stopped.Split(' ')[2];
			Assert.True(h.Printed("[analytics] event Classic-Story / Win / Lv. 1"));
			h.Tap("View Video");
			Assert.True(h.Shows("Replay Video"));
			Assert.Contains(Player.Drawn, item => item.Texture != null && item.Texture.EndsWith("replay" + recording + "-thumbnail.png"));
			h.Tap("OK");
			Assert.True(h.Printed("[replay] playing recording " + recording) && h.Printed("[analytics] event Replay / Watch / Classic-Story = 1"));
			h.Tap("No, thanks");
			int total = pm.Crystals;
			// The share percent comes from the crystal total: 30 minus 5 for each full 101
			// crystals, and a flat 10 from 401 up. For example, 250 gives 250/101 = 2, so 20%, and
			// 350 gives 3, so 15%.
			int percent = total < 401 ? 30 - total / 101 * 5 : 10;
			// A seed whose first draw, Random.Range(0, 2) in WinMenu, is 1: the share is offered.
			int seed = 0;
			// The smallest such seed is found by trying 0, 1, 2 and so on. The test relies on
			// UnityEngine.Random drawing the same as System.Random for the same seed.
			while (new System.Random(seed).Next(0, 2) != 1) {
				seed++;
			}
			UnityEngine.Random.seed = seed;
			h.Tap("Continue");
			Assert.True(h.Shows("Post to Facebook") && h.Shows("Get extra " + percent + "% of your crystal"));
			h.Tap("Post");
			Assert.True(Until(() => h.Shows("Post Success!"), 1));
			// The bonus rounds up: 15% of 333 is 49.95, so 50 crystals.
			int bonus = Mathf.CeilToInt((float)percent / 100f * (float)total);
			Assert.True(h.Printed("[facebook] login publish_actions") && h.Printed("[facebook] post POST me/feed id local_"));
			Assert.True(h.Shows("Post Success!\nYou got " + bonus + " bonus crystals."));
			Assert.Equal(total + bonus, pm.Crystals);
			MenuFlow.Go(h, "OK");
			Assert.Equal("LevelSelection", Application.loadedLevelName);
		}
	}

	[Fact]
	public void LeavingALaterClassicBattleShowsAnAdUntilTappedButAProudOneNone()
	{
		using (Harness h = new Harness()) {
			PersonalManager proud = Seed(PersonalManager.SaveSlot.SLOT2, GameEnum.GameplayMode.PROUD, 0, 3, 3, 3);
			proud.SetFullVersion();
			proud.SaveData();
			ToBattle(h, 3);
			Assert.Equal(13, Application.loadedLevel);
			TapBox(9);
			h.Tap("Give Up");
			Assert.True(Until(() => h.Printed("[ads] interstitial shown"), 2));
			Assert.Equal("LevelSelection", Application.loadedLevelName);
			Player.Wait(1);
			Assert.Contains(Player.Drawn, item => item.Texture == "UI/pintu-transisi" && item.Rect.x == 0);
			// The searches below start after the lines already printed, so only the close and the
			// gate sound that follow the tap count.
			int shown = h.Output.Count;
			Player.Tap(400, 100);
			Assert.True(h.Output.FindIndex(shown, line => line == "[ads] interstitial closed") >= 0);
			Assert.True(Until(() => h.Output.FindIndex(shown, line => line.Contains("'Sounds/SFX/GateSFX'")) >= 0, 2));
			MenuFlow.Go(h, "buttonhome");
			Player.Wait(5);
			ToMap(h, 1);
			BattleFlow.Go(h, 3);
			Assert.Equal("Lv. 4", Application.loadedLevelName);
			TapBox(9);
			MenuFlow.Go(h, "Give Up");
			Player.Wait(3);
			// Exactly one interstitial line is in the whole output, the one from the first battle,
			// so the Proud battle left through Give Up showed none.
			Assert.Single(h.Output.FindAll(line => line == "[ads] interstitial shown"));
			Assert.Equal("LevelSelection", Application.loadedLevelName);
		}
	}
}
