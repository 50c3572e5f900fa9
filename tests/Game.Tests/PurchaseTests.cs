/*
 * Checks IAPManager's purchase flow against StandInStore and GameHost.Server: store setup and
 * product types, purchases the store declines or completes later, receipt conversion, purchase
 * tracking events, and restore. Purchases only report back when the test calls
 * StandInStore.CompletePurchase, so each test can look at the state before and after payment. The
 * restore path and whether a store exists depend on Engine.Platform, which each test sets before
 * startup and Dispose sets back to Android.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests : IDisposable
{
	public void Dispose()
	{
		// Engine.Platform is static; setting it back to Android keeps a platform chosen in one
		// test out of the next.
		Engine.Platform = RuntimePlatform.Android;
	}

	/// <summary>
	/// A store receipt whose Payload is itself a JSON string holding json and signature, escaped
	/// once more at each level; conversion unwraps json into signed_data and signature into
	/// signature.
	/// </summary>
	const string Receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"orderId\\\\\\\":\\\\\\\"o1\\\\\\\"}\\\",\\\"signature\\\":\\\"sig1\\\"}\"}";

	static IAPManager Iap { get { return MonoSingleton<IAPManager>.Instance; } }

	/// <summary>
	/// The platform is set before StartToLobby because the store is set up during startup.
	/// </summary>
	static void Lobby(RuntimePlatform platform)
	{
		World.Fresh();
		Engine.Platform = platform;
		World.StartToLobby();
		World.CloseAllPopups();
	}

	[Fact]
	public void StoreInitializesWithMembershipSubscriptionsAndAPurchaseFailsUnpaid()
	{
		Lobby(RuntimePlatform.Android);
		Assert.True(Iap.IsStoreInitialized);
		StandInStore store = StandInStore.Current;
		// The five memberships are set up as subscriptions and coin products as consumables.
		Assert.Equal(new[] { "membership_1", "membership_2", "membership_3", "membership_4", "membership_5" },
			store.configured.Where(p => p.type == ProductType.Subscription).Select(p => p.id));
		Assert.Equal(ProductType.Consumable, store.configured.Single(p => p.id == "coin_1").type);
		Assert.Equal(0, IAPManager.subscriptionStatus);
		// A symbol right before the digits gets a space: "$0.99" is shown as "$ 0.99".
		Assert.Equal("$ 0.99", Iap.GetPrettyLocalizedPriceString(Iap.GetProduct("coin_1").metadata.localizedPriceString));

		PurchaseEventArgs paid = null;
		PurchaseFailureReason? failed = null;
		// Loading is shown first to prove that a declined purchase hides it again.
		MonoSingleton<UIManager>.Instance.ShowLoading();
		// BuyProduct returns true because the request reached the store; the store declines the
		// unpaid purchase and the failure callback gets PaymentDeclined before the call returns.
		Assert.True(Iap.BuyProduct("coin_1", e => paid = e, r => failed = r));
		Assert.Equal(PurchaseFailureReason.PaymentDeclined, failed);
		Assert.Null(paid);
		Assert.False(MonoSingleton<UIManager>.Instance.IsModalLoading);
		// Subscription 2 maps to membership_2; nothing is reported until the store completes it.
		Assert.True(Iap.BuySubscription(2, e => paid = e, r => failed = r));
		Assert.Equal("membership_2", store.purchasesAsked.Last());
		Assert.Null(paid);

		// The store later reports it paid: the receipt converts and the purchase event goes out.
		int sent = AppsFlyer.SentEvents.Count;
		// Completing the purchase runs the success callback, which sets paid.
		StandInStore.CompletePurchase("membership_2", Receipt);
		ReqPacketIAPReceipt req = new ReqPacketIAPReceipt();
		IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(paid, req);
		Assert.Equal("{\"orderId\":\"o1\"}", req.signed_data);
		Assert.Equal("sig1", req.signature);
		// Sends af_purchase and, because the account is new, d0_purchase too; revenue and currency
		// come from the product's 0.99 USD price.
		IAPManager.IAPTuneEvent(paid, (int)ServerItemIndex.Coin);
		var events = AppsFlyer.SentEvents.Skip(sent).ToList();
		Assert.Equal(new[] { "af_purchase", "d0_purchase" }, events.Select(e => e.Key));
		Assert.Equal("membership_2", events[0].Value["af_content_id"]);
		Assert.Equal("USD", events[0].Value["af_currency"]);
		// ToString uses the current culture, as the sent value does.
		Assert.Equal(0.99m.ToString(), events[0].Value["af_revenue"]);
		World.NoScriptExceptions();
	}

	[Fact]
	public void RestoreOnIPhoneFindsNothingOrRestoresAdFreePackageThroughServer()
	{
		Lobby(RuntimePlatform.IPhonePlayer);
		PopupManager pm = MonoSingleton<PopupManager>.Instance;
		// On iPhone, a restore with no receipts asks the store and reports nothing to restore in a
		// common alarm.
		Iap.RestorePurchases();
		Assert.Equal(PopupType.PopupCommonAlarm, pm.CurrentPopupType);
		Assert.Equal("You did not make a purchase, nothing to restore.", World.Popup<PopupCombination>().strDesc);
		Assert.False(MonoSingleton<UIManager>.Instance.IsModalLoading);
		World.CloseAllPopups();

		// The store holds an ad-free pack's receipt (lid 15), but the server restores only a package it recorded as bought.
		int coin = World.Player.Coin;
		StandInStore.CompletePurchase("ad_free_2", Receipt);
		Iap.RestorePurchases();
		Engine.RunFrames(2);
		// The receipt goes to control/buy_package_restore, but the server has no record of package
		// 15, so no popup opens.
		Assert.Equal("control/buy_package_restore", GameHost.Server.Requests.Last());
		Assert.Equal(PopupType.PopupNone, pm.CurrentPopupType);
		// Once the server records package 15, the third restore succeeds and shows the restored
		// message.
		GameHost.Server.GetUser(World.Player.myInfo.uid).packages.Add(15);
		Iap.RestorePurchases();
		Assert.True(Engine.RunUntil(() => pm.CurrentPopupType == PopupType.PopupCommonAlarm, 30));
		Assert.Equal("All the items you purchased has been restored.", World.Popup<PopupCombination>().strDesc);
		// Restoring brings back the package and grants no coins.
		Assert.Equal(coin, World.Player.Coin);
		// All three restores asked the store, one each.
		Assert.Equal(3, StandInStore.Current.restoresAsked);
		World.NoScriptExceptions();
	}

	// The star-candy pack popup as the tree list opens it: the unpaid try grants nothing; a paid one is granted by the server.
	[Fact]
	public void PaidGretelsPackIsGrantedByTheServerAndSendsThePurchaseEvent()
	{
		StandInUser user = World.Fresh(u => u.myinfo.star_candy = 2);
		World.StartToLobby();
		// The icon press moves to the Gretel tree scene and opens the pack popup; it is closed so
		// the pack is opened again from the tree list.
		World.Lobby.listLobbyIcons[(int)LobbyIconType.SweetGarden].GetComponent<LobbyIconSweetGarden>().OnPressButton();
		Assert.True(Engine.RunUntil(() => World.Popup<PopupGretelsPack>() != null));
		World.CloseAllPopups();
		((SceneGretelsTree)MonoSingleton<SceneControlManager>.Instance.CurrentScene).OnPressButtonTreePlantOrGrow();
		// With only 2 star candies, planting tree 1 opens the pack popup.
		World.Popup<PopupTreeList>().OnPressPlant(1);
		PopupGretelsPack pack = World.Popup<PopupGretelsPack>();
		int requests = GameHost.Server.Requests.Count, sent = AppsFlyer.SentEvents.Count;
		// Buy index 3 asks the store for star_pack_4, and the popup stays open until the store
		// pays.
		pack.OnPressBuy(3);
		Assert.Equal("star_pack_4", StandInStore.Current.purchasesAsked.Last());
		Assert.True(pack != null);
		// Renaming orderId to productId and o1 to star_pack_4 makes the receipt name the bought
		// product.
		StandInStore.CompletePurchase("star_pack_4", Receipt.Replace("orderId", "productId").Replace("o1", "star_pack_4"));
		Assert.True(Engine.RunUntil(() => pack == null, 10));
		// The only request is iap/receipt, and the server grants 120 star candies (2 to 122) and
		// records package 24.
		Assert.Equal(new[] { "iap/receipt" }, GameHost.Server.Requests.Skip(requests));
		Assert.Equal(new[] { 122, 122 }, new[] { World.Player.StarCandyCount, user.myinfo.star_candy });
		Assert.Contains(24, user.packages);
		Assert.Equal("star_pack_4", AppsFlyer.SentEvents.Skip(sent).First(e => e.Key == "af_purchase").Value["af_content_id"]);
		World.NoScriptExceptions();
	}

	[Fact]
	public void AndroidRestoresNothingAndADesktopHasNoStore()
	{
		Lobby(RuntimePlatform.Android);
		Iap.RestorePurchases();
		Engine.RunFrames(2);
		// On Android, restore never asks the store and opens no popup.
		Assert.Equal(0, StandInStore.Current.restoresAsked);
		Assert.Equal(PopupType.PopupNone, MonoSingleton<PopupManager>.Instance.CurrentPopupType);

		// A new setup with a desktop platform creates no store: BuyProduct returns false without
		// calling the failure callback, and GetProduct returns null.
		GameHost.Setup();
		Engine.Platform = RuntimePlatform.WindowsPlayer;
		bool failed = false;
		Assert.False(Iap.BuyProduct("coin_1", null, r => failed = true));
		Assert.False(Iap.IsStoreInitialized);
		Assert.Null(Iap.GetProduct("coin_1"));
		Assert.False(failed);
	}

	[Theory]
	[InlineData("$0.99", "$ 0.99")]
	[InlineData("0.99", "0.99")]
	[InlineData("US$1", "US$1")]
	[InlineData("$", "$")]
	public void PriceTextSpacesOnlyASymbolBeforeDigits(string price, string shown)
	{
		// Setup gives a fresh IAPManager. "0.99" has no symbol, "US$1" has a symbol longer than
		// one character and "$" has no digits, so all three stay unchanged.
		GameHost.Setup();
		Assert.Equal(shown, Iap.GetPrettyLocalizedPriceString(price));
	}

	[Fact]
	public void PurchaseEventSkipsD0AfterTheFirstDayAndNothingWithoutAPurchase()
	{
		GameHost.Setup();
		// An account created three days ago is past its first day, so no d0_purchase is sent.
		PlayerPrefs.SetString("AccountCreatedDate", DateTime.Now.Date.AddDays(-3).Ticks.ToString());
		PurchaseEventArgs paid = null;
		Iap.BuyProduct("coin_2", e => paid = e, null);
		StandInStore.CompletePurchase("coin_2", Receipt);
		int sent = AppsFlyer.SentEvents.Count;
		// A null purchase sends nothing; only the real one sends af_purchase.
		IAPManager.IAPTuneEvent(null, 1);
		IAPManager.IAPTuneEvent(paid, 1);
		Assert.Equal(new[] { "af_purchase" }, AppsFlyer.SentEvents.Skip(sent).Select(e => e.Key));
	}
}
