// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in that answers unpaid; only StandInStore.CompletePurchase (a test's call) pays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, Subscription }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, Unknown }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum Result { True, False }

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
		Dictionary<string, string> GetIntroductoryPriceDictionary();
	}

	public interface IAppleConfiguration
	{
		bool canMakePayments { get; }
	}

	public interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		/// <summary>
		/// Every product gets this one fixed price and currency, where the store reports each
		/// product's own localized price.
		/// </summary>
		public string localizedPriceString = "$0.99";
		public decimal localizedPrice = 0.99m;
		public string isoCurrencyCode = "USD";
		public string localizedTitle;
		public string localizedDescription;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase = true;
		public string receipt;
		public string transactionID;
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithStoreSpecificID(string id)
		{
			return all.FirstOrDefault(p => p.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly StandInStore store = new StandInStore();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public T Configure<T>() { return (T)(object)store; }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			store.configured.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = builder.store;
			store.listener = listener;
			store.products = new ProductCollection
			{
				all = store.configured.Select(d => new Product { definition = d, metadata = new ProductMetadata { localizedTitle = d.id, localizedDescription = d.id } }).ToArray()
			};
			StandInStore.Current = store;
			// OnInitialized runs before Initialize returns, while Unity IAP reports it later, once
			// the store has answered.
			listener.OnInitialized(store, store);
		}
	}

	// The store, its configuration and its extensions in one; records what the game asked (test-facing).
	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IAppleConfiguration, IGooglePlayConfiguration
	{
		public static StandInStore Current;
		public IStoreListener listener;
		public readonly List<ProductDefinition> configured = new List<ProductDefinition>();
		public readonly List<string> purchasesAsked = new List<string>();
		public int restoresAsked;

		public ProductCollection products { get; internal set; }
		/// <summary>
		/// Always true here, while on Apple devices it reflects whether the device allows payments.
		/// </summary>
		public bool canMakePayments { get { return true; } }

		public T GetExtension<T>() { return this is T ? (T)(object)this : default(T); }

		public void SetPublicKey(string key) { }

		public Dictionary<string, string> GetIntroductoryPriceDictionary() { return new Dictionary<string, string>(); }

		public void RestoreTransactions(Action<bool> callback)
		{
			restoresAsked++;
			// The restore succeeds at once and brings back nothing, where Unity IAP sends each
			// restored purchase to ProcessPurchase.
			callback(true);
		}

		// No billing behind the stand-in: every purchase comes back unpaid.
		public void InitiatePurchase(Product product)
		{
			purchasesAsked.Add(product == null ? null : product.definition.storeSpecificId);
			listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
		}

		// Test-facing: the store reports a paid purchase of the product with this receipt.
		public static PurchaseProcessingResult CompletePurchase(string storeSpecificId, string receipt)
		{
			Product p = Current.products.WithStoreSpecificID(storeSpecificId);
			p.receipt = receipt;
			p.transactionID = Guid.NewGuid().ToString("N");
			return Current.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
		}
	}

	public class SubscriptionInfo
	{
		readonly bool subscribed;

		internal SubscriptionInfo(bool subscribed) { this.subscribed = subscribed; }

		public Result isSubscribed() { return subscribed ? Result.True : Result.False; }
		public Result isCancelled() { return Result.False; }
		public Result isExpired() { return subscribed ? Result.False : Result.True; }
	}

	// Reads no receipt contents: only a receipt the stand-in store itself handed out counts.
	public class SubscriptionManager
	{
		readonly Product product;

		public SubscriptionManager(Product product, string introJson) { this.product = product; }

		public SubscriptionInfo getSubscriptionInfo() { return new SubscriptionInfo(product.hasReceipt); }
	}
}
