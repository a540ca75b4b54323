/*
 * Static wrapper around OnePF OpenIAB for the Google store. Init stores the product ids, maps each
 * one to its store id, and starts the library. EnableIAB and DisableIAB attach and detach relay
 * handlers on OpenIABEventManager. Each relay logs the event with a timestamp and passes it on to
 * this class's public events.
 */
using System;
using UnityEngine;

public class OpenIABHelper
{
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<OnePF.Purchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;

    /// <summary>
    /// Set by Init and sent with every QueryInventory; it is null until Init runs.
    /// </summary>
    private static string[] skus;

    public static void MapSKU(string[] skus, string[] skustores)
    {
        // Checked before any mapping, so a length mismatch maps nothing.
        if (skus.Length != skustores.Length)
        {
            throw new ArgumentException("skus length must be same as skustores length");
        }

        for (int i = 0; i < skus.Length; ++i)
        {
            // Each product id is paired with the store id at the same index.
            OnePF.OpenIAB.mapSku(skus[i], OnePF.OpenIAB_Android.STORE_GOOGLE, skustores[i]);
        }
    }

    public static void Init(string[] skus, string[] skustores)
    { 
        // Stored before MapSKU runs, so it stays set even if mapping throws and the library never
        // starts.
        OpenIABHelper.skus = skus;

        OpenIABHelper.MapSKU(skus, skustores);

        var options = new OnePF.Options();
        // Starts with verify mode set to skip.
        options.verifyMode = OnePF.OptionsVerifyMode.VERIFY_SKIP;
        OnePF.OpenIAB.init(options);
    }

    private static void Log(string msg)
    {
        DateTime now = DateTime.Now;
        // Writes local time before the message: 9:05:03.7 gives "09:05:03.007 - msg".
        Debug.Log(string.Format("{1:D2}:{2:D2}:{3:D2}.{4:D3} - {0}", msg, now.Hour, now.Minute, now.Second,
                   now.Millisecond));
    }

    public static void EnableIAB()
    {
        // Delegates allow duplicates, so calling this twice relays each event twice; each call
        // should be matched by one DisableIAB call.
        OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
        OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
        OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
    }

    public static void DisableIAB()
    {
        OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
        OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
        OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
        OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
    }

	private static void OnBillingNotSupported(string obj)
	{
        Log("billingNotSupportedEvent; " + obj);
        // Forwarded only when something is subscribed, so events with no listeners are logged and
        // then dropped.
        if (billingNotSupportedEvent != null)
        {
            billingNotSupportedEvent(obj);
        }
	}

    private static void OnQueryInventorySucceeded(OnePF.Inventory obj)
    {
        Log("queryInventorySucceededEvent: " + obj);
        if (queryInventorySucceededEvent != null)
        {
            queryInventorySucceededEvent(obj);
        }
    }

    private static void OnQueryInventoryFailed(string obj)
    {
        Log("queryInventoryFailedEvent: " + obj);
        if (queryInventoryFailedEvent != null)
        {
            queryInventoryFailedEvent(obj);
        }
    }

    private static void OnPurchaseSucceeded(OnePF.Purchase obj)
    {
        Log("purchaseSucceededEvent: " + obj);
        if (purchaseSucceededEvent != null)
        {
            purchaseSucceededEvent(obj);
        }
    }

    private static void OnPurchaseFailed(string obj)
    {
        Log("purchaseFailedEvent: " + obj);
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(obj);
        }
    }

    public static void QueryInventory()
    {
        Log("Querying inventory...");

        // Needs Init to have run first so that skus is set.
        OnePF.OpenIAB.queryInventory(skus);
    }

    public static void PurchaseProduct(string sku)
    {
        // Sends an empty string as the second argument.
        OnePF.OpenIAB.purchaseProduct(sku, string.Empty);
    }

    public static void ConsumeProduct(OnePF.Purchase p)
    {
        OnePF.OpenIAB.consumeProduct(p);
    }
}
