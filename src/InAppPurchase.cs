/*
 * Sells seven store products through Unity IAP and applies each purchase to the game. Start begins
 * initialization only when the shared static controller is still null, so later instances reuse
 * the existing store connection. Each Buy method forwards a fixed product ID to BuyProductID,
 * which starts a purchase only when the store is ready. Unity IAP then calls ProcessPurchase,
 * which matches the ID, grants crystals or the no-ads unlock through the ScreensManager on the
 * same GameObject, and logs a GameAnalytics business event.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class InAppPurchase : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// These IDs are registered with the builder in InitializePurchasing and compared again in
	/// ProcessPurchase, so both places depend on the same strings.
	/// </summary>
	public static string PRODUCT_CRYSTALS_1 = "com.umbrella.tummy.crystals_pack_1";
	public static string PRODUCT_CRYSTALS_2 = "com.umbrella.tummy.crystals_pack_2";
	public static string PRODUCT_CRYSTALS_3 = "com.umbrella.tummy.crystals_pack_3";
	public static string PRODUCT_CRYSTALS_4 = "com.umbrella.tummy.crystals_pack_4";
	public static string PRODUCT_CRYSTALS_5 = "com.umbrella.tummy.crystals_pack_5";
	public static string PRODUCT_CRYSTALS_6 = "com.umbrella.tummy.crystals_pack_6";
	public static string PRODUCT_NO_ADS		= "com.umbrella.tummy.no_ads";
	private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
	private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
	/// <summary>
	/// Static, so the controller set in OnInitialized is shared by every instance and outlives
	/// scene changes.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	// Start is called before the first frame update
	void Start()
    {
		if (m_StoreController == null)
		{
			this.InitializePurchasing();
		}
		
    }



	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(PRODUCT_CRYSTALS_1, ProductType.Consumable);
		builder.AddProduct(PRODUCT_CRYSTALS_2, ProductType.Consumable);
		builder.AddProduct(PRODUCT_CRYSTALS_3, ProductType.Consumable);
		builder.AddProduct(PRODUCT_CRYSTALS_4, ProductType.Consumable);
		builder.AddProduct(PRODUCT_CRYSTALS_5, ProductType.Consumable);
		builder.AddProduct(PRODUCT_CRYSTALS_6, ProductType.Consumable);
		// NonConsumable means the store treats no-ads as owned permanently, unlike the crystal
		// packs, which can be bought again.
		builder.AddProduct(PRODUCT_NO_ADS, ProductType.NonConsumable);
		// Initialization is asynchronous; its outcome arrives later in OnInitialized or
		// OnInitializeFailed on this listener.
		UnityPurchasing.Initialize(this, builder);
	}
	private bool IsInitialized()
	{
		// Both references are assigned together in OnInitialized, so a null in either means
		// initialization has not succeeded yet.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyStarterPack()
	{
		BuyProductID(PRODUCT_CRYSTALS_1);
	}

	public void BuyAdvancedPack()
	{
		BuyProductID(PRODUCT_CRYSTALS_2);
	}

	public void BuyMegaPack()
	{
		BuyProductID(PRODUCT_CRYSTALS_3);
	}

	public void BuyHugePack()
	{
		BuyProductID(PRODUCT_CRYSTALS_4);
	}

	public void BuyFounderPack()
	{
		BuyProductID(PRODUCT_CRYSTALS_5);
	}

	public void BuyMillionPack()
	{
		BuyProductID(PRODUCT_CRYSTALS_6);
	}

	public void BuyNoAds()
	{
		BuyProductID(PRODUCT_NO_ADS);
	}

	public void BuySubscription()
	{
	}


	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			// WithID returns null for an ID that was not registered, and the null check below
			// handles that case.
			Product product = m_StoreController.products.WithID(productId);
			if (product != null && product.availableToPurchase)
			{
				// The outcome arrives later in ProcessPurchase on success or in OnPurchaseFailed
				// otherwise.
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				
			}
		}
		else
		{
			
		}
	}

	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			return;
		}
		// Restore is requested only on iOS and macOS players; on other platforms this method does
		// nothing.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Restored transactions are delivered again through ProcessPurchase, which grants
			// them, so the callback result is not used.
			apple.RestoreTransactions((result) =>
			{

			});
		}
		else
		{
			
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}
	public void OnInitializeFailed(InitializationFailureReason error)
	{
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Ordinal comparison matches product IDs exactly, with case significant and no culture
		// rules.
		if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_CRYSTALS_1, System.StringComparison.Ordinal))
		{
			
			// Quantities rise with each pack: 20000, 50000, 120000, 300000, 500000 and 1500000
			// crystals for packs 1 to 6.
			int quantity = 20000;
			this.gameObject.GetComponent<ScreensManager>().BuyCurency(quantity);
			// GameAnalytics takes the amount in cents, so 299 records a 2.99 USD sale.
			GameAnalytics.NewBusinessEvent("USD", 299, "Crystals", "CrystalsPack1", "Shop");
			
		}
		
		else if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_CRYSTALS_2, System.StringComparison.Ordinal))
		{

			int quantity = 50000;
			this.gameObject.GetComponent<ScreensManager>().BuyCurency(quantity);
			GameAnalytics.NewBusinessEvent("USD", 499, "Crystals", "CrystalsPack2", "Shop");

		}

		else if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_CRYSTALS_3, System.StringComparison.Ordinal))
		{

			int quantity = 120000;
			this.gameObject.GetComponent<ScreensManager>().BuyCurency(quantity);
			GameAnalytics.NewBusinessEvent("USD", 999, "Crystals", "CrystalsPack3", "Shop");

		}

		else if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_CRYSTALS_4, System.StringComparison.Ordinal))
		{

			int quantity = 300000;
			this.gameObject.GetComponent<ScreensManager>().BuyCurency(quantity);
			GameAnalytics.NewBusinessEvent("USD", 1999, "Crystals", "CrystalsPack4", "Shop");

		}

		else if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_CRYSTALS_5, System.StringComparison.Ordinal))
		{

			int quantity = 500000;
			this.gameObject.GetComponent<ScreensManager>().BuyCurency(quantity);
			GameAnalytics.NewBusinessEvent("USD", 2999, "Crystals", "CrystalsPack5", "Shop");

		}

		else if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_CRYSTALS_6, System.StringComparison.Ordinal))
		{

			int quantity = 1500000;
			this.gameObject.GetComponent<ScreensManager>().BuyCurency(quantity);
			GameAnalytics.NewBusinessEvent("USD", 4999, "Crystals", "CrystalsPack6", "Shop");

		}

		else if (string.Equals(args.purchasedProduct.definition.id, PRODUCT_NO_ADS, System.StringComparison.Ordinal))
		{
			// No-ads grants no crystals; the string "noads" tells ScreensManager which unlock to
			// apply.
			this.gameObject.GetComponent<ScreensManager>().BuyInGameCurrencySuccess("noads");
			GameAnalytics.NewBusinessEvent("USD", 199, "NoAds", "NoAdsPack", "Shop");

		}
		// Returned for every product, including an unmatched ID, which tells Unity IAP the
		// transaction is finished and will not be delivered again.
		return PurchaseProcessingResult.Complete;
	}


	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
	}
}
