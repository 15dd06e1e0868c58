/// <summary>
/// A GUIButton that carries a price label and per-platform SKU names; DoEffect always runs the base
/// button effect first and only then checks _canPurchase, which starts false.
/// </summary>
public class IAPButton : GUIButton
{
	[UnityEngine.HideInInspector]
    public UILabel priceLabel;

	[UnityEngine.HideInInspector]
	public string skuName_ios = string.Empty;

	[UnityEngine.HideInInspector]
	public string skuName_android = string.Empty;

    private SKUDatabase.StoreProduct _product;
    private bool _canPurchase = false;

    private void OnEnable()
    {
    }

    override protected void DoEffect()
    {
        base.DoEffect();

        if (_canPurchase)
        {
        }
    }
}
