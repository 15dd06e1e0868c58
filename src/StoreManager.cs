/*
 * Handles Google Play billing through a singleton created on first access to Instance. Initialize
 * subscribes to the GoogleIABManager events, hooks level loading, starts GoogleIAB with a key
 * string and queries inventory for all SKUDatabase SKUs. Inventory results are written into the
 * matching SKUDatabase Android products and cached for Products. A purchase stores one result
 * callback. That callback fires once, either on a failed purchase or on the consume failure or
 * success that follows a successful purchase, and is then cleared. _billingSupported gates
 * purchases and the re-query on level load.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour
{
    private static StoreManager _instance = null;
    public static StoreManager Instance
    {
        get
        {
            // AddComponent runs OnEnable at once, which registers the listeners; the second
            // RegisterEventListeners call inside Initialize then does nothing because of the
            // _eventsRegistered guard.
            if (_instance == null)
            {
                var obj = new GameObject();
                DontDestroyOnLoad(obj);
                obj.name = "_StoreManager";
                _instance = obj.AddComponent<StoreManager>();
                _instance.Initialize();
            }
            return _instance;
        }
    }

    public void Create()
    {
    }

    /// <summary>
    /// Without this guard, OnEnable and Initialize would each subscribe the handlers, and every
    /// billing event would run them twice.
    /// </summary>
    private bool _eventsRegistered = false;
    /// <summary>
    /// Only one callback is kept, so a second Purchase call before the first resolves replaces it.
    /// </summary>
    private System.Action<string, bool> _purchaseResultCallback;

    List<GoogleSkuInfo > _products = new List<GoogleSkuInfo>();
    private bool _billingSupported = false;

    public List<GoogleSkuInfo> Products
    {
        // Returns a copy so callers cannot change the cached list.
        get { return new List<GoogleSkuInfo>(_products); }
    }

    private void OnEnable()
    {
        RegisterEventListeners();
    }

    private void OnDisable()
    {
        // Unsubscribes while disabled; OnEnable subscribes again.
        DeregisterEventListeners();
    }

    public void Initialize() 
    {
        LoadingManager.onLevelLoading += OnLevelLoading;
		RegisterEventListeners();

		Debug.Log("Requesting product data...");

		string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		GoogleIAB.init(base64EncodedPublicKey);
        // This first query runs before billing support is known; BillingSupportedEvent queries
        // again once support is confirmed.
        GoogleIAB.queryInventory(SKUDatabase.Asset.GetAllSkus());
    }

    public void RestorePurchases()
    {
    }

    public void OnLevelLoading(string level)
    {
		Debug.Log("Requesting product data during loading... isBillingSupported? - " + _billingSupported);

		// Inventory is refreshed on level load only after billing support has been confirmed.
		if (_billingSupported)
		{
        	GoogleIAB.queryInventory(SKUDatabase.Asset.GetAllSkus());
		}
    }

    public void RegisterEventListeners()
    {
        if (!_eventsRegistered)
        {
            _eventsRegistered = true;

            // Billing-supported event
            GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;

            // Query inventory event
            GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;

            // Purchase event
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;

            // Consume event
            GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
        }
    }

    public void DeregisterEventListeners()
    {
        if (_eventsRegistered)
        {
            // Billing-supported event
            GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;

            // Query inventory event
            GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;

            // Purchase event
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;

            // Consume event
            GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;

            _eventsRegistered = false;
        }
    }

    public void Purchase(string sku, System.Action<string, bool> purchaseResultCallback, int quantity = 1)
    {
		// When billing is unsupported, the call does nothing and purchaseResultCallback is never
		// invoked.
		if (_billingSupported)
		{
			_purchaseResultCallback = purchaseResultCallback;
	        GoogleIAB.purchaseProduct(sku);
		}
	}

    #region BillingSupportedEvents

    private void BillingSupportedEvent()
    {
        Logger.Log("BillingSupportedEvent");
        // Setting this flag is what allows Purchase and the level-load re-query to run.
        _billingSupported = true;
		Debug.Log("BillingSupportedEvent... querying inventory");
        GoogleIAB.queryInventory(SKUDatabase.Asset.GetAllSkus());
    }

    private void BillingNotSupportedEvent(string error)
    {
        Logger.Log("BillingNotSupportedEvent: " + error);
		Debug.Log("BillingNotSupportedEvent... " + error);
        // Turning the flag off makes later Purchase calls do nothing.
        _billingSupported = false;
    }

    #endregion

    #region QueryInventoryEvents

    /// <summary>
    /// Matches owned purchases and SKU details to SKUDatabase Android entries by productId,
    /// updating every matching entry, and then keeps the received skus list itself as the product
    /// cache.
    /// </summary>
    private void QueryInventorySucceededEvent(List<GooglePurchase> products, List<GoogleSkuInfo> skus)
    {
        Debug.Log("Product List Recieved. Total products recieved: " + skus.Count);

        foreach (GooglePurchase purchase in products)
        {
            Debug.Log(purchase + "\n");

            foreach (SKUDatabase.StoreProduct p in SKUDatabase.Asset.skus_android)
            {
                if (p.sku == purchase.productId)
                {
                    p.productData = purchase;
                }
            }
        }

        foreach (GoogleSkuInfo sku in skus)
        {
            Debug.Log(sku + "\n");

            foreach (SKUDatabase.StoreProduct p in SKUDatabase.Asset.skus_android)
            {
                if (p.sku == sku.productId)
                {
                    p.skuInfo = sku;
                }
            }
        }

        _products = skus;
    }

    private void QueryInventoryFailedEvent(string error)
    {
		ConsoleController.SceneInstance.LogText("QueryInventoryFailedEvent: " + error);
        Logger.Log("QueryInventoryFailedEvent");
    }

	#endregion

	#region PurchaseEvents

	private void PurchaseCompleteAwaitingVerificationEvent(string str1, string str2)
	{
        // Only logs; the purchase result is delivered by later events.
        Logger.Log("PurchaseCompleteAwaitingVerificationEvent: " + str1 + ", " + str2);
	}

	/// <summary>
	/// A successful purchase is recorded in the SKU database and consumed right away; the result
	/// callback waits for the consume event.
	/// </summary>
	private void PurchaseSucceededEvent(GooglePurchase product)
	{
        Logger.Log("PurchaseSucceededEvent: " + product);
		SKUDatabase.Asset.GetProductBySku(product.productId).productData = product;
		GoogleIAB.consumeProduct(product.productId);
	}

	private void PurchaseFailedEvent(string error, int response)
	{
		ConsoleController.SceneInstance.LogText("PurchaseFailedEvent: " + error + ", " + response);
        Logger.LogError("PurchaseFailedEvent: " + error + ", " + response);

		// Attempting to buy an already owned item: consume it so the purchase can complete

        if (error.Contains("response: 7:Item Already Owned") && !string.IsNullOrEmpty(IAPStoreItemElementUGUI.attemptingPurchaseItemID))
        {
			GoogleIAB.consumeProduct(IAPStoreItemElementUGUI.attemptingPurchaseItemID);
        }
		else if (_purchaseResultCallback != null)
		{
			// Failure is reported with an empty product id.
			_purchaseResultCallback(string.Empty, false);
	        _purchaseResultCallback = null;
		}
	}

	#endregion

	#region ConsumeEvents

	/// <summary>
	/// Reports the consumed productId with true, then clears the callback so later events cannot
	/// fire it again.
	/// </summary>
	private void ConsumePurchaseSucceededEvent(GooglePurchase product)
	{
        Logger.Log("ConsumePurchaseSucceededEvent: " + product);

		if (_purchaseResultCallback != null)
		{
			_purchaseResultCallback(product.productId, true);
	        _purchaseResultCallback = null;
		}
	}
	
	/// <summary>
	/// A failed consume reports an empty id and false, like a failed purchase.
	/// </summary>
	private void ConsumePurchaseFailedEvent(string error)
	{
		ConsoleController.SceneInstance.LogText("PurchaseFailedEvent: " + error);
        Logger.LogError("ConsumePurchaseFailedEvent: " + error);

		if (_purchaseResultCallback != null)
		{
			_purchaseResultCallback(string.Empty, false);
	        _purchaseResultCallback = null;
		}
	}

	#endregion
}
