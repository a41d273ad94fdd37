// An in-app purchase button: shows its item's price from the store, is enabled where the store lists one, and buys it on a tap.
using UnityEngine;

public class IapPurchaseButton : MonoBehaviour {

	public string sku;

	public IIAPHelperListener iApHelperListener;

	[SerializeField]
	public UILabel priceLabel;

	public void SetEnable(bool enable)
	{
		enabled = enable;
	}

	public void InitControl()
	{
		IapData iapData = IAPHelper.Instance.GetIapData(sku);
		bool listed = iapData != null && !string.IsNullOrEmpty(iapData.price);
		priceLabel.text = listed ? iapData.price : string.Empty;
		SetEnable(listed);
	}

	public void OnClick()
	{
		if (!enabled)
		{
			return;
		}
		SceneSingleton<LoadingUIPannel>.Instance.Show();
		IAPHelper.Instance.Purchase(sku, iApHelperListener);
	}
}
