// Stand-in for Unity IAP (UnityEngine.Purchasing): the store knows the products it is given and
// answers every purchase unpaid (OnPurchaseFailed). Only a test's own ApproveNextPurchase call lets
// the next purchase through to ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Only Consumable exists here; Unity IAP also has NonConsumable and Subscription.
	/// </summary>
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	/// <summary>
	/// Empty in this stub, so OnInitializeFailed can never be given a reason; Unity IAP defines
	/// several.
	/// </summary>
	public enum InitializationFailureReason { }

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() => s_Instance;
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
			storeSpecificId = id;
		}

		public string id { get; }
		public string storeSpecificId { get; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; }
		/// <summary>
		/// Always true here; in Unity IAP it follows whether the store actually offers the product.
		/// </summary>
		public bool availableToPurchase => true;
	}

	public class ProductCollection
	{
		readonly List<Product> m_Products;
		internal ProductCollection(List<Product> products) { m_Products = products; }
		public Product WithID(string id) => m_Products.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Products.RemoveAll(p => p.id == id);
			m_Products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		internal static bool s_ApproveNext;

		/// <summary>Answers at once through OnInitialized, with a controller over the added products.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, builder.m_Products.Select(d => new Product(d)).ToList());
			listener.OnInitialized(store, store);
		}

		/// <summary>For tests only: the next purchase is paid and goes to ProcessPurchase.</summary>
		internal static void ApproveNextPurchase() => s_ApproveNext = true;

		sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener m_Listener;

			internal Store(IStoreListener listener, List<Product> products)
			{
				m_Listener = listener;
				this.products = new ProductCollection(products);
			}

			public ProductCollection products { get; }

			public void InitiatePurchase(Product product)
			{
				if (s_ApproveNext && product != null)
				{
					s_ApproveNext = false;
					m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
					return;
				}
				Debug.Log("Store: the purchase of " + product?.definition.id + " was declined (no payment is taken here)");
				m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default(T);

			/// <summary>
			/// Reports success without restoring anything, so ProcessPurchase is never called;
			/// Unity IAP's Apple restore replays earlier purchases through ProcessPurchase.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(true);
		}
	}
}
