/*
 * Checks network status handling. A verified status on the title screen starts Facebook init.
 * Items granted while offline go to a local sync file and are sent when the server returns, and a
 * rejected sync keeps its file. FB.IsInitialized is set through reflection; the value read at
 * construction is put back in Dispose after each test.
 */
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class NetworkStatusTests : IDisposable
{
	readonly bool facebookInitialized = FB.IsInitialized;

	public void Dispose()
	{
		SetFacebookInitialized(facebookInitialized);
	}

	static InternetReachabilityVerifier Verifier { get { return MonoSingleton<IRVManager>.Instance.internetReachabilityVerifier; } }

	static void SetFacebookInitialized(bool value)
	{
		// Reflection sets the static property's value, passing null as the target.
		typeof(FB).GetProperty("IsInitialized").SetValue(null, value);
	}

	[Fact]
	public void NetVerifiedInTitleInitsFacebook()
	{
		World.Fresh();
		GameHost.Start();
		// With the verifier disabled its status stays pending while start reaches the title.
		Verifier.enabled = false; // still pending when the title shows
		Assert.True(Engine.RunUntil(() => World.Scene == SceneType.Title));
		// Cleared so the later true can only come from this status change.
		SetFacebookInitialized(false);

		Verifier.enabled = true;
		Engine.RunFrame();

		Assert.Equal(InternetReachabilityVerifier.Status.NetVerified, MonoSingleton<IRVManager>.Instance.CurrentNetStatus);
		Assert.Equal(SceneType.Title, World.Scene);
		Assert.True(FB.IsInitialized);
		Assert.True(Engine.RunUntil(() => World.Scene == SceneType.Lobby));
		World.NoScriptExceptions();
	}

	[Fact]
	public void ItemsEarnedWhileTheServerIsDownAreSyncedWhenTheNetComesBack()
	{
		var user = World.Fresh(u => u.myinfo.life = 2);
		World.StartToLobby();
		World.CloseAllPopups();
		IRVManager irv = MonoSingleton<IRVManager>.Instance;
		try
		{
			GameHost.Server.Stop();
			// Stopping the server turns the status to NetNotAvailable.
			Assert.True(Engine.RunUntil(() => irv.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotAvailable));

			World.Player.RewardServerItem(ServerItemIndex.Life, 3, AppEventManager.ItemEarnedBy.CS_Reward);
			Assert.Equal(5, World.Player.LifeCount);
			Assert.True(LocalDataManager.IsExistOfflineSyncFile);
			// The grant applies locally (2 plus 3 is 5) and goes to the sync file, while the
			// server record still holds 2.
			Assert.Equal(2, user.myinfo.life);
		}
		finally
		{
			GameHost.Server.Start(GlobalSetting.ConfigData.ServerUrl);
		}
		SetFacebookInitialized(false);
		user.stars[20] = 3; // won on another device meanwhile: the refresh (a log-in) brings it
		int sent = GameHost.Server.Requests.Count;

		// Waits until the sync file is gone and modal loading has closed.
		Assert.True(Engine.RunUntil(() => !LocalDataManager.IsExistOfflineSyncFile && !MonoSingleton<UIManager>.Instance.IsModalLoading));

		Assert.Equal(InternetReachabilityVerifier.Status.NetVerified, irv.CurrentNetStatus);
		// After the restart the sync is sent first, then the log-in.
		Assert.Equal(new[] { "user/sync_offline", "user/login" }, GameHost.Server.Requests.Skip(sent).ToArray());
		Assert.Equal(5, user.myinfo.life);
		Assert.Equal(5, World.Player.LifeCount);
		Assert.False(LocalDataManager.IsProcessOffileSync);
		Assert.Equal(3, World.Player.GetLevelStarPoint(20));
		Assert.False(FB.IsInitialized); // only the title inits Facebook
		World.NoScriptExceptions();
	}

	[Fact]
	public void ARejectedSyncKeepsTheFileAndTheNextOneSendsEveryItem()
	{
		var user = World.Fresh();
		World.StartToLobby();
		int coin = user.myinfo.coin;
		LocalDataManager.AddOfflineSyncItem((int)ServerItemIndex.Coin, 50);
		string key = user.signed_key;
		// A changed signed key makes the server reject the sync.
		user.signed_key = "changed";
		bool done = false;

		MonoSingleton<GameDataLoadManager>.Instance.ProcessNetworkSyncLocalGameData(() => done = true);
		Assert.True(LocalDataManager.IsProcessOffileSync);
		Assert.True(Engine.RunUntil(() => done));
		Assert.True(LocalDataManager.IsExistOfflineSyncFile);
		Assert.False(LocalDataManager.IsProcessOffileSync);
		// The rejected sync keeps the file and clears the in-progress flag; the server's coins do
		// not change.
		Assert.Equal(coin, user.myinfo.coin);

		user.signed_key = key;
		LocalDataManager.AddOfflineSyncItem((int)ServerItemIndex.Coin, 25);
		done = false;
		MonoSingleton<GameDataLoadManager>.Instance.ProcessNetworkSyncLocalGameData(() => done = true);
		Assert.True(Engine.RunUntil(() => done));
		Assert.False(LocalDataManager.IsExistOfflineSyncFile);
		// The kept 50 plus the new 25 reach the server together: 75.
		Assert.Equal(coin + 75, user.myinfo.coin);
		Assert.Equal(coin + 75, World.Player.Coin);
		World.NoScriptExceptions();
	}
}
