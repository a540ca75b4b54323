/*
 * Stand-in for the OpenIAB plugin's event manager: the object GameLoader instantiates from the
 * Resources prefab "OpenIABEventManager". It stays across scene loads and delivers the billing
 * stand-in's answers through the static events OpenIABHelper subscribes, on the next frame.
 */
using System;
using System.Collections;
using UnityEngine;
using OnePF;

public class OpenIABEventManager : MonoBehaviour
{
	// Billing is always supported and queries always succeed, so these two are never raised.
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string> queryInventoryFailedEvent;

	public static event Action<Inventory> queryInventorySucceededEvent;
	public static event Action<Purchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	private static OpenIABEventManager instance;

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	internal static void Later(Action answer)
	{
		instance.StartCoroutine(NextFrame(answer));
	}

	private static IEnumerator NextFrame(Action answer)
	{
		yield return null;
		answer();
	}

	internal static void QueryInventorySucceeded(Inventory inventory)
	{
		if (queryInventorySucceededEvent != null) {
			queryInventorySucceededEvent(inventory);
		}
	}

	internal static void PurchaseSucceeded(Purchase purchase)
	{
		if (purchaseSucceededEvent != null) {
			purchaseSucceededEvent(purchase);
		}
	}

	internal static void PurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null) {
			purchaseFailedEvent(error);
		}
	}
}
