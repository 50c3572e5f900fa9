/*
 * Exercises the random box popup (PopupGacha) over its free, ad and coin rounds, online and
 * offline, and the fortune cookie popup with its quest list. Lobby sets the user's coins, makes
 * rewarded videos always complete and clears the AppsFlyer log so assertions see only this test's
 * events. Each box opening is a press followed by 3.2 s of run time so the open animation and any
 * server reply finish before the asserts.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RandomBoxAndFortuneTests
{
	static PopupManager Popups { get { return MonoSingleton<PopupManager>.Instance; } }

	static StandInUser Lobby(int coin)
	{
		StandInUser user = World.Fresh(u => u.myinfo.coin = coin);
		World.StartToLobby();
		World.CloseAllPopups();
		// Rewarded videos complete, so the ad round always grants its box.
		AdNetworkSdk.StandInVideoCompletes = true;
		AppsFlyer.SentEvents.Clear();
		return user;
	}

	// Boxes of 30 coins, a life and 2 hammers.
	static PopupGacha OpenBox()
	{
		PopupGacha box = (PopupGacha)Popups.Open(PopupType.PopupGacha);
		// The three rewards, in box order.
		box.SetPopup(new[]
		{
			new PacketDataGachaItemList { item_id = 1, reward_count = 30 },
			new PacketDataGachaItemList { item_id = 16, reward_count = 1 },
			new PacketDataGachaItemList { item_id = 7, reward_count = 2 },
		});
		// One frame lays out the popup before it is pressed.
		Engine.RunFrame();
		return box;
	}

	static void Open(Action press)
	{
		press();
		Engine.RunSeconds(3.2f);
	}

	static bool[] Active(GameObject[] objs) { return objs.Select(o => o.activeSelf).ToArray(); }

	/// <summary>
	/// Index of the first box still closed, or -1 when all are open.
	/// </summary>
	static int Closed(PopupGacha box) { return box.ObjRewards.ToList().FindIndex(o => !o.activeSelf); }

	[Fact]
	public void FreeThenAdThenBoughtBoxThroughTheServerAndResultEventsOnClose()
	{
		StandInUser user = Lobby(100);
		PopupGacha box = OpenBox();
		int life = World.Player.LifeCount;
		// The coin-round price of 50 is shown before any box opens.
		Assert.Equal("50", box.TextItemPrice[0].text);
		Assert.Equal("30", box.Rewards1[0].GetComponentInChildren<Text>().text);

		// The first round is free: box 0 gives 30 coins on both server and client (100 to 130),
		// and ad buttons appear on the two closed boxes.
		Open(() => box.OnPressSelectButton(0));
		Assert.Equal(new[] { 130, 130 }, new[] { user.myinfo.coin, World.Player.Coin });
		Assert.True(box.ObjRewards[0].activeSelf);
		Assert.Equal(new[] { false, true, true }, Active(box.ButtonsAD));

		// The second round is watched through an ad: one more life, and only the last box keeps a
		// purchase button.
		Open(() => box.OnPressGetViewAD(1));
		Assert.Equal(life + 1, World.Player.LifeCount);
		Assert.Equal(new[] { false, false, true }, Active(box.ButtonsPurchase));

		// The third round costs 50 coins (130 to 80), after which the exit button appears.
		Open(() => box.OnPressGetMoreGiftButton(2));
		Assert.Equal(new[] { 80, 80 }, new[] { user.myinfo.coin, World.Player.Coin });
		Assert.True(box.ExitButton.activeSelf);

		// X with every box open closes the popup and sends one random_box_result per box with
		// coins used, item and open count 3.
		box.OnPressXButton();
		Engine.RunFrame();
		Assert.True(box == null);
		var results = AppsFlyer.SentEvents.Where(e => e.Key == "random_box_result").Select(e => e.Value).ToList();
		Assert.Equal(new[] { "0/1/3", "0/16/3", "50/7/3" }, results.Select(v => v["used_coin"] + "/" + v["item_id"] + "/" + v["open_box_count"]));
		World.NoScriptExceptions();
	}

	[Fact]
	public void OfflineAFreeCoinBoxBecomesALifeAndABoughtBoxAsksForTheNetwork()
	{
		Lobby(100);
		GameHost.Server.Stop();
		try
		{
			// 5.2 s lets the reachability verifier notice that the server has stopped.
			Engine.RunSeconds(5.2f);
			Assert.Equal(InternetReachabilityVerifier.Status.NetNotAvailable, MonoSingleton<IRVManager>.Instance.CurrentNetStatus);
			int life = World.Player.LifeCount;
			PopupGacha box = OpenBox();
			// Offline, the free coin box becomes one life ("x1"), coins stay at 100 and the change
			// is saved to the offline sync file.
			Open(() => box.OnPressSelectButton(0));
			Assert.Equal("x1", box.Rewards1[0].GetComponentInChildren<Text>().text);
			Assert.Equal(new[] { life + 1, 100 }, new[] { World.Player.LifeCount, World.Player.Coin });
			Assert.True(LocalDataManager.IsExistOfflineSyncFile);
			// A bought box needs the server, so it opens PopupConnectionLost.
			box.OnPressGetMoreGiftButton(1);
			Assert.Equal(PopupType.PopupConnectionLost, Popups.CurrentPopupType);
		}
		finally
		{
			GameHost.Server.Start(GlobalSetting.ConfigData.ServerUrl);
		}
		World.NoScriptExceptions();
	}

	// X before any box opens a random free one; then a tapped box is the ad round, then the coin round (short coins: the shop).
	[Fact]
	public void TappedBoxesFollowTheRoundAndXBeforeOpeningGivesAFreeBox()
	{
		StandInUser user = Lobby(10);
		PopupGacha box = OpenBox();
		// X before any box is opened keeps the popup open, opens one box for free and sends
		// random_box_closed_by_x once.
		Open(box.OnPressXButton);
		Assert.True(box != null);
		Assert.Single(AppsFlyer.SentEvents, e => e.Key == "random_box_closed_by_x");
		Assert.Single(box.ObjRewards, o => o.activeSelf);

		int videos = AdNetworkSdk.RewardedVideosShown;
		// The next tapped box is the ad round, so exactly one rewarded video plays.
		Open(() => box.OnPressIdleBox(Closed(box)));
		Assert.Equal(videos + 1, AdNetworkSdk.RewardedVideosShown);
		Assert.Equal(2, box.ObjRewards.Count(o => o.activeSelf));

		int coin = user.myinfo.coin;
		// The coin round with 10 coins, under the price of 50, opens the coin shop and takes no
		// coins.
		box.OnPressIdleBox(Closed(box));
		Assert.Equal(PopupType.PopupCoinShop2, Popups.CurrentPopupType);
		Assert.Equal(coin, user.myinfo.coin);
		World.NoScriptExceptions();
	}

	[Fact]
	public void ClaimShowsAFortuneThenOneRowPerQuest()
	{
		Lobby(0);
		PopupFortuneCookie cookie = (PopupFortuneCookie)Popups.Open(PopupType.PopupFortuneCookie);
		Engine.RunFrame();
		// After Claim, 4.2 s passes before the fortune text is shown.
		cookie.OnPressClaim();
		Engine.RunSeconds(4.2f);
		Assert.True(cookie.fortuneContent.gameObject.activeSelf);
		// fortuneIndex picks the language key, and the shown text must be that key's value, not
		// the raw key.
		Assert.InRange(cookie.fortuneIndex, 1, 50);
		Assert.Equal(World.Table.GetLangValue("Popup_FortuneCookie_Content_" + cookie.fortuneIndex), cookie.fortuneContent.text);
		Assert.DoesNotContain("Popup_", cookie.fortuneContent.text);

		// Three more seconds bring in the quest rows.
		Engine.RunSeconds(3);
		var quests = MonoSingleton<QuestManager>.Instance.m_QuestUserData;
		Assert.Equal(3, quests.Count);
		// Rows are read top to bottom by height, and the expected text is indexed by each quest's
		// 1-based index, so order follows m_QuestUserData.
		var rows = cookie.ObjBaseQuestList.transform.parent.GetComponentsInChildren<ItemsQuestList>().OrderByDescending(r => r.transform.localPosition.y);
		string[] expected = { "Plant 1 tree 0/1 x20", "Collect 3 fruits 0/3 x30", "Grow 1 tree to full size 0/1 x5" };
		Assert.Equal(quests.Select(q => expected[q.index - 1]), rows.Select(r => r.TextDesc.text + " " + r.TextProgress.text + " " + r.TextRewardCount.text));
		Assert.True(cookie.ObjButtonChallenge.activeSelf);
		World.NoScriptExceptions();
	}
}
