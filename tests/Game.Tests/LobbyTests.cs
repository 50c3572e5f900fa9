// Lobby jobs: entry, episode navigation, stage-clear effect, icon layout, coming-soon clouds, witch, push popups.
using System.Collections;
using System.Linq;
using System.Reflection;
using FacebookPopup;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers read the live lobby through World.Lobby, so they hold nothing of their own and stay
/// valid after Reenter; the internal ones are shared with other test classes.
/// </summary>
public class LobbyTests
{
	static LobbyManager L { get { return World.Lobby; } }

	/// <summary>
	/// The index is the ball's place on the current episode map, not its level: on episode 2,
	/// Ball(0) shows 46.
	/// </summary>
	static UILevelBallButton Ball(int i) { return L.GetLevelBall(i); }

	static int Stars(int i) { return Ball(i).ImageStarObjects.Count(s => s.gameObject.activeSelf); }

	/// <summary>
	/// Single throws unless exactly one child's name starts with ProfileFrameUser.
	/// </summary>
	internal static Transform Profile() { return L.PositionProfileParent.Cast<Transform>().Single(t => t.name.StartsWith("ProfileFrameUser")); }

	// The profile sits 43 above its ball and bobs 10 up from there.
	internal static void AssertProfileOn(int i)
	{
		// x must match exactly, and y may range over 43..53 to allow the bob.
		Vector3 d = Profile().localPosition - Ball(i).transform.localPosition;
		Assert.True(d.x == 0 && d.y >= 43 && d.y <= 53, "profile off ball " + i + " by " + d);
	}

	// Leaving and entering the lobby again, as after a game.
	internal static void Reenter()
	{
		World.CloseAllPopups();
		// Toggling the lobby object off and on reruns its enable logic; five frames let it settle.
		L.gameObject.SetActive(false);
		L.gameObject.SetActive(true);
		Engine.RunFrames(5);
	}

	static void Navigate(int episode, int normalizedPos = 0)
	{
		L.OnNavigationEpisodeButton(episode, normalizedPos);
		// Waits until the requested episode is current and done loading, then three more frames
		// for the map layout.
		Assert.True(Engine.RunUntil(() => L.CurrentEpisodeMapNo == episode && !L.IsLoadingEpisode, 300));
		Engine.RunFrames(3);
	}

	[Fact]
	public void EntryShowsBallsStarsFriendsProfileIconsAndTheCSRewardNotice()
	{
		// A notice text on the user makes entry open the CS reward popup.
		World.Fresh(u => u.myinfo.notice.n_txt = "Sorry for the trouble");
		World.StartToLobby();

		Assert.Equal(1, L.CurrentEpisodeMapNo);
		// 46 slots are probed and 45 balls exist: episode 1 holds levels 1 to 45, so index 45 is
		// empty.
		Assert.Equal(45, Enumerable.Range(0, 46).Count(i => Ball(i) != null));
		Assert.Equal("12", Ball(11).TextLevelNumber.text);
		Assert.False(Ball(11).ObjLock.activeSelf);
		// A fresh user is at level 12: ball 11 is open, ball 12 locked.
		Assert.True(Ball(12).ObjLock.activeSelf);
		// Levels 1, 2, 3, 10 and 12 show 3, 3, 2, 1 and 0 stars.
		Assert.Equal(new[] { 3, 3, 2, 1, 0 }, new[] { 0, 1, 2, 9, 11 }.Select(Stars));
		// Friends at levels 5, 9, 12 and the lovely friend at 7, beside their balls.
		Assert.Equal(new[] { 4, 8, 11, 6 }.Select(i => Ball(i).transform.localPosition + new Vector3(59, -56, 0)),
			L.PositionProfileParent.GetComponentsInChildren<UILobbyProfileFrame>().Where(f => f.name.StartsWith("ProfileFrameFriend")).Select(f => f.transform.localPosition));
		AssertProfileOn(11);
		// The map scrolls so the current ball's x lands at the content origin.
		Assert.Equal(-Ball(11).transform.localPosition.x, L.mapScrollContent.anchoredPosition.x);
		Assert.True(L.listLobbyIcons[(int)LobbyIconType.SweetGarden].activeSelf);
		Assert.False(L.listLobbyIcons[(int)LobbyIconType.ChristmasEvent].activeSelf);
		Assert.False(L.listLobbyIcons[(int)LobbyIconType.DailyBonusLevel].activeSelf);
		// The notice closes the other entry popups and opens alone.
		Assert.Equal(new[] { "PopupCSReward" }, GameHost.OpenPopups());
		Assert.Equal("Sorry for the trouble", World.Popup<PopupCSReward>().TextMessage.text);
		World.NoScriptExceptions();
	}

	[Fact]
	public void NavigationLoadsResourceBundleExtraStageAndDefaultMaps()
	{
		World.Fresh();
		World.StartToLobby();
		World.CloseAllPopups();
		int lockedEpisode = ServerDataTable.LockedEpisodeNum;
		// Static, so it is set to 5 for the navigation below and restored in finally.
		ServerDataTable.LockedEpisodeNum = 5;
		try
		{
			Navigate(2, 1);
			Assert.Equal("Episode_2", L.ObjEpisodeMap.name);
			Assert.Equal("46", Ball(0).TextLevelNumber.text);
			Assert.True(Ball(0).ObjLock.activeSelf);
			Assert.False(Profile().gameObject.activeSelf);
			// -(2990 - 720) / 2 = -1135 is where normalized position 1 leaves the scroll.
			Assert.Equal(-(2990 - 720) / 2f, L.mapScrollContent.anchoredPosition.x);

			// Episode 4 is bundle ep_8, with its own level-ball text (the first ball at y 0, not episode 2's).
			Navigate(4);
			Assert.Equal("Episode_8", L.ObjEpisodeMap.name);
			Assert.Equal(new Vector3(-1400, 0, 0), Ball(0).transform.localPosition);
			Assert.Equal("136", Ball(0).TextLevelNumber.text);

			Navigate(LobbyManager.EXTRA_STAGE_EPISODE);
			// The extra stage map restarts ball numbering at 1 and narrows the content to 1520.
			Assert.Equal("Episode_10010", L.ObjEpisodeMap.name);
			Assert.Equal(new Vector3(760, -26, 0), L.ObjEpisodeMap.transform.localPosition);
			Assert.Equal(1520, L.mapScrollContent.sizeDelta.x);
			Assert.Equal("1", Ball(0).TextLevelNumber.text);

			// Episode 5's bundle (ep_9) is not on the server: the default map, episode 2's.
			BundleManager.instance.UnloadAssetBundle("ep_9");
			((IDictionary)typeof(Engine).GetField("bundles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Remove("ep_9");
			Navigate(5);
			Assert.Equal("Episode_2", L.ObjEpisodeMap.name);
			// Level 181 on episode 5, laid out on episode 2's map with the first ball at y 101.
			Assert.Equal("181", Ball(0).TextLevelNumber.text);
			Assert.Equal(new Vector3(-1400, 101, 0), Ball(0).transform.localPosition);
			Assert.False(BundleManager.instance.IsBundleLoaded("ep_9"));

			Navigate(1);
			// Back on episode 1 the hidden profile shows again on level 12's ball.
			AssertProfileOn(11);
			Assert.True(Profile().gameObject.activeSelf);
		}
		finally
		{
			ServerDataTable.LockedEpisodeNum = lockedEpisode;
		}
		World.NoScriptExceptions();
	}

	[Fact]
	public void StageClearShowsStarsMovesProfileAndOpensNextStartPopupOrComingSoonWhenLocked()
	{
		// Back from clearing level 12 with two stars (the Christmas tutorial already seen).
		World.Fresh(u => { u.myinfo.level = 13; u.stars[12] = 2; u.user_tutorial_yn = "y"; });
		World.StartToLobby();
		try
		{
			MapData.main.gid = 12;
			// Setting the flag before Reenter makes entry play the stage-clear effect for gid 12.
			LobbyManager.WaitStageClearLobbyEffect = true;
			Reenter();
			// Entry consumes the flag; stars stay 0 and the profile stays on ball 11 until the
			// move plays.
			Assert.False(LobbyManager.WaitStageClearLobbyEffect);
			Assert.True(L.IsNextStageMovingEvent);
			Assert.Equal(0, Stars(11));
			AssertProfileOn(11);

			// After five seconds the stars show, the profile is on ball 12 and the start popup is
			// open for level 13.
			Engine.RunSeconds(5);
			Assert.False(L.IsNextStageMovingEvent);
			Assert.Equal(2, Stars(11));
			AssertProfileOn(12);
			Assert.Equal(PopupType.PopupGameStart, MonoSingleton<PopupManager>.Instance.CurrentPopupType);
			Assert.Equal("13", World.Popup<PopupGameStart>().textLevel.text);

			// Level 120 is the last the server opens (episode 3, stage 2): level 121 is coming soon.
			World.Player.myInfo.level = 121;
			MapData.main.gid = 120;
			LobbyManager.WaitStageClearLobbyEffect = true;
			Reenter();
			Engine.RunSeconds(3);
			Assert.Equal(3, L.CurrentEpisodeMapNo);
			Assert.Equal(PopupType.PopupComingSoon, MonoSingleton<PopupManager>.Instance.CurrentPopupType);
			Assert.Null(World.Popup<PopupGameStart>());
			AssertProfileOn(29);	// on 120, the ball before the locked level
			Assert.False(L.IsNextStageMovingEvent);
		}
		finally
		{
			// The flag is static, so it is cleared even if an assertion failed.
			LobbyManager.WaitStageClearLobbyEffect = false;
		}
		World.NoScriptExceptions();
	}

	[Fact]
	public void IconsFollowTheLocationTableAndTheFirstActivePriorityIconGetsTheNotice()
	{
		// A one-time payer gets the cohort sale, the first icon of the UX test's priority list.
		World.Fresh(u => u.myinfo.pay_cnt = 1);
		World.StartToLobby();
		LobbyIcon[] icons = L.listLobbyIcons.Select(g => g.GetComponent<LobbyIcon>()).ToArray();
		LobbyIcon cohort = icons[(int)LobbyIconType.CohortSale], garden = icons[(int)LobbyIconType.SweetGarden];
		Assert.True(cohort.gameObject.activeSelf && garden.gameObject.activeSelf);
		// Only the cohort icon shows the notice, though the garden is active as well.
		Assert.Equal(new[] { cohort }, icons.Where(i => i.ObjNotice.activeSelf));

		// The table swaps the rows: icons 1-8 go to the bottom in reverse order, 9-16 to the side in order.
		var table = World.Table.m_dicTableIconLocation;
		for (int iid = 1; iid <= 16; iid++)
		{
			// Location 1 is the bottom row and 0 the side. Priority orders icons within a row: iid
			// 1 gets 7 and iid 8 gets 0, so the bottom order is reversed. Icon list index i is iid
			// i+1.
			table[iid] = new PacketDataSpecIconLocation { iid = iid, location = iid <= 8 ? 1 : 0, priority = iid <= 8 ? 8 - iid : iid - 9 };
		}
		// With the cohort sale off, the notice passes to the next priority icon, the garden.
		MonoSingleton<ContentsEventManager>.Instance.isOnCohortSale = false;
		Reenter();
		Assert.Equal(Enumerable.Range(0, 8).Reverse().Select(i => L.listLobbyIcons[i].transform), L.BottomIconLocation.Cast<Transform>());
		Assert.Equal(Enumerable.Range(8, 8).Select(i => L.listLobbyIcons[i].transform), L.SideIconLocation.Cast<Transform>().Take(8));
		Assert.False(cohort.gameObject.activeSelf);
		Assert.Equal(new[] { garden }, icons.Where(i => i.ObjNotice.activeSelf));
		Assert.True(garden.AnimatorIcon.GetBool("Notice"));
		World.NoScriptExceptions();
	}

	[Fact]
	public void WithTheUXTestOffNoBadgeShowsAndTheStepSpinPopupOpensOnceADay()
	{
		World.Fresh();
		JObject ux = GameHost.Server.Tables["m_SPEC_OPTION"].Cast<JObject>().First(r => (string)r["option_id"] == "ENABLE_LOBBY_ICON_UX_TEST");
		// Edits the shared option row in place; finally puts the value back.
		ux["option_value"] = "0";
		try
		{
			World.StartToLobby();
		}
		finally
		{
			ux["option_value"] = "1";
		}
		Assert.DoesNotContain(L.listLobbyIcons, g => g.GetComponent<LobbyIcon>().ObjNotice.activeSelf);
		Assert.Contains("PopupEventStepSpinReward", GameHost.OpenPopups());
		Reenter();
		// Reentering does not open the step spin reward popup again.
		Assert.DoesNotContain("PopupEventStepSpinReward", GameHost.OpenPopups());
		World.NoScriptExceptions();
	}

	[Fact]
	public void ComingSoonCloudsFollowTheLockedStageAndTheButtonOpensComingSoon()
	{
		// Level 100 plays episode 3, the server's last (stage 2 open).
		World.Fresh(u => { u.myinfo.level = 100; u.user_tutorial_yn = "y"; });
		World.StartToLobby();
		GameObject[] clouds = L.ComingSoonCloud;
		// Stage 2 open: cloud 1 shows, cloud 0 does not, and the button sits on cloud 1.
		Assert.False(clouds[0].activeSelf);
		Assert.True(clouds[1].activeSelf);
		Assert.Equal(clouds[1].transform.localPosition, L.ButtonComingSoon.transform.localPosition);
		World.CloseAllPopups();
		L.OnPressButtonComingSoon();
		Assert.Equal(new[] { "PopupComingSoon" }, GameHost.OpenPopups());

		int lockedStage = ServerDataTable.LockedStageNum;
		try
		{
			ServerDataTable.LockedStageNum = 1;
			Reenter();
			// With stage 1 locked both clouds show and the button moves onto cloud 0.
			Assert.True(clouds[0].activeSelf && clouds[1].activeSelf && L.ButtonComingSoon.activeSelf);
			Assert.Equal(clouds[0].transform.localPosition, L.ButtonComingSoon.transform.localPosition);

			ServerDataTable.LockedStageNum = 3;
			Reenter();
			// Stage 3 is past the open stages, so no cloud and no button.
			Assert.False(clouds[0].activeSelf || clouds[1].activeSelf || L.ButtonComingSoon.activeSelf);

			ServerDataTable.LockedStageNum = 1;
			Navigate(2);
			// Episode 2 is not the locked episode, so no clouds show there.
			Assert.False(clouds[0].activeSelf || clouds[1].activeSelf);
			// Back on the locked episode the button shows again.
			Navigate(3);
			Assert.True(L.ButtonComingSoon.activeSelf);
		}
		finally
		{
			ServerDataTable.LockedStageNum = lockedStage;
		}
		World.NoScriptExceptions();
	}

	[Fact]
	public void StoryTellingWitchOpensTheMessageWhenTheMapScrollEnds()
	{
		World.Fresh();
		World.StartToLobby();
		World.CloseAllPopups();
		L.StartLobbyMapStoryTellingWitch();
		Assert.True(L.IsDoingStoryTelling);
		Engine.RunSeconds(3f);
		// The witch keeps the story running through 3 seconds without any popup.
		Assert.True(L.IsDoingStoryTelling);
		Assert.Empty(GameHost.OpenPopups());

		Engine.RunSeconds(0.2f);
		Assert.False(L.IsDoingStoryTelling);
		// It ends within the next 0.2 seconds, with the scroll at x 600 and the message popup
		// open.
		Assert.Equal(600, L.mapScrollContent.localPosition.x);
		Assert.Equal(new[] { "PopupStoryTellingMessage" }, GameHost.OpenPopups());
		Engine.RunSeconds(0.5f);
		// The witch animation object is gone half a second later.
		Assert.Null(GameObject.Find("LobbyMapWitchAnimation(Clone)"));
		World.NoScriptExceptions();
	}

	[Theory]
	[InlineData(PushCustomPopupType.OneMoreBetterBuyCoin, 2, "PopupSecretSale")]
	[InlineData(PushCustomPopupType.BoosterPack, 7, "PopupBoosterPack2")]
	[InlineData(PushCustomPopupType.BoosterPack, 10, null)]
	[InlineData(PushCustomPopupType.ShopCoin2, 0, "PopupCoinShop2")]
	public void PushRequestOpensItsPopupOnLobbyEntryAndIsCleared(PushCustomPopupType type, int item, string popup)
	{
		LobbyManager.WaitingLocalSpecTable = false;	// left set by an offline start
		PushCustomDataManager push = Singleton<PushCustomDataManager>.Instance;
		push.pushPopupType = type;
		// Push data is set before the start, so lobby entry consumes it.
		push.pushCustomData = new PushCustomDatas { type = (int)type, item = item };
		World.Fresh();
		World.StartToLobby();

		// Booster pack item 7 opens the second booster pack popup; item 10 opens nothing.
		Assert.Equal(popup == null ? new string[0] : new[] { popup }, GameHost.OpenPopups());
		// The push type is cleared on entry, whether or not a popup opened.
		Assert.Equal(PushCustomPopupType.None, push.pushPopupType);
		if (type == PushCustomPopupType.OneMoreBetterBuyCoin)
		{
			Assert.Equal("$4.99", World.Popup<PopupShopSalesCoinByPush>().textPrice.text);
		}
		else if (popup != null && type == PushCustomPopupType.BoosterPack)
		{
			PopupBoosterPack pack = World.Popup<PopupBoosterPack>();
			Assert.Equal("100", pack.textPrice.text);
			Assert.True(pack.objPushMark.activeSelf);
		}
		World.NoScriptExceptions();
	}
}
