/*
 * Connects the scene to Unity IAP so coin packs can be bought. Start registers five consumable
 * coin packs and begins an asynchronous initialization, with this component as the store listener.
 * OnInitialized keeps the returned controller and extension provider in static fields. Every buy
 * or restore call checks that both are set first, so calls made before the store answers only
 * write to the log. A purchase starts in BuyProductID and is finished in ProcessPurchase, which
 * passes the product id on and marks the transaction complete.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static, so the store connection outlives this component; Start skips initialization when a
	/// controller is already held.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;
	public static string kProductIDConsumable = "consumable";
	public static string kProductIDSubscription = "subscription";
	private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
	private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
	/// <summary>
	/// Assigned in Awake, so it always points at the most recently awoken instance.
	/// </summary>
	private static IAPManager m_sInstance;

	public static IAPManager Instance
	{
		get
		{
			return m_sInstance;
		}
	}

	private void Awake()
	{
		m_sInstance = this;
	}

	private void Start()
	{
		if (m_StoreController == null)
		{
			InitializePurchasing();
		}
	}

	public void InitializePurchasing()
	{
		// Stops a second registration when both store objects are already held.
		if (IsInitialized())
		{
			return;
		}
		ConfigurationBuilder cb = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// These ids must match products defined in the stores; the registered ids are the ones
		// that ProcessPurchase later reports.
		cb.AddProduct("com.velsazo.juicycandy.coinpack1", ProductType.Consumable);
		cb.AddProduct("com.velsazo.juicycandy.coinpack2", ProductType.Consumable);
		cb.AddProduct("com.velsazo.juicycandy.coinpack3", ProductType.Consumable);
		cb.AddProduct("com.velsazo.juicycandy.coinpack4", ProductType.Consumable);
		cb.AddProduct("com.velsazo.juicycandy.coinpack5", ProductType.Consumable);
		Debug.Log("Init IAP");
		// Returns at once; the outcome arrives later in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, cb);
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyConsumable()
	{
		BuyProductID(kProductIDConsumable);
	}

	public void BuyNonConsumable()
	{
	}

	public void BuySubscription()
	{
		BuyProductID(kProductIDSubscription);
	}

	public void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			// The lookup yields null for an id that was not registered in InitializePurchasing,
			// which the next check handles.
			Product product = m_StoreController.products.WithID(productId);
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// Asynchronous; the store reports back through ProcessPurchase or
				// OnPurchaseFailed.
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");
			// Restoring goes through the Apple extension, so it runs only on iPhone and macOS
			// players. The callback raises OnRestored whether result is true or false.
			IAppleExtensions extension = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			extension.RestoreTransactions(delegate(bool result)
			{
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				EventManager.TriggerEvent("OnRestored");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		// IsInitialized turns true only once both of these fields are assigned.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// The reward is granted before the transaction is reported as finished.
		VelsazoLib.Instance.OnBuySuccessfull(args.purchasedProduct.definition.id);
		// Complete tells Unity IAP that the purchase is fully handled and nothing is left pending.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// Logs the store-specific id rather than the cross-store definition id.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
