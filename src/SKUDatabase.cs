/*
 * Stores store products as two platform lists in a ScriptableObject loaded once from Resources.
 * Every query reads ActiveSKUList, so GetAllSkus and both product lookups see the same list.
 */
using UnityEngine;
using System;

public class SKUDatabase : ScriptableObject {

	private static SKUDatabase _asset;
	public static readonly String path = "Config/" + typeof(SKUDatabase);

    public static SKUDatabase Asset {
        get {
            if (_asset == null) {
                _asset = Resources.Load(path) as SKUDatabase;
            }

            return _asset;
        }
    }

    [Serializable]
    public class StoreProduct {
	
		public String localId = "SKU";
    public String sku = String.Empty;
    public int value;
    public String testName = String.Empty;
		public String testDescription = String.Empty;
		public String testPrice = String.Empty;
		
		/// <summary>
		/// NonSerialized keeps productData out of the saved asset, so it is null until assigned at
		/// runtime; skuInfo has no such attribute and is saved with the asset.
		/// </summary>
		[NonSerialized]
		public GooglePurchase productData;
		public GoogleSkuInfo skuInfo;
	}

	public StoreProduct[] skus_ios = new StoreProduct[0];
	public StoreProduct[] skus_android = new StoreProduct[0];

	/// <summary>
	/// Returns skus_android on every platform; no code here reads skus_ios.
	/// </summary>
	public StoreProduct[] ActiveSKUList {
		get {
			return skus_android;
		}
	}
	
	/// <summary>
	/// The result is index-aligned with ActiveSKUList, and an empty list gives an empty array.
	/// </summary>
	public String[] GetAllSkus() {
        String[] skuIdentifiers = new String[ActiveSKUList.Length];
        for (int i = 0; i < ActiveSKUList.Length; ++i)
        {
            skuIdentifiers[i] = ActiveSKUList[i].sku;
        }

        return skuIdentifiers;
	}

    /// <summary>
    /// Matches on localId, not sku; GetProductBySku matches the sku field. Both return null on a
    /// miss without logging.
    /// </summary>
    public StoreProduct GetProductByName(String skuName)
    {
        for (int i = 0; i < ActiveSKUList.Length; ++i)
        {
            if (ActiveSKUList[i].localId == skuName)
            {
                return ActiveSKUList[i];
            }
        }

        return null;
    }

    public StoreProduct GetProductBySku(String sku)
    {
        for (int i = 0; i < ActiveSKUList.Length; ++i)
        {
            if (ActiveSKUList[i].sku == sku)
            {
                return ActiveSKUList[i];
            }
        }

        return null;
    }
}
