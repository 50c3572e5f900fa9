// The rules the lobby jobs rest on: which map and ball the entry picks (level, last played level, extra
// stage, server lock) and the stage clear on an episode's first ball.
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyRulesTests
{
	static LobbyManager L { get { return World.Lobby; } }

	// Server lock: episode 3, stage 2, so level 120 is the last open one.
	[Theory]
	// The current level is locked: no ball for it, the map and the profile on the ball before it.
	[InlineData(121, -1, false, 3, 30, 29, 29)]
	[InlineData(92, 90, false, 2, 45, 44, -1)]	// back from level 90: its map, no profile there
	[InlineData(91, 90, false, 3, 30, 0, 0)]	// the current level opens an episode: the current map
	[InlineData(50, 50, true, 10010, 45, 4, -1)]	// back from the extra stage's ball 4
	public void EntryPicksMapAndBallFromLevelLastPlayedAndServerLock(int level, int lastPlayed, bool extra, int map, int balls, int scrollBall, int profileBall)
	{
		World.Fresh(u => { u.myinfo.level = level; u.user_tutorial_yn = "y"; });
		World.StartToLobby();
		World.Player.lastPlayedLevel = lastPlayed;
		World.Player.playingExtraStage = extra;
		World.Player.extraStageLevel = 4;
		LobbyTests.Reenter();

		Assert.Equal(map, L.CurrentEpisodeMapNo);
		Assert.Equal(balls, Enumerable.Range(0, 46).Count(i => L.GetLevelBall(i) != null));
		Assert.Equal(extra ? 1520 : 2990, L.mapScrollContent.sizeDelta.x);
		Assert.Equal(-L.GetLevelBall(scrollBall).transform.localPosition.x, L.mapScrollContent.anchoredPosition.x);
		if (profileBall == -1)
		{
			Assert.False(LobbyTests.Profile().gameObject.activeSelf);
		}
		else
		{
			LobbyTests.AssertProfileOn(profileBall);
		}
		World.NoScriptExceptions();
	}

	[Fact]
	public void StageClearOfAnEpisodesLastLevelOpensTheNextStartPopupAtOnce()
	{
		World.Fresh(u => { u.myinfo.level = 46; u.user_tutorial_yn = "y"; });
		World.StartToLobby();
		try
		{
			MapData.main.gid = 45;
			LobbyManager.WaitStageClearLobbyEffect = true;
			LobbyTests.Reenter();
			Assert.Equal(2, L.CurrentEpisodeMapNo);
			Assert.Equal(PopupType.PopupGameStart, MonoSingleton<PopupManager>.Instance.CurrentPopupType);
			Assert.Equal("46", World.Popup<PopupGameStart>().textLevel.text);
			Engine.RunSeconds(1);
			LobbyTests.AssertProfileOn(0);
			Assert.False(L.IsNextStageMovingEvent);
		}
		finally
		{
			LobbyManager.WaitStageClearLobbyEffect = false;
		}
		World.NoScriptExceptions();
	}
}
