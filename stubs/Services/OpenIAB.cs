/*
 * Stand-in for the OpenIAB billing plugin (namespace OnePF) as OpenIABHelper and IAPShopMenu call
 * it. The store answers unpaid: init and inventory queries succeed with nothing owned, each queried
 * SKU listed at PriceText, and a purchase fails. Only a test sets TestPays; then a purchase
 * succeeds, the SKU is owned until consumed, and later inventories list it. Answers arrive on the
 * next frame through OpenIABEventManager's events.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode
	{
		VERIFY_SKIP
	}

	public class Options
	{
		public OptionsVerifyMode verifyMode;
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "google";
	}

	public class SkuDetails
	{
		internal SkuDetails(string price)
		{
			Price = price;
		}

		public string Price { get; private set; }
	}

	public class Purchase
	{
		internal Purchase(string sku)
		{
			Sku = sku;
		}

		public string Sku { get; private set; }
	}

	public class Inventory
	{
		private Dictionary<string, SkuDetails> details = new Dictionary<string, SkuDetails>();
		private Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

		internal void AddSkuDetails(string sku, SkuDetails detail)
		{
			details[sku] = detail;
		}

		public SkuDetails GetSkuDetails(string sku)
		{
			SkuDetails detail;
			details.TryGetValue(sku, out detail);
			return detail;
		}

		public Purchase GetPurchase(string sku)
		{
			Purchase purchase;
			purchases.TryGetValue(sku, out purchase);
			return purchase;
		}

		public void AddPurchase(Purchase purchase)
		{
			purchases[purchase.Sku] = purchase;
		}

		public void ErasePurchase(string sku)
		{
			purchases.Remove(sku);
		}
	}

	public static class OpenIAB
	{
		// The price text every listed SKU reports.
		public const string PriceText = "$0.00";

		// Set only by tests: purchases then succeed instead of failing unpaid.
		public static bool TestPays;

		private static Dictionary<string, Purchase> owned = new Dictionary<string, Purchase>();

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			Debug.Log("[billing] map sku " + sku + " to " + storeSku + " on " + storeName);
		}

		public static void init(Options options)
		{
			Debug.Log("[billing] init, verify " + options.verifyMode);
		}

		public static void queryInventory(string[] skus)
		{
			OpenIABEventManager.Later(delegate {
				Inventory inventory = new Inventory();
				foreach (string sku in skus) {
					inventory.AddSkuDetails(sku, new SkuDetails(PriceText));
					if (owned.ContainsKey(sku)) {
						inventory.AddPurchase(owned[sku]);
					}
				}
				string ownedText = owned.Count == 0 ? "nothing" : string.Join(", ", owned.Keys);
				Debug.Log("[billing] inventory of " + skus.Length + " skus at " + PriceText + ", owned: " + ownedText);
				OpenIABEventManager.QueryInventorySucceeded(inventory);
			});
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			OpenIABEventManager.Later(delegate {
				if (TestPays) {
					Purchase purchase = new Purchase(sku);
					owned[sku] = purchase;
					Debug.Log("[billing] purchase sku " + sku + " paid");
					OpenIABEventManager.PurchaseSucceeded(purchase);
				} else {
					Debug.Log("[billing] purchase sku " + sku + " failed: unpaid");
					OpenIABEventManager.PurchaseFailed("unpaid");
				}
			});
		}

		public static void consumeProduct(Purchase purchase)
		{
			owned.Remove(purchase.Sku);
			Debug.Log("[billing] consume sku " + purchase.Sku);
		}
	}
}
