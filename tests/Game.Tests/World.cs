// Shared test helpers: a fresh world for each test, driven through the host's scenes and the server stand-in.
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
	// A clean engine, files and a new server user (shaped by the test before the game logs in).
	public static StandInUser Fresh(Action<StandInUser> shape = null)
	{
		GameHost.Setup();
		Engine.DeviceUniqueIdentifier = "test-" + Guid.NewGuid().ToString("N");
		StandInUser user = GameHost.Server.GetOrCreateUser(Engine.DeviceUniqueIdentifier);
		user.extra_info["is_tree_tutorial"] = 1;
		if (shape != null)
		{
			shape(user);
		}
		return user;
	}

	// FirstLoad -> Title -> Lobby, then the lobby's entry pass.
	public static void StartToLobby()
	{
		GameHost.Start();
		Assert.True(Engine.RunUntil(() => Scene == SceneType.Lobby && UnityEngine.Object.FindObjectOfType<LobbyManager>() != null && Lobby.GetLevelBall(0) != null));
		Engine.RunFrames(5);
	}

	public static SceneType Scene { get { return MonoSingleton<SceneControlManager>.Instance.CurrentSceneType; } }

	public static LobbyManager Lobby { get { return MonoSingleton<LobbyManager>.Instance; } }

	public static PlayerDataManager Player { get { return MonoSingleton<PlayerDataManager>.Instance; } }

	public static ServerDataTable Table { get { return MonoSingleton<ServerDataTable>.Instance; } }

	public static T Popup<T>() where T : Popup
	{
		return MonoSingleton<PopupManager>.Instance.popupLayer.GetComponentsInChildren<T>(true).LastOrDefault();
	}

	public static void CloseAllPopups()
	{
		MonoSingleton<PopupManager>.Instance.CloseAllPopup(false);
		Engine.RunFrames(2);
	}

	public static void NoScriptExceptions()
	{
		Assert.Empty(Engine.Exceptions);
	}
}
