// Stand-in for Unity IAP (UnityEngine.Purchasing): plain billing that answers unpaid. Initialize
// succeeds at once and lists the products asked for, all available; every purchase ends in
// OnPurchaseFailed one frame later (a store answers after its own screen), unless a test has set
// UnityPurchasing.TestPurchaseSucceeds: then ProcessPurchase gets the product with a Google Play
// style receipt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public enum ProductType
	{
		Consumable,
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	/// <summary>A product's id in each store, filled by a collection initializer.</summary>
	public class IDs : IEnumerable
	{
		private readonly List<KeyValuePair<string, string[]>> ids = new List<KeyValuePair<string, string[]>>();

		public void Add(string id, params string[] stores)
		{
			ids.Add(new KeyValuePair<string, string[]>(id, stores));
		}

		public IEnumerator GetEnumerator()
		{
			return ids.GetEnumerator();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> productIds = new List<string>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public void AddProduct(string id, ProductType type, IDs storeIDs)
		{
			productIds.Add(id);
		}
	}

	public class Product
	{
		internal readonly string id;

		internal Product(string id)
		{
			this.id = id;
		}

		public bool availableToPurchase
		{
			get { return true; }
		}

		/// <summary>Set once the product is bought.</summary>
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id)
		{
			return all.Find(p => p.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	/// <summary>Never reported: initialisation always succeeds.</summary>
	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		/// <summary>Only a test sets this, to make a purchase succeed; nothing else may.</summary>
		public static bool TestPurchaseSucceeds;

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;

			public ProductCollection products { get; } = new ProductCollection();

			public void InitiatePurchase(Product product)
			{
				GameObject go = new GameObject("UnityPurchasing");
				Object.DontDestroyOnLoad(go);
				go.AddComponent<StoreAnswer>().answer = () =>
				{
					if (!TestPurchaseSucceeds)
					{
						listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
						return;
					}
					product.receipt = Receipt(product.id);
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				};
			}

			public T GetExtension<T>()
			{
				return (T)(object)this;
			}

			/// <summary>Nothing was ever bought, so there is nothing to restore.</summary>
			public void RestoreTransactions(Action<bool> callback)
			{
				callback(true);
			}
		}

		/// <summary>Runs its answer in the next frame, then goes.</summary>
		private class StoreAnswer : MonoBehaviour
		{
			internal Action answer;

			private void Update()
			{
				Destroy(gameObject);
				answer();
			}
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener };
			foreach (string id in builder.productIds)
			{
				store.products.all.Add(new Product(id));
			}
			listener.OnInitialized(store, store);
		}

		/// <summary>
		/// The receipt as the game reads it: "Payload" holds a JSON text whose "json" (the order) and
		/// "skuDetails" are JSON texts again, beside its "signature".
		/// </summary>
		private static string Receipt(string productId)
		{
			JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			string orderId = "GPA.standin-" + Guid.NewGuid().ToString("N");
			string order = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "packageName", Application.identifier },
				{ "purchaseState", 0 },
				{ "orderId", orderId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "productId", productId },
			}, plain);
			string skuDetails = JsonSerializer.Serialize(new Dictionary<string, object> { { "productId", productId } }, plain);
			string payload = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "json", order },
				{ "signature", "standin-signature" },
				{ "skuDetails", skuDetails },
			}, plain);
			return JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "Store", GooglePlay.Name },
				{ "TransactionID", orderId },
				{ "Payload", payload },
			}, plain);
		}
	}
}
