/*
 * Component holding a price label and separate iOS and Android SKU names.
 */
using UnityEngine;

public class IAPElement : MonoBehaviour 
{
    public UILabel priceLabel;

    public string skuName_ios = string.Empty;
    public string skuName_android = string.Empty;

	private void OnEnable()
    {
    }
	
}
