/*
 * Checks the server table's language lookups and its real-time option parsing. It covers how
 * language rows become the key map, how the cached language file is picked by device language, and
 * how MIN_VERSION, the rating URL and the rating level options drive the forced update and rating
 * popups. Tests change static state: the update URL, the update flags and the engine's system
 * language. xUnit builds a new instance per test and calls Dispose at its end, which puts these
 * back.
 */
using System;
using System.Linq;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class LanguageAndOptionTests : IDisposable
{
	/// <summary>
	/// Read at construction, before the test changes it, so Dispose can restore it.
	/// </summary>
	readonly string updateUrl = ServerDataTable.UpdateURL;

	public void Dispose()
	{
		ServerDataTable.UpdateURL = updateUrl;
		AppEventManager.m_TempBox.isOpenedUpdatePopup = AppEventManager.m_TempBox.forceUpdate = false;
		Engine.SystemLanguage = SystemLanguage.English;
	}

	static PacketDataLanguageData[] Rows(params string[] keyValue)
	{
		// Arguments pair up as key, value; an odd trailing argument is dropped by the integer
		// division.
		return Enumerable.Range(0, keyValue.Length / 2).Select(i => new PacketDataLanguageData { lang_key = keyValue[2 * i], lang_value = keyValue[2 * i + 1] }).ToArray();
	}

	static PacketDataGameInfoSubSpec Spec(params string[] idValue)
	{
		return new PacketDataGameInfoSubSpec { tail_option = Enumerable.Range(0, idValue.Length / 2).Select(i => new PacketDataOption { option_id = idValue[2 * i], option_value = idValue[2 * i + 1] }).ToArray() };
	}

	[Fact]
	public void ServerLanguageRowsGiveTextWithLineBreaksAndParameters()
	{
		World.Fresh();
		World.StartToLobby();

		Assert.Equal("A new version is out.\nPlease update to keep playing.", World.Table.GetLangValue("INGAME_FORCE_UPDATE_DESC"));
		Assert.Equal("Ann helped you clear a level!", World.Table.GetLangValueParam("Popup_GetHelpClearFB_Description", name: "Ann"));
		// The count replaces the token as it is, with no plural form.
		Assert.Equal("Plant 2 tree", World.Table.GetLangValueParam("Quest_Desc_PlantTree", count: 2));
		World.NoScriptExceptions();
	}

	[Fact]
	public void LangTableSkipsEmptyKeysKeepsTheFirstRowAndReplacesKnownTokens()
	{
		World.Fresh();
		ServerDataTable table = World.Table;
		// The rows are an empty key, key A twice (first with a padded escaped newline) and P with
		// every token, LEVEL twice.
		table.LoadLangTable(Rows("", "none", "A", "  first\\nline \t", "A", "second", "P", "[LEVEL]/[NAME]/[CURRENCY]/[COUNT]/[LEVEL]"));

		// The empty key is skipped and the second A ignored: the first row for a key wins.
		Assert.Equal(new[] { "A", "P" }, table.m_dicTableLang.Keys);
		// The literal backslash-n becomes a newline, and the surrounding spaces and tab are
		// trimmed.
		Assert.Equal("first\nline", table.GetLangValue("A"));
		Assert.Equal("", table.GetLangValue("missing"));
		// LEVEL is replaced at both places, NAME with empty when not passed, COUNT with 2;
		// CURRENCY, never passed, stays as written.
		Assert.Equal("7//[CURRENCY]/2/7", table.GetLangValueParam("P", level: 7, count: 2));
		// An omitted count becomes 0.
		Assert.Equal("7/Ann/[CURRENCY]/0/7", table.GetLangValueParam("P", level: 7, name: "Ann"));
		Assert.Equal("", table.GetLangValueParam("missing", level: 7));
	}

	[Fact]
	public void CachedLangFileFallsBackToEnglishOnlyWhenTheDevicesFileIsMissing()
	{
		World.Fresh();
		ServerDataTable table = World.Table;
		// Only the English file exists while the device language is Korean, so loading falls back
		// to English.
		LocalDataManager.SaveFile(false, LocalDataManager.GetLangFileName(SystemLanguage.English), JsonWriter.Serialize(Rows("K", "english")));
		Engine.SystemLanguage = SystemLanguage.Korean;

		table.LoadLangTableFromLocalFile();
		Assert.Equal("english", table.GetLangValue("K"));

		LocalDataManager.SaveFile(false, LocalDataManager.GetLangFileName(SystemLanguage.Korean), JsonWriter.Serialize(Rows("X", "korean")));
		// Once a Korean file exists it wins, and the table is rebuilt from it alone, so English's
		// K is gone.
		table.LoadLangTableFromLocalFile();
		Assert.Equal("korean", table.GetLangValue("X"));
		Assert.Equal("", table.GetLangValue("K"));
	}

	[Fact]
	public void StartWithMinVersionAboveTheAppOpensTheForcedUpdateWhoseOkGoesToTheStoreAndRatingToItsUrl()
	{
		World.Fresh();
		JObject tables = GameHost.Server.Tables;
		// The tables are deep-cloned, so raising MIN_VERSION one above the app and adding a rating
		// URL change only this start; finally restores the shared original.
		GameHost.Server.Tables = (JObject)tables.DeepClone();
		JArray options = (JArray)GameHost.Server.Tables["m_SPEC_OPTION"];
		options.First(o => (string)o["option_id"] == "MIN_VERSION")["option_value"] = (GlobalSetting.ConfigData.AppVersionNumber + 1).ToString();
		options.Add(new JObject { ["option_id"] = "RATING_STORE_URL", ["option_value"] = "https://rate.example/app" });
		try
		{
			World.StartToLobby();
		}
		finally
		{
			GameHost.Server.Tables = tables;
		}

		Assert.Contains("PopupUpdateForce", GameHost.OpenPopups());
		// The forced update shows as a PopupCombination carrying the force-update text.
		PopupCombination popup = World.Popup<PopupCombination>();
		Assert.Equal(World.Table.GetLangValue("INGAME_FORCE_UPDATE_DESC"), popup.textDesc.text);
		Assert.True(AppEventManager.m_TempBox.forceUpdate);
		Assert.Empty(World.Table.m_RealTimeOptionData.ListRatingLevel);

		popup.OnEventOK();
		Engine.RunFrames(2);
		// OK opens the store URL from the config.
		Assert.Equal(GlobalSetting.ConfigData.StoreUrl, Engine.OpenedUrls.Last());

		MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRating);
		Engine.RunFrames(2);
		World.Popup<PopupRating>().OnEventOK();
		// The rating popup opens the RATING_STORE_URL value given in the options.
		Assert.Equal("https://rate.example/app", Engine.OpenedUrls.Last());
		World.NoScriptExceptions();
	}

	[Theory]
	[InlineData("", 1, false)]
	[InlineData("https://store.example/app", 1, true)]
	[InlineData("https://store.example/app", 0, false)]
	public void NoForcedUpdateWithoutAStoreUrlForAGameEndOrACurrentVersion(string url, int above, bool gameEnd)
	{
		World.Fresh();
		World.StartToLobby();
		World.CloseAllPopups();
		ServerDataTable.UpdateURL = url;
		// An empty update URL, a game-end update, or a minimum not above the app version each keep
		// the forced popup shut, while the spec's rating options still apply.
		string minVersion = (GlobalSetting.ConfigData.AppVersionNumber + above).ToString();

		World.Table.UpdateRealTimeOptionTable(Spec("MIN_VERSION", minVersion, "RATING_LEVEL_LIST", "5,10-12", "ENABLE_RATING_LEVEL", "1"), gameEnd);
		Engine.RunFrames(2);

		Assert.Equal(PopupType.PopupNone, MonoSingleton<PopupManager>.Instance.CurrentPopupType);
		// "10-12" expands to an inclusive range.
		Assert.Equal(new[] { 5, 10, 11, 12 }, World.Table.m_RealTimeOptionData.ListRatingLevel);
		Assert.True(World.Table.m_RealTimeOptionData.IsEnableUserLevelRating);
	}

	[Fact]
	public void RatingLevelListSkipsReversedRangesAndBadPartsAndRatingIsOnOnlyForOne()
	{
		World.Fresh();
		RealTimeOptionData options = World.Table.m_RealTimeOptionData;
		// 12-10 is reversed and skipped, x is not a number, 7 stays and 3-3 gives one level; the
		// order follows the text.
		World.Table.UpdateRealTimeOptionTable(Spec("RATING_LEVEL_LIST", "12-10,x,7,3-3", "ENABLE_RATING_LEVEL", "1"), true);
		Assert.Equal(new[] { 7, 3 }, options.ListRatingLevel);
		Assert.True(options.IsEnableUserLevelRating);

		// An empty list clears the levels, and value 2 turns rating off: only 1 turns it on.
		World.Table.UpdateRealTimeOptionTable(Spec("RATING_LEVEL_LIST", "", "ENABLE_RATING_LEVEL", "2"), true);
		Assert.Empty(options.ListRatingLevel);
		Assert.False(options.IsEnableUserLevelRating);
	}
}
