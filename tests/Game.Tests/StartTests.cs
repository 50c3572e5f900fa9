/*
 * Runs the start flow to the lobby twice, first online, checking login, coin and the table cache
 * file, then with the server stopped, checking that coin and tables come back from that cache.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartGoesFromFirstLoadThroughTitleToLobbyLoggedInWithTablesCached()
	{
		World.Fresh(u => u.myinfo.coin = 777);
		World.StartToLobby();

		Assert.True(SceneTitle.IsGameServerLogined);
		Assert.Equal(777, World.Player.Coin);
		Assert.NotEmpty(World.Table.m_dicTableTree);
		Assert.True(File.Exists(Path.Combine(GameHost.DataPath, LocalDataManager.FILE_NAME_TABLE_SPEC_TREE)));
		World.NoScriptExceptions();

		// A second start with the server down comes up from the cache.
		string dataPath = GameHost.DataPath;
		GameHost.Server.Stop();
		try
		{
			// Reusing the first run's data path lets this start find the cached file.
			GameHost.Setup(dataPath, true);
			GameHost.Server.Stop();
			// Clearing makes the later NotEmpty check prove the tables were reloaded.
			World.Table.m_dicTableTree.Clear();
			World.StartToLobby();
			Assert.False(SceneTitle.IsGameServerLogined);
			Assert.Equal(777, World.Player.Coin);
			Assert.NotEmpty(World.Table.m_dicTableTree);
		}
		finally
		{
			GameHost.Server.Start(GlobalSetting.ConfigData.ServerUrl);
		}
	}
}
