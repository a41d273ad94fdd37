// Stand-in for Unity IAP's store (UnityEngine.Purchasing): no real billing; it lists the products it is given with the prices of its catalogue and answers every purchase unpaid.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		PaymentDeclined
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public interface IPurchasingModule
	{
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
		}

		public string id { get; private set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, string price)
		{
			this.definition = definition;
			metadata = new ProductMetadata { localizedPriceString = price ?? string.Empty };
			availableToPurchase = price != null;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
	}

	public class ProductCollection
	{
		readonly List<Product> all = new List<Product>();

		internal ProductCollection(IEnumerable<Product> products)
		{
			all.AddRange(products);
		}

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	public class ConfigurationBuilder
	{
		readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			// The modules passed in are ignored, while Unity IAP uses them to choose the store it
			// connects to.
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// The product type is dropped, so each definition keeps only its id, and an id added
			// twice is listed twice.
			definitions.Add(new ProductDefinition(id));
			return this;
		}

		internal List<ProductDefinition> Definitions
		{
			get { return definitions; }
		}
	}

	public static class UnityPurchasing
	{
		// The store's catalogue: the game's IAP data file, whose "storePrice" per "sku" stands for the price
		// that a real store's console would list (no real store can be had here).
		const string CatalogueResource = "Data/IapItems";

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Dictionary<string, string> prices = new Dictionary<string, string>();
			TextAsset catalogue = Resources.Load<TextAsset>(CatalogueResource);
			if (catalogue != null)
			{
				foreach (JToken item in JObject.Parse(catalogue.text)["items"])
				{
					string sku = (string)item["sku"];
					string price = (string)item["storePrice"];
					if (sku != null && !string.IsNullOrEmpty(price))
					{
						prices[sku] = price;
					}
				}
			}

			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.Definitions)
			{
				string price;
				prices.TryGetValue(definition.id, out price);
				products.Add(new Product(definition, price));
			}

			if (!products.Exists(p => p.availableToPurchase))
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			// The listener hears back before Initialize returns, whereas Unity IAP reports the
			// outcome of initialization later, asynchronously.
			listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new Extensions());
		}

		class Extensions : IExtensionProvider
		{
		}

		class StoreController : IStoreController
		{
			readonly IStoreListener listener;

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				if (product == null || !product.availableToPurchase)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				}
				else
				{
					// No payment flow opens: even an available product is declined before
					// InitiatePurchase returns, while Unity IAP would report the outcome later.
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				}
			}
		}
	}
}
