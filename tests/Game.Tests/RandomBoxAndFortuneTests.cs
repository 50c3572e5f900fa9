using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class RandomBoxAndFortuneTests
{
	static PopupManager Popups { get { return MonoSingleton<PopupManager>.Instance; } }

	static PopupGacha OpenBox()
	{
		PopupGacha box = (PopupGacha)Popups.Open(PopupType.PopupGacha);
		box.SetPopup(new[]
		{
			new PacketDataGachaItemList { item_id = 1, reward_count = 30 },
			new PacketDataGachaItemList { item_id = 16, reward_count = 1 },
			new PacketDataGachaItemList { item_id = 7, reward_count = 2 },
		});
		Engine.RunFrame();
		return box;
	}

	static bool[] Active(GameObject[] objs) { return objs.Select(o => o.activeSelf).ToArray(); }

	[Fact]
	public void FreeThenAdThenBoughtBoxThroughTheServerAndResultEventsOnClose()
	{
		StandInUser user = World.Fresh(u => u.myinfo.coin = 100);
		World.StartToLobby();
		World.CloseAllPopups();
		AdNetworkSdk.StandInVideoCompletes = true;
		AppsFlyer.SentEvents.Clear();
		int life = World.Player.LifeCount;
		PopupGacha box = OpenBox();
		Assert.Equal("50", box.TextItemPrice[0].text);
		Assert.Equal("30", box.Rewards1[0].GetComponentInChildren<UnityEngine.UI.Text>().text);

		box.OnPressSelectButton(0);
		Engine.RunSeconds(3.2f);
		Assert.Equal(130, user.myinfo.coin);
		Assert.Equal(130, World.Player.Coin);
		Assert.True(box.ObjRewards[0].activeSelf);
		Assert.Equal(new[] { false, true, true }, Active(box.ButtonsAD));

		box.OnPressGetViewAD(1);
		Engine.RunSeconds(3.2f);
		Assert.Equal(life + 1, World.Player.LifeCount);
		Assert.Equal(130, user.myinfo.coin);
		Assert.Equal(new[] { false, false, true }, Active(box.ButtonsPurchase));

		box.OnPressGetMoreGiftButton(2);
		Engine.RunSeconds(3.2f);
		Assert.Equal(80, user.myinfo.coin);
		Assert.Equal(80, World.Player.Coin);
		Assert.True(box.ExitButton.activeSelf);

		box.OnPressXButton();
		Engine.RunFrame();
		Assert.True(box == null);
		var results = AppsFlyer.SentEvents.Where(e => e.Key == "random_box_result").Select(e => e.Value).ToList();
		Assert.Equal(new[] { "0", "0", "50" }, results.Select(v => v["used_coin"]));
		Assert.Equal(new[] { "1", "16", "7" }, results.Select(v => v["item_id"]));
		Assert.All(results, v => Assert.Equal("3", v["open_box_count"]));
		World.NoScriptExceptions();
	}

	[Fact]
	public void OfflineAFreeCoinBoxBecomesALifeAndABoughtBoxAsksForTheNetwork()
	{
		StandInUser user = World.Fresh(u => u.myinfo.coin = 100);
		World.StartToLobby();
		World.CloseAllPopups();
		GameHost.Server.Stop();
		try
		{
			Engine.RunSeconds(5.2f);
			Assert.Equal(InternetReachabilityVerifier.Status.NetNotAvailable, MonoSingleton<IRVManager>.Instance.CurrentNetStatus);
			int life = World.Player.LifeCount;
			PopupGacha box = OpenBox();
			box.OnPressSelectButton(0);
			Assert.Equal("x1", box.Rewards1[0].GetComponentInChildren<UnityEngine.UI.Text>().text);
			Assert.Equal(life + 1, World.Player.LifeCount);
			Assert.Equal(100, World.Player.Coin);
			Assert.True(LocalDataManager.IsExistOfflineSyncFile);
			Engine.RunSeconds(3.2f);
			box.OnPressGetMoreGiftButton(1);
			Assert.Equal(PopupType.PopupConnectionLost, Popups.CurrentPopupType);
		}
		finally
		{
			GameHost.Server.Start(GlobalSetting.ConfigData.ServerUrl);
		}
		Assert.Equal(100, user.myinfo.coin);
		World.NoScriptExceptions();
	}

	// X before any box opens a random free one; then a tapped box is the ad round, then the coin round (short coins: the shop).
	[Fact]
	public void TappedBoxesFollowTheRoundAndXBeforeOpeningGivesAFreeBox()
	{
		StandInUser user = World.Fresh(u => u.myinfo.coin = 10);
		World.StartToLobby();
		World.CloseAllPopups();
		AdNetworkSdk.StandInVideoCompletes = true;
		AppsFlyer.SentEvents.Clear();
		PopupGacha box = OpenBox();
		box.OnPressXButton();
		Engine.RunSeconds(3.2f);
		Assert.True(box != null);
		Assert.Single(AppsFlyer.SentEvents, e => e.Key == "random_box_closed_by_x");
		Assert.Single(box.ObjRewards, o => o.activeSelf);

		int videos = AdNetworkSdk.RewardedVideosShown;
		int closed = box.ObjRewards.ToList().FindIndex(o => !o.activeSelf);
		box.OnPressIdleBox(closed);
		Engine.RunSeconds(3.2f);
		Assert.Equal(videos + 1, AdNetworkSdk.RewardedVideosShown);
		Assert.Equal(2, box.ObjRewards.Count(o => o.activeSelf));

		int coin = user.myinfo.coin;
		box.OnPressIdleBox(box.ObjRewards.ToList().FindIndex(o => !o.activeSelf));
		Assert.Equal(PopupType.PopupCoinShop2, Popups.CurrentPopupType);
		Assert.Equal(coin, user.myinfo.coin);
		World.NoScriptExceptions();
	}

	static PopupFortuneCookie ClaimCookie(bool questsInUse = true)
	{
		World.Fresh();
		World.StartToLobby();
		World.CloseAllPopups();
		foreach (PacketDataSpecQuest quest in World.Table.m_dicTableQuest.Values)
		{
			quest.is_use = questsInUse ? 1 : 0;
		}
		PopupFortuneCookie cookie = (PopupFortuneCookie)Popups.Open(PopupType.PopupFortuneCookie);
		Engine.RunFrame();
		cookie.OnPressClaim();
		Engine.RunSeconds(4.2f);
		return cookie;
	}

	[Fact]
	public void ClaimShowsAFortuneThenOneRowPerQuest()
	{
		PopupFortuneCookie cookie = ClaimCookie();
		Assert.True(cookie.fortuneContent.gameObject.activeSelf);
		Assert.InRange(cookie.fortuneIndex, 1, 50);
		Assert.Equal(World.Table.GetLangValue("Popup_FortuneCookie_Content_" + cookie.fortuneIndex), cookie.fortuneContent.text);
		Assert.DoesNotContain("Popup_", cookie.fortuneContent.text);

		Engine.RunSeconds(3);
		var quests = MonoSingleton<QuestManager>.Instance.m_QuestUserData;
		Assert.Equal(3, quests.Count);
		ItemsQuestList[] rows = cookie.ObjBaseQuestList.transform.parent.GetComponentsInChildren<ItemsQuestList>()
			.OrderByDescending(r => r.transform.localPosition.y).ToArray();
		Assert.Equal(3, rows.Length);
		var expected = new System.Collections.Generic.Dictionary<int, string>
		{
			{ 1, "Plant 1 tree 0/1 x20" }, { 2, "Collect 3 fruits 0/3 x30" }, { 3, "Grow 1 tree to full size 0/1 x5" },
		};
		Assert.Equal(quests.Select(q => expected[q.index]), rows.Select(r => r.TextDesc.text + " " + r.TextProgress.text + " " + r.TextRewardCount.text));
		Assert.True(cookie.ObjButtonChallenge.activeSelf);
		World.NoScriptExceptions();
	}

	[Fact]
	public void WithNoQuestInUseTheCookieClosesAfterTheFortune()
	{
		PopupFortuneCookie cookie = ClaimCookie(false);
		Assert.True(cookie.fortuneContent.gameObject.activeSelf);
		Engine.RunSeconds(1);
		Assert.True(cookie == null);
		Assert.Empty(MonoSingleton<QuestManager>.Instance.m_QuestUserData);
		World.NoScriptExceptions();
	}
}
