using System.Collections;
using UnityEngine;

// Logs in, loads the tables, the language and the player's data (offline: the cached ones), then the lobby.
public class SceneTitle : SceneClass
{
	public static bool IsGameServerLogined;

	public override IEnumerator OnSceneShow()
	{
		GameDataLoadManager loader = MonoSingleton<GameDataLoadManager>.Instance;
		ResPacketLogin login = null;
		InternetReachabilityVerifier.Status net = MonoSingleton<IRVManager>.Instance.CurrentNetStatus;
		// Not verified yet (pending): the log-in request itself tells.
		if (net == InternetReachabilityVerifier.Status.NetVerified || net == InternetReachabilityVerifier.Status.PendingVerification)
		{
			NetRequestLogin.Request(delegate(ResPacketLogin res) { login = res; });
			while (login == null)
			{
				yield return null;
			}
		}

		bool tablesLoaded = false;
		IsGameServerLogined = login != null && !login.IsError() && login.m_LOGIN != null;
		if (IsGameServerLogined)
		{
			MonoSingleton<PlayerDataManager>.Instance.SetLoginData(login.m_LOGIN);
			yield return loader.LoadServerTables(delegate(bool ok) { tablesLoaded = ok; });
		}
		else
		{
			MonoSingleton<PlayerDataManager>.Instance.LoadLocalData();
		}
		Debug.Log("Title: " + (IsGameServerLogined ? "logged in" : "offline") + ", tables from " + (tablesLoaded ? "the server" : "the cache"));

		if (!tablesLoaded)
		{
			yield return loader.LoadLocalTables();
			// The lobby asks the server again (RefreshSpecTable).
			LobbyManager.WaitingLocalSpecTable = true;
		}
		// The log-in answer's real-time options (forced update, rating levels), once the language rows are in.
		if (IsGameServerLogined)
		{
			MonoSingleton<ServerDataTable>.Instance.UpdateRealTimeOptionTable(login.m_LOGIN.game_info, false);
		}
		MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
	}
}
