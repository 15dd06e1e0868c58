// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo): a billing service that takes no payment. Billing is supported; purchases fail as
// cancelled unless a test's own call (GoogleIAB.TestAllowNextPurchase) lets the next purchase of a
// product succeed; inventory queries succeed and hold no purchases but such a one not yet consumed.
// Product details echo the requested ids (no price) unless a test set them (GoogleIAB.TestSetProduct).
// Results are raised at once through GoogleIABManager's events. No key is checked or made.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase {
	public string orderId;
	public string productId;

	public override string ToString() { return "<GooglePurchase> orderId: " + orderId + ", productId: " + productId; }
}

public class GoogleSkuInfo {
	public string productId;
	public string title;
	public string price;
	public string priceCurrencyCode;

	public override string ToString() { return "<GoogleSkuInfo> productId: " + productId + ", title: " + title + ", price: " + priceCurrencyCode + price; }
}

public static class GoogleIABManager {
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
	internal static void PurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
	internal static void PurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
	internal static void ConsumePurchaseSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
	internal static void ConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}

public static class GoogleIAB {
	static readonly Dictionary<string, GoogleSkuInfo> products = new Dictionary<string, GoogleSkuInfo>();
	static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
	static readonly HashSet<string> allowed = new HashSet<string>();
	static int orders;

	/// Test hook: the next purchase of this product succeeds (it is owned until consumed).
	public static void TestAllowNextPurchase(string sku) { allowed.Add(sku); }

	/// Test hook: the store details answered for this product.
	public static void TestSetProduct(string sku, string title, string price, string priceCurrencyCode) {
		products[sku] = new GoogleSkuInfo { productId = sku, title = title, price = price, priceCurrencyCode = priceCurrencyCode };
	}

	public static void init(string publicKey) {
		Debug.Log("GoogleIAB: init");
		GoogleIABManager.BillingSupported();
	}

	public static void queryInventory(string[] skus) {
		Debug.Log("GoogleIAB: queryInventory " + string.Join(", ", skus));
		var details = new List<GoogleSkuInfo>();
		foreach (string sku in skus) {
			if (string.IsNullOrEmpty(sku)) continue;
			details.Add(products.TryGetValue(sku, out GoogleSkuInfo info) ? info : new GoogleSkuInfo { productId = sku, title = sku, price = "", priceCurrencyCode = "" });
		}
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(owned.Values), details);
	}

	public static void purchaseProduct(string sku) {
		Debug.Log("GoogleIAB: purchaseProduct " + sku);
		if (owned.ContainsKey(sku)) {
			GoogleIABManager.PurchaseFailed("Unable to buy item (response: 7:Item Already Owned)", 7);
		} else if (allowed.Remove(sku)) {
			var purchase = new GooglePurchase { orderId = "local." + (++orders), productId = sku };
			owned[sku] = purchase;
			GoogleIABManager.PurchaseSucceeded(purchase);
		} else {
			GoogleIABManager.PurchaseFailed("Unable to buy item (response: 1:User canceled)", 1);
		}
	}

	public static void consumeProduct(string sku) {
		Debug.Log("GoogleIAB: consumeProduct " + sku);
		if (owned.TryGetValue(sku, out GooglePurchase purchase)) {
			owned.Remove(sku);
			GoogleIABManager.ConsumePurchaseSucceeded(purchase);
		} else {
			GoogleIABManager.ConsumePurchaseFailed("Unable to consume item (response: 8:Item not owned)");
		}
	}
}
