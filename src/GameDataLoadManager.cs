using System;
using System.Collections;
using JsonFx.Json;
using UnityEngine;

// Fills ServerDataTable from the server (and caches it) or from the cache, and sends the offline-sync file.
public class GameDataLoadManager : MonoSingleton<GameDataLoadManager>
{
	// Asks the server for the tables and the language rows; done(false) when it can't answer.
	public IEnumerator LoadServerTables(Action<bool> done)
	{
		ResPacketLoadGameTable res = null;
		NetRequestLoadGameTable.Request(delegate(ResPacketLoadGameTable r) { res = r; });
		while (res == null)
		{
			yield return null;
		}
		if (res.IsError())
		{
			done(false);
			yield break;
		}
		ServerDataTable table = MonoSingleton<ServerDataTable>.Instance;
		table.SetTable(res);
		table.SetTableLevel(res);
		table.SetTableMap(res);
		if (res.m_LANGUAGE != null)
		{
			table.LoadLangTable(res.m_LANGUAGE);
			LocalDataManager.SaveFile(false, LocalDataManager.GetLangFileName(GlobalSetting.GetSystemLanguage()), JsonWriter.Serialize(res.m_LANGUAGE));
		}
		// Writes the cache of every table SetTable filled.
		yield return table.LoadTableFromLocalFile();
		Debug.Log("Server tables loaded and cached");
		done(true);
	}

	// The tables and language rows cached by an earlier run.
	public IEnumerator LoadLocalTables()
	{
		ServerDataTable table = MonoSingleton<ServerDataTable>.Instance;
		table.InitTable();
		yield return table.LoadTableFromLocalFile();
		table.LoadLangTableFromLocalFile();
		Debug.Log("Cached tables loaded");
	}

	// The lobby asks again when the start had to use the cache.
	public void RefreshSpecTable()
	{
		StartCoroutine(LoadServerTables(delegate(bool ok) { LobbyManager.WaitingLocalSpecTable = !ok; }));
	}

	// Sends the items earned offline; on success the server's user info replaces ours and the file goes.
	public void ProcessNetworkSyncLocalGameData(Action onComplete)
	{
		LocalDataManager.IsProcessOffileSync = true;
		NetRequestSyncOfflineData.Request(LocalDataManager.GetOfflineSyncItems(), delegate(ResPacketSyncOfflineData res)
		{
			if (!res.IsError() && res.m_SYNC != null && res.m_SYNC.myinfo != null)
			{
				MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_SYNC.myinfo;
				LocalDataManager.DeleteFile(LocalDataManager.FILE_NAME_OFFLINE_SYNC);
			}
			LocalDataManager.IsProcessOffileSync = false;
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
}
