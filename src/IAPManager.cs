/*
 * Wraps Unity IAP as a singleton store listener: Awake registers every ID in productIds with the
 * purchasing module, and Unity IAP answers through OnInitialized, ProcessPurchase,
 * OnPurchaseFailed and OnInitializeFailed. A StoreProductType value is used as an index into
 * productIds, so the enum and the array must stay in the same order. Each Buy call stores one pair
 * of success and fail callbacks, and the next purchase result is routed to them. OnInitialized
 * also sets the static subscriptionStatus from membership receipts, and RestorePurchases replays
 * ad-free purchases on Apple platforms through a server request.
 */
using UnityEngine.Purchasing;
using System;
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System.Linq;

public class IAPManager : MonoSingleton<IAPManager>, IStoreListener
{
	/// <summary>
	/// Each value is the index of its ID in productIds, so Coin1 = 0 maps to "coin_1" and
	/// Membership1 = 62 maps to "membership_1"; a new product needs an entry at the same position
	/// in both.
	/// </summary>
	public enum StoreProductType
	{
		Coin1 = 0,
		Coin2 = 1,
		Coin3 = 2,
		Coin4 = 3,
		Coin5 = 4,
		Cohort1 = 5,
		Cohort2 = 6,
		Cohort3 = 7,
		Cohort4 = 8,
		Cohort5 = 9,
		Cohort6 = 10,
		StarterPack1 = 11,
		LifeUnlimited1 = 12,
		BoosterHammer1 = 13,
		BoosterCandyCrane1 = 14,
		BoosterCandyBomb1 = 15,
		BuyBack1 = 16,
		BuyBack2 = 17,
		BlackEvent1 = 18,
		BlackEvent2 = 19,
		BlackEvent3 = 20,
		BlackEvent4 = 21,
		BlackEvent5 = 22,
		ADFree1 = 23,
		ADFree2 = 24,
		ADFree3 = 25,
		CoinStoreStarterPack1 = 26,
		CoinStoreStarterPack2 = 27,
		CoinStoreStarterPack3 = 28,
		CoinStoreStarterPack4 = 29,
		PreBooster3Move = 30,
		PreBooster4Move = 31,
		PreBooster5Move = 32,
		PreBooster6Move = 33,
		PreBooster7Move = 34,
		UnlimitedLife15m = 35,
		UnlimitedLife30m = 36,
		UnlimitedLife60m = 37,
		UnlimitedLife120m = 38,
		Christmas_Coupon_Pack1 = 39,
		Christmas_Coupon_Pack1_1 = 40,
		Christmas_Coupon_Pack2 = 41,
		Christmas_Coupon_Pack3 = 42,
		Christmas_Coupon_Pack4 = 43,
		Christmas_Coupon_Pack5 = 44,
		Christmas_Sales_Pack1 = 45,
		Christmas_Sales_Pack2 = 46,
		Christmas_Sales_Pack3 = 47,
		Christmas_Sales_Pack4 = 48,
		Season_Event_NewYear = 49,
		Water_Pack1 = 50,
		Water_Pack2 = 51,
		Water_Pack3 = 52,
		Water_Pack4 = 53,
		Star_Pack1 = 54,
		Star_Pack2 = 55,
		Star_Pack3 = 56,
		Star_Pack4 = 57,
		Tree_Pack1 = 58,
		Tree_Pack2 = 59,
		Tree_Pack3 = 60,
		Tree_Pack4 = 61,
		Membership1 = 62,
		Membership2 = 63,
		Membership3 = 64,
		Membership4 = 65,
		Membership5 = 66,
		Valentine_Sales_Pack1 = 67,
		Valentine_Sales_Pack1_1 = 68,
		Valentine_Sales_Pack2 = 69,
		Valentine_Sales_Pack3 = 70,
		Valentine_Sales_Pack4 = 71,
		Valentine_Sales_Pack5 = 72,
		Seasonal_Coupon_Pack1 = 73,
		Seasonal_Coupon_Pack1_1 = 74,
		Seasonal_Coupon_Pack2 = 75,
		Seasonal_Coupon_Pack3 = 76,
		Seasonal_Coupon_Pack4 = 77,
		Seasonal_Coupon_Pack5 = 78,
		Seasonal_Sales_Pack1 = 79,
		Seasonal_Sales_Pack1_1 = 80,
		Seasonal_Sales_Pack2 = 81,
		Seasonal_Sales_Pack3 = 82,
		Seasonal_Sales_Pack4 = 83,
		Seasonal_Sales_Pack5 = 84
	}

	// Unity IAP Objects 
	public IStoreController m_Controller;                                      // The Unity Purchasing system.
	private IAppleExtensions m_AppleExtensions;

	/// <summary>
	/// Starts at -1 and stays -1 off mobile or after a failed initialization; OnInitialized sets it
	/// to 1 when a membership receipt is active and to 0 otherwise.
	/// </summary>
	public static int subscriptionStatus = -1;

	private bool m_PurchaseInProgress;

	private int m_SelectedItemIndex = -1;                                      // Which item is currently selected (bought or being bought)

	/// <summary>
	/// Only one pair is held. Each Buy call overwrites it, and it stays set after a result, so
	/// later purchase events go to whichever caller bought last.
	/// </summary>
	private Action<PurchaseEventArgs> actionPurchaseSuccess;
	private Action<PurchaseFailureReason> actionPurchaseFail;


	#region Product IDs

	/// <summary>
	/// Filled from the Apple configuration in Awake; on non-mobile platforms it keeps its default
	/// of true.
	/// </summary>
	public bool IOSCanMakePayments = true;

	/// <summary>
	/// Set to true only in OnInitialized and never reset.
	/// </summary>
	public bool IsStoreInitialized = false;

	// product IDs.
	private readonly string[] productIds = new string[] {
		"coin_1",
		"coin_2",
		"coin_3",
		"coin_4",
		"coin_5",
		"cohort_01",
		"cohort_2",
		"cohort_3",
		"cohort_4",
		"cohort_5",
		"cohort_6",
		"starterpack_1",
		"life_unlimited_1",
		"booster_hammer_1",
		"booster_candycrane_1",
		"booster_candybomb_1",
		"buyback_1",
		"buyback_2",
		"black_event_1",
		"black_event_2",
		"black_event_3",
		"black_event_4",
		"black_event_5",
		"ad_free_1",
		"ad_free_2",
		"ad_free_3",
		"starter_pack_1",
		"starter_pack_2",
		"starter_pack_3",
		"starter_pack_4",
		"booster_3move",
		"booster_4move",
		"booster_5move",
		"booster_6move",
		"booster_7move",
		"unlimited_life_15m",
		"unlimited_life_30m",
		"unlimited_life_60m",
		"unlimited_life_120m",
		"christmas_coupon_1",
		"christmas_coupon_1_1",
		"christmas_coupon_2",
		"christmas_coupon_3",
		"christmas_coupon_4",
		"christmas_coupon_5",
		"christmas_sales_pack_1",
		"christmas_sales_pack_2",
		"christmas_sales_pack_3",
		"christmas_sales_pack_4",
		"new_year_special_pack",
		"water_pack_1",
		"water_pack_2",
		"water_pack_3",
		"water_pack_4",
		"star_pack_1",
		"star_pack_2",
		"star_pack_3",
		"star_pack_4",
		"tree_pack_1",
		"tree_pack_2",
		"tree_pack_3",
		"tree_pack_4",
		"membership_1",
		"membership_2",
		"membership_3",
		"membership_4",
		"membership_5",
		"valentine_pack_1",
		"valentine_pack_1_1",
		"valentine_pack_2",
		"valentine_pack_3.",
		"valentine_pack_4",
		"valentine_pack_5",
		"seasonal_coupon_1",
		"seasonal_coupon_1_1",
		"seasonal_coupon_2",
		"seasonal_coupon_3",
		"seasonal_coupon_4",
		"seasonal_coupon_5",
		"seasonal_pack_1",
		"seasonal_pack_1_1",
		"seasonal_pack_2",
		"seasonal_pack_3",
		"seasonal_pack_4",
		"seasonal_pack_5"
	};
	#endregion

	/// <summary>
	/// The five membership IDs at indexes 62 to 66 count as subscriptions; Awake uses this to
	/// register them as Subscription and every other ID as Consumable.
	/// </summary>
	private bool IsSubscription(string id)
	{
		if (id == productIds[(int)StoreProductType.Membership1] ||
			id == productIds[(int)StoreProductType.Membership2] ||
			id == productIds[(int)StoreProductType.Membership3] ||
			id == productIds[(int)StoreProductType.Membership4] ||
			id == productIds[(int)StoreProductType.Membership5])
			return true;
		else
			return false;
	}

	public override void Awake()
	{
		base.Awake();

		// Off mobile the store is never initialized, so m_Controller stays null, GetProduct
		// returns null and every Buy method returns false.
		if (false == Application.isMobilePlatform) return;

		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);
		IOSCanMakePayments = builder.Configure<IAppleConfiguration>().canMakePayments;			//IAP 구매 가능여부

		builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		for (int i = 0; i < productIds.Length; i++)
		{
			if (IsSubscription(productIds[i]))
				builder.AddProduct(productIds[i], ProductType.Subscription);
			else
				builder.AddProduct(productIds[i], ProductType.Consumable);
		}
		// Initialization runs asynchronously, and its result arrives later on this object through
		// OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	#region Unity IAP Methods

	public Product GetProduct(string id)
	{
		if (null == m_Controller) return null;
		// Looks the product up by store-specific ID and returns null before initialization.
		return m_Controller.products.WithStoreSpecificID(id);
	}

	public Product GetProduct(int storeIdIndex)
	{
		if (null == m_Controller) return null;
		// An index outside 0 to 84 throws IndexOutOfRangeException before any lookup.
		return m_Controller.products.WithStoreSpecificID(productIds[storeIdIndex]);
	}

	/// <summary>
	/// subscriptionId is 1-based: 1 gives index 62 (Membership1) and 5 gives 66 (Membership5). A
	/// true return means only that the purchase was started; the outcome arrives later through
	/// ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	public bool BuySubscription(int subscriptionId, Action<PurchaseEventArgs> success, Action<PurchaseFailureReason> fail)
	{
		if (null == m_Controller) return false;
		m_PurchaseInProgress = true;
		// The callbacks are stored before InitiatePurchase because the store reports the result
		// asynchronously through this listener.
		this.actionPurchaseSuccess = success;
		this.actionPurchaseFail = fail;
		m_Controller.InitiatePurchase(GetProduct(((int)StoreProductType.Membership1) + subscriptionId - 1));
		return true;
	}

	public bool BuyProduct(string productId, Action<PurchaseEventArgs> success, Action<PurchaseFailureReason> fail)
	{
		if (null == m_Controller) return false;
		m_PurchaseInProgress = true;
		this.actionPurchaseSuccess = success;
		this.actionPurchaseFail = fail;
		m_Controller.InitiatePurchase(m_Controller.products.WithStoreSpecificID(productId));
		return true;
	}

	public bool BuyProduct(int storeIdIndex, Action<PurchaseEventArgs> success, Action<PurchaseFailureReason> fail)
	{
		if (null == m_Controller) return false;
		m_PurchaseInProgress = true;
		this.actionPurchaseSuccess = success;
		this.actionPurchaseFail = fail;
		m_Controller.InitiatePurchase(m_Controller.products.WithStoreSpecificID(productIds[storeIdIndex]));
		return true;
	}

	/// <summary>
	/// Unity IAP calls this once initialization succeeds; from then on m_Controller is non-null and
	/// the Buy methods start purchases.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		IsStoreInitialized = true;

		m_Controller = controller;
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

		foreach (var product in controller.products.all)
			if (product.availableToPurchase)
				Log.Debug(string.Join(" - ",
					new[]
					{
						product.metadata.localizedTitle,
						product.metadata.localizedDescription,
						product.metadata.isoCurrencyCode,
						product.metadata.localizedPrice.ToString(),
						product.metadata.localizedPriceString,
						product.transactionID,
						product.receipt
					}));

		if (m_Controller.products.all.Length > 0)
			m_SelectedItemIndex = 0;

		Dictionary<string, string> introductory_info_dict = m_AppleExtensions.GetIntroductoryPriceDictionary();
		// Position i in products.all is read as StoreProductType value i, so only positions 62 to
		// 66 are checked for memberships.
		for (int i = 0; i < m_Controller.products.all.Length; ++i)
		{
			Product item = m_Controller.products.all[i];
			if (i >= (int)StoreProductType.Membership1 && i <= (int)StoreProductType.Membership5 && item.hasReceipt)
			{
                // The introductory-price JSON is looked up by store ID and is null when the Apple
                // dictionary is missing or lacks the ID; SubscriptionManager reads it together
                // with the product's receipt.
                string intro_json = (introductory_info_dict == null || !introductory_info_dict.ContainsKey(item.definition.storeSpecificId)) ? null : introductory_info_dict[item.definition.storeSpecificId];
                SubscriptionManager subscriptionManager = new SubscriptionManager(item, intro_json);
                SubscriptionInfo info = subscriptionManager.getSubscriptionInfo();
                // The first membership that is subscribed, not cancelled and not expired sets
                // status 1 and returns at once; if none qualifies, the code falls through to 0.
                if (info.isSubscribed() == Result.True && info.isCancelled() == Result.False && info.isExpired() == Result.False)
                {
                    subscriptionStatus = 1;
                    return;
                }
            }
		}

		subscriptionStatus = 0;
	}

	/// <summary>
	/// Puts a space after a one-character currency prefix, so "$1.99" becomes "$ 1.99". Input such
	/// as "1.99 €", "US$1" (second character not a digit), null, empty or one-character strings
	/// comes back unchanged.
	/// </summary>
	public string GetPrettyLocalizedPriceString(string localizedPriceString)
	{
		if (!string.IsNullOrEmpty(localizedPriceString) && localizedPriceString.Length > 1)
		{
			if ((localizedPriceString[0] < '0' || localizedPriceString[0] > '9')
			    && (localizedPriceString[1] >= '0' && localizedPriceString[1] <= '9'))
			{
				return localizedPriceString[0] + " " + localizedPriceString.Substring(1);
			}
		}

		return localizedPriceString;
	}

	/// <summary>
	/// Unity IAP calls this for each completed transaction. The success callback runs before
	/// Complete is returned, and Complete tells Unity IAP that the purchase is finished, so the
	/// store will not deliver it again.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		m_PurchaseInProgress = false;

		if (actionPurchaseSuccess != null)
		{
			actionPurchaseSuccess(e);
		}

		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Hides the loading overlay before passing the failure reason to the stored fail callback.
	/// </summary>
	public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		m_PurchaseInProgress = false;

		if (actionPurchaseFail != null)
		{
			actionPurchaseFail(reason);
		}
	}

	/// <summary>
	/// AppNotKnown and any reason not listed map to Unknown. subscriptionStatus is left untouched,
	/// so it stays -1.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		PurchaseFailureReason reason = PurchaseFailureReason.Unknown;
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				{
					reason = PurchaseFailureReason.Unknown;
					break;
				}
			case InitializationFailureReason.NoProductsAvailable:
				{
					reason = PurchaseFailureReason.ProductUnavailable;
					break;
				}
			case InitializationFailureReason.PurchasingUnavailable:
				{
					reason = PurchaseFailureReason.PurchasingUnavailable;
					break;
				}
		}

		if (actionPurchaseFail != null)
		{
			actionPurchaseFail(reason);
		}
	}

	public void RestorePurchases()
	{
        // Runs only on Apple platforms; on any other platform the method does nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            MonoSingleton<UIManager>.Instance.ShowLoading();
			// Whatever the restore result, the callback hides the loading overlay and scans the
			// receipts.
			m_AppleExtensions.RestoreTransactions((result) => {
				MonoSingleton<UIManager>.Instance.HideLoading();
				Dictionary<string, string> introductory_info_dict = m_AppleExtensions.GetIntroductoryPriceDictionary();
				for (int i = 0; i < m_Controller.products.all.Length; ++i)
				{
					Product item = m_Controller.products.all[i];
					// Positions 23 to 25 are the ad-free products. The first one with a receipt
					// maps ADFree1 to lid 14, ADFree2 to 15 and ADFree3 to 16. Only that one
					// request is sent, and the return skips both the remaining items and the
					// nothing-to-restore popup.
					if (i >= (int)StoreProductType.ADFree1 && i <= (int)StoreProductType.ADFree3 && item.hasReceipt)
					{
						ReqPacketControlBuyPackage req = new ReqPacketControlBuyPackage();
                        req.lid = 14;
                        if (i == (int)StoreProductType.ADFree1)
							req.lid = 14;
						else if (i == (int)StoreProductType.ADFree2)
							req.lid = 15;
						else if (i == (int)StoreProductType.ADFree3)
							req.lid = 16;

						NetRequestControl.RequestBuyPackageForRestore(req, WaitNetworkPurchasePackage);
						return;
					}
				}

                // Reached only when none of the three ad-free products has a receipt.
                MonoSingleton<PopupManager>.Instance.OpenCommonPopup(PopupType.PopupCommonAlarm, "Restore Purchase", "You did not make a purchase, nothing to restore.", null, null, null, true);
			});
        }
    }

    /// <summary>
    /// Handles the server's restore response. A null, error or incomplete response returns silently
    /// after hiding the overlay; otherwise the returned info replaces the player's myInfo and a
    /// confirmation is shown.
    /// </summary>
    public void WaitNetworkPurchasePackage(ResPacketControlBuyPackage res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		if(res == null || res.IsError() || res.m_BUY_PACKAGE == null || res.m_BUY_PACKAGE.myinfo == null)
		{
			return;
		}
		MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_BUY_PACKAGE.myinfo;
		MonoSingleton<PopupManager>.Instance.OpenCommonPopup(PopupType.PopupCommonAlarm, "Restore Purchase", "All the items you purchased has been restored.", null, null, null, true);
	}

	private void OnTransactionsRestored(bool success)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
	}


	private void OnDeferred(Product item)
	{
	}

	/// <summary>
	/// A Unity IAP receipt is JSON whose Payload field is a string. For Google Play that payload is
	/// itself JSON, holding the purchase data under "json" and its signature under "signature", and
	/// both are copied into req. A receipt missing these keys makes the dictionary lookup throw,
	/// and a null e leaves req unchanged.
	/// </summary>
	public static void ConvertUnityIAPReceiptToDorteriaServerReceiptData(PurchaseEventArgs e, ReqPacketIAPReceipt req)
	{
		if (null == e) return;
		Dictionary<string, object> jsonReceipt = (Dictionary<string, object>)JsonReader.Deserialize(e.purchasedProduct.receipt);
		Dictionary<string, object> jsonPayload = (Dictionary<string, object>)JsonReader.Deserialize((string)jsonReceipt["Payload"]);
		req.signed_data = (string)jsonPayload["json"];
		req.signature = (string)jsonPayload["signature"];
	}

	public static void ConvertUnityIAPReceiptToDorteriaServerReceiptDataForIosRestore(Product product, ReqPacketIAPReceipt req)
	{
		if (null == product) return;
	}

	/// <summary>
	/// Sends af_purchase with the currency code, the localized price as revenue, a quantity of 1
	/// and the product definition ID. It also sends d0_purchase when GetDurationAfterAccountCreated
	/// returns 0.
	/// </summary>
	public static void IAPTuneEvent(PurchaseEventArgs e, int serverItemIndex, string contentType = null)
	{
		if(null != e)
		{
			Dictionary<string, string> eventValues = new Dictionary<string, string>();
			eventValues.Add("af_currency", e.purchasedProduct.metadata.isoCurrencyCode);
			eventValues.Add("af_revenue", e.purchasedProduct.metadata.localizedPrice.ToString());
			eventValues.Add("af_quantity", "1");
			eventValues.Add("af_content_id", e.purchasedProduct.definition.id);
			MonoSingleton<AppEventManager>.Instance.AppsFlyerAppEvent("af_purchase", eventValues);

			if (AppEventCommonParameters.GetDurationAfterAccountCreated() == 0)
			{
				MonoSingleton<AppEventManager>.Instance.AppsFlyerAppEvent("d0_purchase", new Dictionary<string, string>());
			}
		}
	}

	#endregion

}
