/*
 * Drives lobby popups end to end through PopupManager and checks both the client's state and the
 * server's copy of the user. Each test rebuilds the world, reaches the lobby, opens a popup (or
 * lets the game open one), presses its buttons, then advances frames or seconds with Engine so
 * coroutines and server replies land before it asserts. Facebook login state lives in the static
 * AccessToken.CurrentAccessToken, so Dispose resets it after every test. Tests that stop
 * GameHost.Server restart it in a finally block so later tests find it running. Every test ends
 * with World.NoScriptExceptions so errors logged during those frames fail it.
 */
using System.Linq;
using Facebook.Unity;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PopupJobTests : System.IDisposable
{
	/// <summary>
	/// xUnit calls Dispose after each test; without the reset, a token set by one test would carry
	/// into the next.
	/// </summary>
	public void Dispose()
	{
		AccessToken.CurrentAccessToken = null;
	}

	static PopupManager Pm { get { return MonoSingleton<PopupManager>.Instance; } }

	static bool Loading { get { return MonoSingleton<UIManager>.Instance.IsModalLoading; } }

	/// <summary>
	/// Shared setup: a fresh user, reshaped if asked, the lobby reached with any popups it opened
	/// on its own closed, no Facebook token, and a Facebook login dialog that accepts.
	/// </summary>
	static void Lobby(System.Action<StandInUser> shape = null)
	{
		World.Fresh(shape);
		World.StartToLobby();
		World.CloseAllPopups();
		AccessToken.CurrentAccessToken = null;
		FB.StandInUserAccepts = true;
	}

	/// <summary>
	/// Gives the user a notice with text and two items; the first test shows item 1 landing on
	/// coins (100) and item 16 on lives (3).
	/// </summary>
	static StandInUser WithNotice(StandInUser u)
	{
		u.myinfo.notice.n_txt = "Sorry for the trouble";
		u.myinfo.notice.item_list.Add(new Item { item_idx = 1, item_count = 100 });
		u.myinfo.notice.item_list.Add(new Item { item_idx = 16, item_count = 3 });
		return u;
	}

	[Fact]
	public void CSRewardNoticeOpensInLobbyAndOKClaimsGrantsShowsAndClears()
	{
		// A pending notice at login makes the lobby open PopupCSReward by itself, with no Open
		// call from the test.
		StandInUser user = World.Fresh(u => WithNotice(u));
		World.StartToLobby();
		Assert.Equal(PopupType.PopupCSReward, Pm.CurrentPopupType);
		PopupCSReward cs = World.Popup<PopupCSReward>();
		Assert.Equal("Sorry for the trouble", cs.TextMessage.text);
		int life = World.Player.LifeCount;

		// OK sends the claim; the reward popup replaces it after the server answers, so the test
		// waits up to 30 frames.
		cs.OnEventOK();
		Assert.True(Engine.RunUntil(() => Pm.CurrentPopupType == PopupType.PopupRewardItems, 30));
		// One more frame lets the destroyed CSReward popup compare equal to null as a Unity
		// object.
		Engine.RunFrames(1);
		Assert.True(cs == null);
		PopupRewardItems shown = World.Popup<PopupRewardItems>();
		// The notice had two items, so two slots show their counts and the third slot stays
		// hidden.
		Assert.Equal(new[] { "100", "x3" }, shown.textCounts.Take(2).Select(t => t.text));
		Assert.False(shown.objSlots[2].activeSelf);
		Assert.Equal(1100, World.Player.Coin);
		Assert.Equal(life + 3, World.Player.LifeCount);
		// The notice is cleared on both the client and the server, so it cannot open again at the
		// next login.
		Assert.Null(World.Player.myInfo.notice.n_txt);
		Assert.Null(user.myinfo.notice.n_txt);
		Assert.Equal(1100, user.myinfo.coin);
		Assert.False(Loading);
		World.NoScriptExceptions();
	}

	[Fact]
	public void CSRewardClaimRefusedByServerKeepsPopupAndGrantsNothing()
	{
		StandInUser user = World.Fresh(u => WithNotice(u));
		World.StartToLobby();
		// Clearing the notice only on the server makes the claim fail while the client still shows
		// it.
		user.myinfo.notice = new Notice();
		int life = World.Player.LifeCount;

		World.Popup<PopupCSReward>().OnEventOK();
		// After the refusal the popup stays open, the loading overlay is gone and no items are
		// granted.
		Engine.RunFrames(3);
		Assert.Equal(PopupType.PopupCSReward, Pm.CurrentPopupType);
		Assert.False(Loading);
		Assert.Equal(life, World.Player.LifeCount);
		Assert.Equal("Sorry for the trouble", World.Player.myInfo.notice.n_txt);
		World.NoScriptExceptions();
	}

	[Fact]
	public void CoinSaleShowsHighestRateAndGoCoinShopClosesItIntoTheSaleShop()
	{
		Lobby();
		int closed = 0, ok = 0;
		// The third and fourth arguments of Open are the close and OK callbacks; the counters show
		// which one fires.
		Popup sale = Pm.Open(PopupType.PopupCoinSale, true, () => closed++, () => ok++);
		Engine.RunFrames(1);
		Assert.Equal("30%", ((PopupCoinSale)sale).TextRate.text);

		((PopupCoinSale)sale).OnPressButtonGoCoinShop();
		Engine.RunFrames(1);
		Assert.Equal(PopupType.PopupCoinSaleShop, Pm.CurrentPopupType);
		// Only the sale shop stays open: the sale popup closed itself first, firing its close
		// callback once and never its OK callback.
		Assert.Equal(new[] { "PopupCoinSaleShop" }, GameHost.OpenPopups());
		Assert.Equal(1, closed);
		Assert.Equal(0, ok);
		World.NoScriptExceptions();
	}

	[Fact]
	public void FacebookLoginShowsResultPopupAndClaimClosesAfterTheEffect()
	{
		Lobby();
		PopupFacebookLogin login = (PopupFacebookLogin)Pm.Open(PopupType.PopupInductFacebookLogin);
		// SetPopup(false) shows the login invitation with its close button visible.
		login.SetPopup(false);
		Engine.RunFrames(1);
		Assert.True(login.closeButton.activeSelf);

		int coin = World.Player.Coin;
		// Login destroys this popup and opens a new PopupFacebookLogin in result mode: claim
		// shown, login and close hidden, and the Facebook id stored on the player.
		login.OnPressButtonLogin();
		Engine.RunFrames(1);
		Assert.True(login == null);
		PopupFacebookLogin result = World.Popup<PopupFacebookLogin>();
		Assert.Equal(PopupType.PopupInductFacebookLogin, Pm.CurrentPopupType);
		Assert.True(result.buttonClaim.activeSelf);
		Assert.False(result.buttonLogin.activeSelf);
		Assert.False(result.closeButton.activeSelf);
		Assert.Equal(FB.StandInUserId, World.Player.FbID);
		Assert.False(Loading);
		// The 50-coin login reward lands within 10 frames, and the server's copy of the user
		// agrees.
		Assert.True(Engine.RunUntil(() => World.Player.Coin == coin + 50, 10));	// FB_LOGIN_REWARD_COIN
		Assert.Equal(coin + 50, GameHost.Server.GetUser(World.Player.myInfo.uid).myinfo.coin);

		EventSystem input = Object.FindObjectOfType<EventSystem>();
		// Claim plays an effect lasting about two seconds with the EventSystem disabled: at 1.9 s
		// input is still off and the popup is open; by 2.1 s input is back and the popup is
		// closed.
		result.OnPressButtonClaim();
		Engine.RunSeconds(1.9f);
		Assert.False(input.enabled);
		Assert.Equal(PopupType.PopupInductFacebookLogin, Pm.CurrentPopupType);
		Engine.RunSeconds(0.2f);
		Assert.True(input.enabled);
		Assert.Equal(PopupType.PopupNone, Pm.CurrentPopupType);
		// The reward effect objects under ObjReward are destroyed when the popup closes.
		Assert.Empty(result.ObjReward.transform.Cast<Transform>());
		World.NoScriptExceptions();
	}

	[Fact]
	public void FriendPermissionOKAsksUserFriendsAndCloses()
	{
		Lobby();
		// A token holding only public_profile makes Permission_User_Friends start false.
		AccessToken.CurrentAccessToken = new AccessToken { UserId = FB.StandInUserId, Permissions = new[] { "public_profile" } };
		Assert.False(MonoSingleton<FacebookManager>.Instance.Permission_User_Friends);
		int closed = 0, ok = 0;
		// OK fires only the OK callback (closed 0, ok 1), asks for user_friends alone and closes
		// the popup.
		Pm.Open(PopupType.PopupFriendPermission, true, () => closed++, () => ok++).OnEventOK();
		Engine.RunFrames(1);
		Assert.True(MonoSingleton<FacebookManager>.Instance.Permission_User_Friends);
		Assert.Equal(new[] { "user_friends" }, FB.AskedPermissions.Last());
		Assert.Equal(PopupType.PopupNone, Pm.CurrentPopupType);
		Assert.Equal(new[] { 0, 1 }, new[] { closed, ok });
		Assert.False(Loading);
		World.NoScriptExceptions();
	}

	[Fact]
	public void WithoutNetworkLoginAndPermissionOpenConnectionLostAndAskNothing()
	{
		Lobby();
		GameHost.Server.Stop();
		try
		{
			// Login and permission read the reachability status rather than the server, so the
			// test waits up to 400 frames for the verifier to report no network.
			Assert.True(Engine.RunUntil(() => MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotAvailable, 400));
			int asked = FB.AskedPermissions.Count;
			PopupFacebookLogin login = (PopupFacebookLogin)Pm.Open(PopupType.PopupInductFacebookLogin);
			login.SetPopup(false);
			// With no network, login opens PopupConnectionLost at once, with no frame run, and
			// asks Facebook for nothing.
			login.OnPressButtonLogin();
			Assert.Equal(PopupType.PopupConnectionLost, Pm.CurrentPopupType);
			Assert.False(Loading);
			World.CloseAllPopups();

			int ok = 0;
			Popup permission = Pm.Open(PopupType.PopupFriendPermission, true, null, () => ok++);
			permission.OnEventOK();
			Assert.Equal(PopupType.PopupConnectionLost, Pm.CurrentPopupType);
			// Closing the connection-lost popup returns to the permission popup, which is still
			// alive, its OK callback never ran and no permission was asked.
			World.Popup<Popup>().OnEventClose();
			Engine.RunFrames(1);
			Assert.Equal(PopupType.PopupFriendPermission, Pm.CurrentPopupType);
			Assert.True(permission != null);
			Assert.Equal(0, ok);
			Assert.Equal(asked, FB.AskedPermissions.Count);
			Assert.Null(AccessToken.CurrentAccessToken);
			World.NoScriptExceptions();
		}
		finally
		{
			// Runs even when an assert fails, so later tests get a working server.
			GameHost.Server.Start(GlobalSetting.ConfigData.ServerUrl);
		}
	}

	[Fact]
	public void AppQuitCrossPromotionShowsBannerAndOKOpensStoreReportingConversion()
	{
		Lobby();
		// This table option turns the lobby's back key into the cross-promotion popup instead of a
		// plain quit.
		World.Table.EnableAndroidAppQuitCrossPromotionPopup = true;
		Engine.PressKey(KeyCode.Escape);	// the lobby's back key with no popup open
		Engine.RunFrames(2);
		PopupAppQuitCrossPromotion popup = World.Popup<PopupAppQuitCrossPromotion>();
		Assert.NotNull(popup.ImageBanner.texture);
		// The banner shows the very texture object CM_main holds.
		Assert.Same(CM_main.instance.CM_PopupBanner, popup.ImageBanner.texture);

		// Events are counted before OK so that only the ones this press sends are checked.
		int sent = AppsFlyer.SentEvents.Count;
		popup.OnEventOK();
		Engine.RunFrames(1);
		Assert.Equal(new[] { CM_main.instance.storeUrl }, Engine.OpenedUrls);
		var events = AppsFlyer.SentEvents.Skip(sent).Where(e => e.Key == "cross_promotion").ToList();
		Assert.Single(events);
		// "closed" False marks a conversion, and "where" names the trigger.
		Assert.Equal("False", events[0].Value["closed"]);
		Assert.Equal("App Quit", events[0].Value["where"]);
		Assert.Equal(PopupType.PopupNone, Pm.CurrentPopupType);
		// OK opens the store URL and closes the popup without quitting the app.
		Assert.False(Engine.QuitCalled);
		World.NoScriptExceptions();
	}

	[Fact]
	public void AppQuitCrossPromotionCloseReportsDeclineAndExitQuitsWithoutIt()
	{
		Lobby();
		World.Table.EnableAndroidAppQuitCrossPromotionPopup = true;
		int sent = AppsFlyer.SentEvents.Count;
		Pm.Open(PopupType.PopupAppQuitCrossPromotion);
		Engine.PressKey(KeyCode.Escape);	// closes it and opens no new one
		Engine.RunFrames(1);
		// Escape reports exactly one cross_promotion event with "closed" True and closes the popup
		// without quitting.
		Assert.Equal(new[] { "True" }, AppsFlyer.SentEvents.Skip(sent).Where(e => e.Key == "cross_promotion").Select(e => e.Value["closed"]));
		Assert.Equal(PopupType.PopupNone, Pm.CurrentPopupType);
		Assert.False(Engine.QuitCalled);

		sent = AppsFlyer.SentEvents.Count;
		((PopupAppQuitCrossPromotion)Pm.Open(PopupType.PopupAppQuitCrossPromotion)).OnEventExit();
		// Exit quits the app, sends no cross_promotion event and opens no URL.
		Engine.RunFrames(1);
		Assert.True(Engine.QuitCalled);
		Assert.DoesNotContain(AppsFlyer.SentEvents.Skip(sent), e => e.Key == "cross_promotion");
		Assert.Equal(PopupType.PopupNone, Pm.CurrentPopupType);
		Assert.Empty(Engine.OpenedUrls);
		World.NoScriptExceptions();
	}
}
