// The game's in-app purchase helper: loads the IAP items, asks the store for their prices, buys them and credits what they give.
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class IAPHelper : IStoreListener
{
	static IAPHelper instance;
	public static IAPHelper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new IAPHelper();
			}
			return instance;
		}
	}

	private List<IapData> itemList;
	private IStoreController storeController;
	private IIAPHelperListener requestListener;
	private IIAPHelperListener purchaseListener;

	// IapData keeps its client columns in [SerializeField] fields, which Unity's serializer fills
	// ("storePrice" is the store's, no IapData field).
	IAPHelper()
	{
		itemList = JsonUtility.FromJson<GameManager.JsonTable<IapData>>(Resources.Load<TextAsset>("Data/IapItems").text).items;
	}

	public void InitializeItemList(IIAPHelperListener listener)
	{
		requestListener = listener;
		if (storeController != null)
		{
			listener.RequestComplete(itemList);
			return;
		}

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (IapData data in itemList)
		{
			builder.AddProduct(data.Sku, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public IapData GetIapData(string sku)
	{
		return itemList.Find(data => data.Sku == sku);
	}

	public void Purchase(string sku, IIAPHelperListener listener)
	{
		purchaseListener = listener;
		Product product = storeController != null ? storeController.products.WithID(sku) : null;
		if (product == null)
		{
			listener.PurchaseFailed(sku);
			return;
		}
		storeController.InitiatePurchase(product);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		foreach (IapData data in itemList)
		{
			Product product = controller.products.WithID(data.Sku);
			if (product != null && product.availableToPurchase)
			{
				data.price = product.metadata.localizedPriceString;
			}
		}
		requestListener.RequestComplete(itemList);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("IAP initialize failed: " + error);
		requestListener.RequestFailed();
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		string sku = e.purchasedProduct.definition.id;
		IapData data = GetIapData(sku);
		if (data != null && data.ProductType == 1 && data.Reward == 1)
		{
			// stars
			SceneSingleton<UserDataManager>.Instance.Star += data.Value;
			WorldMapManager worldMapManager = SceneSingleton<WorldMapManager>.Instance;
			if (worldMapManager != null)
			{
				worldMapManager.UpdatePropertyUI();
			}
		}
		purchaseListener.PurchaseComplete(sku);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		string sku = product != null ? product.definition.id : string.Empty;
		Debug.Log("IAP purchase failed: " + sku + " " + reason);
		purchaseListener.PurchaseFailed(sku);
	}
}
