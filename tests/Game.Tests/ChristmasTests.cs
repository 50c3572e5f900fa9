using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChristmasTests
{
	static PopupManager Popups { get { return MonoSingleton<PopupManager>.Instance; } }

	// Level 40 makes the Christmas event (idx 2, level above 35) the current season event.
	static StandInUser EventPlayer(Action<StandInUser> shape)
	{
		StandInUser user = World.Fresh(u => { u.myinfo.level = 40; u.myinfo.coin = 1000; shape(u); });
		World.StartToLobby();
		World.CloseAllPopups();
		Assert.Equal(2, World.Table.GetCurrentSeaonEventDataIndex());
		return user;
	}

	/// <summary>
	/// Shorthand for one decoration entry in the user's list.
	/// </summary>
	static Deco D(int did, int scoreType) { return new Deco { did = did, score_type = scoreType }; }

	[Fact]
	public void TreeShowsDecorationsProgressMilestonesAndTheUnlockedBox()
	{
		EventPlayer(u =>
		{
			u.myinfo.deco_score = 25;
			u.user_deco_list = new List<Deco> { D(3, 1), D(5, 1), D(0, 0), D(0, 0), D(6, 0), D(0, 0), D(0, 0), D(0, 0) };
		});
		// Enters the tree scene the way a player does, through the lobby icon. The scene change is
		// awaited before the scene is read.
		World.Lobby.listLobbyIcons[(int)LobbyIconType.ChristmasEvent].GetComponent<LobbyIconChristmasEvent>().OnPressButton();
		Assert.True(Engine.RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentScene is SceneChristmasTree));
		Engine.RunFrames(3);
		SceneChristmasTree scene = (SceneChristmasTree)MonoSingleton<SceneControlManager>.Instance.CurrentScene;
		scene.Refresh();	// a second refresh replaces, never stacks, the decorations
		Engine.RunFrame();

		Image[] slots = scene.decoObjs.Select(o => o.GetComponent<Image>()).ToArray();
		// The counts, enabled flags and sprite names are what this list of eight entries must
		// produce in the first five slots.
		Assert.Equal(new[] { 2, 1, 0, 0, 1 }, scene.decoObjs.Take(5).Select(o => o.transform.childCount));
		Assert.Equal(new[] { false, true, true, true, false }, slots.Take(5).Select(i => i.enabled));
		Assert.Equal(new[] { "ChristmasDeco_5", "Sock_1", "Sock_0" }, slots.Skip(1).Take(3).Select(i => i.sprite.name));
		Assert.Equal("DecoEffectGood(Clone)", scene.decoObjs[1].transform.GetChild(0).name);	// score_type 1

		// Score 25 against milestones 10, 20 and 40 fills the slider to 25 / 40 = 0.625. Two
		// milestones are reached, so box sprite 1 shows. Only the highest reached milestone, 20,
		// is white.
		Assert.Equal(new[] { -100f, 0f, 200f }, scene.rewardMileStones.Select(m => m.transform.localPosition.x));
		Assert.Equal(new[] { "10", "20", "40" }, scene.rewardMileStoneTexts.Select(t => t.text));
		Assert.Equal(0.625f, scene.sliderDecoCount.value);
		Assert.Same(scene.rewardBoxSprite[1], scene.rewardBoxImage.sprite);
		Assert.Equal(new[] { Color.gray, Color.white, Color.gray }, scene.rewardMileStoneTexts.Select(t => t.color));
		scene.OnPressButtonRewardBox();
		// The box popup names the score of the box that is open, 20 here.
		Assert.Equal("20", World.Popup<PopupChristmasRewardBox>().TextOpenScore.text);
		World.CloseAllPopups();

		// The score is read every frame: past the last milestone the slider stops at 1; below the first no box opens.
		World.Player.myInfo.deco_score = 60;
		// A frame must pass before the scene reads the new score. At 60 the slider would be 1.5,
		// and it stops at 1; with all three milestones reached, sprite 2 shows.
		Engine.RunFrame();
		Assert.Equal(1f, scene.sliderDecoCount.value);
		Assert.Same(scene.rewardBoxSprite[2], scene.rewardBoxImage.sprite);
		World.Player.myInfo.deco_score = 5;
		Engine.RunFrame();
		Assert.Equal(0, scene.currentBoxIndex);
		Assert.False(scene.rewardBoxImage.gameObject.activeSelf);
		scene.OnPressButtonRewardBox();
		// Below the first milestone the button opens no popup at all.
		Assert.Equal(PopupType.PopupNone, Popups.CurrentPopupType);
		// Fails if any game script threw while the test ran.
		World.NoScriptExceptions();
	}

	static PopupChristmasEventSpin OpenSpin(int spinCount)
	{
		// spinCount is static and carries over between popups, so it is set before Open builds the
		// popup. One frame lets the popup set itself up.
		PopupChristmasEventSpin.spinCount = spinCount;
		PopupChristmasEventSpin spin = (PopupChristmasEventSpin)Popups.Open(PopupType.PopupChristmasEventSpin);
		Engine.RunFrame();
		return spin;
	}

	[Fact]
	public void TooFewCoinsOpenThePackOfferAndAFailedSpinConnectionLost()
	{
		StandInUser user = EventPlayer(u => u.myinfo.coin = 19);
		// The request count is taken first, so the test can show that a spin the player cannot
		// afford never reaches the server.
		int requests = GameHost.Server.Requests.Count;
		PopupChristmasEventSpin spin = OpenSpin(1);
		spin.OnPressSpin();
		Assert.Equal(PopupType.PopupSeasonEventPack, Popups.CurrentPopupType);
		Assert.True(World.Popup<PopupSeasonEventPack>().ObjPacks[0].activeSelf);
		Assert.Equal(requests, GameHost.Server.Requests.Count);
		World.CloseAllPopups();

		// Sets the client's coins and the server's user record to the same 1000.
		World.Player.SetCoin(user.myinfo.coin = 1000);
		spin = OpenSpin(1);
		// The server is restarted in finally, so a failed assert still leaves it running for the
		// other tests.
		GameHost.Server.Stop();
		try
		{
			spin.OnPressSpin();
			Assert.True(Engine.RunUntil(() => Popups.CurrentPopupType == PopupType.PopupConnectionLost, 30));
		}
		finally
		{
			GameHost.Server.Start(GlobalSetting.ConfigData.ServerUrl);
		}
		// Unity null semantics: the spin popup is still alive after the failure, and its close
		// button is usable.
		Assert.True(spin != null);
		Assert.True(spin.closeButton.activeSelf);
		// A failed spin charges nothing and does not advance spinCount.
		Assert.Equal(1000, World.Player.Coin);
		Assert.Equal(1, PopupChristmasEventSpin.spinCount);
		// With the server back, the same popup spins again.
		Popups.Close();
		spin.OnPressSpin();
		// The retry charges the price of the first spin, 1000 - 20 = 980.
		Assert.True(Engine.RunUntil(() => World.Player.Coin == 980, 300));
		World.NoScriptExceptions();
	}

	// The server charges the price of the user's tier row (1-based); spin number multiple_10_count is x10, then the count wraps to 1.
	[Theory]
	// The seed fixes the server's draw; a slot is 45 degrees, from 12.25.
	[InlineData(1, 1, 20, 2, 2, 1, 57.25f)]
	[InlineData(1, 5, 80, 10, 1, 8, 327.25f)]
	[InlineData(3, 4, 250, 10, 1, 2, 282.25f)]
	[InlineData(2, 4, 40, 2, 5, 3, 102.25f)]
	public void SpinChargesTheTierPriceStopsTheWheelAndShowsTheCoupons(int tier, int spinCount, int price, int multiple, int nextSpinCount, int seed, float angle)
	{
		StandInUser user = EventPlayer(u => u.event_tier = tier);
		PopupChristmasEventSpin spin = OpenSpin(spinCount);
		// The seed is set after the popup opens and before the spin, so only the server's draw
		// uses it.
		GameHost.Server.Random = new System.Random(seed);
		Assert.Equal(price.ToString(), spin.coinText.text);
		Assert.Same(multiple == 10 ? spin.bodyBgSpriteTenTimes : spin.bodyBgSpriteTwice, spin.bodyBgImage.sprite);
		int coin = user.myinfo.coin, coupon = user.myinfo.coupon;
		spin.OnPressSpin();
		// Gives the wheel 5.2 seconds of engine time to stop before its angle is read.
		Engine.RunSeconds(5.2f);
		Assert.Equal(coin - price, user.myinfo.coin);
		int won = user.myinfo.coupon - coupon;
		// The coupons won, divided by the multiple, give the slot's value, and its index in the
		// server's spin_slots gives the slot. For example, slot 7 gives 7 * 45 + 12.25 = 327.25.
		int slot = ((JArray)GameHost.Server.Events[0]["spin_slots"]).Values<int>().ToList().IndexOf(won / multiple);
		Assert.Equal(slot * 45f + 12.25f, angle);
		Assert.Equal(angle, spin.rouletteBody.transform.localEulerAngles.z, 2);	// the wheel stopped on the drawn slot
		Assert.True(Engine.RunUntil(() => World.Popup<PopupRewardItems>() != null, 30));
		// The spin popup is destroyed once the reward popup shows, so it compares equal to null.
		Assert.True(spin == null);
		// The client's coins and coupons must match the server's record after the spin.
		Assert.Equal(new[] { user.myinfo.coupon, user.myinfo.coin }, new[] { World.Player.Coupon, World.Player.Coin });
		Assert.Equal(won.ToString(), World.Popup<PopupRewardItems>().textCounts[0].text);
		Assert.Equal("x" + multiple, World.Popup<PopupRewardItems>().textMultiple.text);
		Assert.Equal(nextSpinCount, PopupChristmasEventSpin.spinCount);
		World.NoScriptExceptions();
	}
}
