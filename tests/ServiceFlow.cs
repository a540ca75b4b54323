/*
 * What the service tests share: the billing stand-in made to pay for one test only, slots seeded
 * with the hero room open, the store's success popup, and a slot read back from its save.
 */
using System;
using System.Collections;
using System.Reflection;
using Xunit;
using static MenuFlow;

internal static class ServiceFlow
{
	/// <summary>While in use, the billing stand-in pays; afterwards it answers unpaid again and has forgotten what was bought.</summary>
	internal sealed class StorePays : IDisposable
	{
		internal StorePays()
		{
			OnePF.OpenIAB.TestPays = true;
		}

		public void Dispose()
		{
			OnePF.OpenIAB.TestPays = false;
			FieldInfo owned = typeof(OnePF.OpenIAB).GetField("owned", BindingFlags.Static | BindingFlags.NonPublic);
			((IDictionary)owned.GetValue(null)).Clear();
		}
	}

	/// <summary>A saved slot with these stars whose knight is chosen, so the map shows the hero room.</summary>
	internal static PersonalManager SeedWithHero(PersonalManager.SaveSlot slot, GameEnum.GameplayMode mode, int crystals, params int[] stars)
	{
		PersonalManager pm = Seed(slot, mode, crystals, stars);
		pm.UnlockHero(0);
		pm.SelectHero(0);
		pm.SaveData();
		return pm;
	}

	/// <summary>From the map, the shop and its "+": the crystal store.</summary>
	internal static void ToCrystalStore(Harness h)
	{
		Go(h, "buttonshop");
		h.Tap("buttonplus");
		Assert.True(Until(() => h.Shows("More Diamonds?"), 1));
	}

	/// <summary>The store's popup after a paid purchase, closed with OK.</summary>
	internal static void Paid(Harness h)
	{
		Assert.True(Until(() => h.Shows("Purchase Success!"), 1));
		h.Tap("OK");
	}

	/// <summary>The slot as its save file holds it.</summary>
	internal static PersonalManager Saved(PersonalManager.SaveSlot slot)
	{
		PersonalManager pm = PersonalManager.Instance;
		Assert.True(pm.UseSlot(slot, GameEnum.GameplayMode.CLASSIC, false));
		return pm;
	}
}
