/*
 * Reads and writes JSON files in Unity's persistent data folder. File names come from the
 * constants here and from GetLangFileName. GetFileContents returns null for a missing file instead
 * of throwing. The offline-sync file grows through a read-modify-write in AddOfflineSyncItem and
 * is read back whole by GetOfflineSyncItems. IsExistOfflineSyncFile tells whether anything is
 * waiting.
 */
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using UnityEngine;

// Files under Application.persistentDataPath: the cached server tables, the language rows and the
// items earned offline that wait to be sent to the server.
public static class LocalDataManager
{
	/// <summary>
	/// Names are relative, and GetPath places each one under persistentDataPath.
	/// </summary>
	public static readonly string FILE_NAME_TABLE_TUTORIAL = "table_tutorial.json";
	public static readonly string FILE_NAME_TABLE_SPEC_COIN = "table_spec_coin.json";
	public static readonly string FILE_NAME_TABLE_SPEC_ITEM = "table_spec_item.json";
	public static readonly string FILE_NAME_TABLE_OPTION = "table_option.json";
	public static readonly string FILE_NAME_TABLE_OPEN_GRAPH = "table_open_graph.json";
	public static readonly string FILE_NAME_TABLE_DAILY_ITEM = "table_daily_item.json";
	public static readonly string FILE_NAME_TABLE_SUBSCRIPTION = "table_subscription.json";
	public static readonly string FILE_NAME_TABLE_PACKAGE = "table_package.json";
	public static readonly string FILE_NAME_TABLE_QUEST = "table_quest.json";
	public static readonly string FILE_NAME_TABLE_SPEC_TREE = "table_spec_tree.json";
	public static readonly string FILE_NAME_TABLE_SPEC_DAILY_BONUS_LEVEL_REWARD = "table_spec_daily_bonus_level_reward.json";
	public static readonly string FILE_NAME_TABLE_SPEC_STEP_SPIN_REWARD = "table_spec_step_spin_reward.json";
	public static readonly string FILE_NAME_TABLE_SPEC_LEAGUE_REWARD = "table_spec_league_reward.json";
	public static readonly string FILE_NAME_TABLE_SPEC_ICON_LOCATION = "table_spec_icon_location.json";
	public static readonly string FILE_NAME_TABLE_LEVEL_DATA = "table_level_data.json";
	public static readonly string FILE_NAME_TABLE_MAP_DATA = "table_map_data.json";
	/// <summary>
	/// The only file that this class both writes and parses itself.
	/// </summary>
	public static readonly string FILE_NAME_OFFLINE_SYNC = "offline_sync.json";

	// True while GameDataLoadManager sends the offline-sync file.
	public static bool IsProcessOffileSync { get; set; }

	/// <summary>
	/// Checks only that the file exists. An empty or unreadable file still counts as present.
	/// </summary>
	public static bool IsExistOfflineSyncFile
	{
		get { return File.Exists(GetPath(FILE_NAME_OFFLINE_SYNC)); }
	}

	private static string GetPath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	// isEncrypted: every caller passes false, and the files are written as plain text.
	public static string GetFileContents(string fileName, bool isEncrypted)
	{
		string path = GetPath(fileName);
		// A missing file gives null. Other I/O errors still throw.
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	public static void SaveFile(bool isEncrypted, string fileName, string contents)
	{
		// Replaces the whole file, creating it if needed.
		File.WriteAllText(GetPath(fileName), contents);
	}

	public static void DeleteFile(string fileName)
	{
		// File.Delete does not throw when the file is missing.
		File.Delete(GetPath(fileName));
	}

	public static string GetLangFileName(SystemLanguage lang)
	{
		// The language code from ServerDataTable goes between the prefix and the extension, giving
		// table_lang_<code>.json.
		return "table_lang_" + ServerDataTable.GetLangCode(lang) + ".json";
	}

	public static string GetLocalEpsidoeTableName()
	{
		return "table_episode.json";
	}

	// Queues an item earned while the server can't be reached.
	public static void AddOfflineSyncItem(int itemIdx, int itemCount)
	{
		// The current items are copied into a list so one more can be added. When the file is
		// missing, the list starts empty.
		List<PacketDataItemList> items = new List<PacketDataItemList>(GetOfflineSyncItems());
		items.Add(new PacketDataItemList { item_idx = itemIdx, item_count = itemCount });
		// The full array is rewritten each time. For example, two queued items plus this one gives
		// a three-element array.
		SaveFile(false, FILE_NAME_OFFLINE_SYNC, JsonWriter.Serialize(items.ToArray()));
	}

	public static PacketDataItemList[] GetOfflineSyncItems()
	{
		// The ?? turns a null result into an empty array, so callers can always iterate.
		return JsonReader.Deserialize<PacketDataItemList[]>(GetFileContents(FILE_NAME_OFFLINE_SYNC, false)) ?? new PacketDataItemList[0];
	}
}
