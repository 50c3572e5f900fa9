/*
 * Checks ServerDataTable: building tables from the server's load packet, writing them to
 * table_*.json files and reading them back without the server, parsing options into episode locks,
 * ad reward blocks and season packs, filling OpenGraph JSON, choosing the season event, and level
 * and episode locks. LockedEpisodeNum and LockedStageNum are static; the fields capture them when
 * xUnit builds the class for a test and Dispose puts them back, so one test's locks do not reach
 * the next. Run drives coroutines on the table's own MonoBehaviour and advances frames until they
 * end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class ServerTableTests : IDisposable
{
	/// <summary>
	/// Read when the instance is built, which xUnit does anew for each test, before the test body
	/// runs.
	/// </summary>
	readonly int lockedEpisode = ServerDataTable.LockedEpisodeNum, lockedStage = ServerDataTable.LockedStageNum;

	public void Dispose()
	{
		ServerDataTable.LockedEpisodeNum = lockedEpisode;
		ServerDataTable.LockedStageNum = lockedStage;
	}

	/// <summary>
	/// Sends the load-table request, runs frames until the reply arrives and fails the test on an
	/// error reply.
	/// </summary>
	static ResPacketLoadGameTable LoadPacket()
	{
		ResPacketLoadGameTable res = null;
		NetRequestLoadGameTable.Request(r => res = r);
		Assert.True(Engine.RunUntil(() => res != null));
		Assert.False(res.IsError());
		return res;
	}

	/// <summary>
	/// StartCoroutine runs the routine through Then, whose flag tells RunUntil when it has
	/// finished.
	/// </summary>
	static void Run(IEnumerator routine)
	{
		bool done = false;
		World.Table.StartCoroutine(Then(routine, () => done = true));
		Assert.True(Engine.RunUntil(() => done));
	}

	static IEnumerator Then(IEnumerator routine, Action done)
	{
		yield return routine;
		done();
	}

	/// <summary>
	/// Arguments are id and value pairs, so an odd count throws on the last index; the packet
	/// carries only options.
	/// </summary>
	static void LoadOptions(params string[] idValue)
	{
		var rows = new List<PacketDataOption>();
		for (int i = 0; i < idValue.Length; i += 2)
		{
			rows.Add(new PacketDataOption { option_id = idValue[i], option_value = idValue[i + 1] });
		}
		World.Table.SetTable(new ResPacketLoadGameTable { m_SPEC_OPTION = rows.ToArray() });
	}

	[Fact]
	public void SetTableCachesEveryTableAndALaterLoadWithoutTheServerReadsThemBack()
	{
		World.Fresh();
		World.StartToLobby();
		ServerDataTable table = World.Table;
		ResPacketLoadGameTable res = LoadPacket();
		// Old cache files are deleted so that their presence afterwards proves the three setters
		// wrote them.
		foreach (string f in Directory.GetFiles(GameHost.DataPath, "table_*.json"))
		{
			File.Delete(f);
		}
		table.SetTable(res);
		table.SetTableLevel(res);
		table.SetTableMap(res);
		Run(table.LoadTableFromLocalFile());

		// Every FILE_NAME_TABLE_ constant, plus the episode table name, must exist as a file.
		var files = typeof(LocalDataManager).GetFields().Where(f => f.Name.StartsWith("FILE_NAME_TABLE_")).Select(f => (string)f.GetValue(null)).Append(LocalDataManager.GetLocalEpsidoeTableName());
		Assert.All(files, f => Assert.True(File.Exists(Path.Combine(GameHost.DataPath, f)), f));
		// Every non-empty dictionary field except events and language is collected, and their
		// counts are recorded for the reload.
		var tables = typeof(ServerDataTable).GetFields().Select(f => f.GetValue(table) as IDictionary)
			.Where(d => d != null && d.Count > 0 && d != table.m_dicTableEvent && d != table.m_dicTableLang).ToList();
		int[] counts = tables.Select(d => d.Count).ToArray();
		Assert.Equal(3, ServerDataTable.LockedEpisodeNum);

		// The next start without the server: nothing received, every table from the cache.
		tables.ForEach(d => d.Clear());
		// The locks are set to 1, so reading 3 and 2 afterwards proves they come from the cached
		// options.
		ServerDataTable.LockedEpisodeNum = ServerDataTable.LockedStageNum = 1;
		// InitTable followed by a load from files, with no packet received.
		table.InitTable();
		Run(table.LoadTableFromLocalFile());

		Assert.Equal(counts, tables.Select(d => d.Count).ToArray());
		Assert.Equal(3, ServerDataTable.LockedEpisodeNum);
		Assert.Equal(2, ServerDataTable.LockedStageNum);
		// A cached option string comes back verbatim.
		Assert.Equal("7,15", table.m_dicTableOption["FB_LOGIN_LEVEL"]);
		World.NoScriptExceptions();
	}

	[Theory]
	[InlineData(null, -1)]
	[InlineData("abc", -1)]
	[InlineData("6", 6)]
	public void MaxEpisodeOptionLocksEpisodesElseTheMapsLastEpisode(string maxEpisode, int expected)
	{
		World.Fresh();
		ServerDataTable.LockedEpisodeNum = 99;
		// With MAX_EPISODE_M missing or not a number, LockedEpisodeNum becomes MapData.MaxEpisode;
		// "6" sets it to 6, and every row ends with LockedStageNum at 3 despite MAX_STAGE_M "x".
		LoadOptions(maxEpisode == null ? new[] { "MAX_STAGE_M", "x" } : new[] { "MAX_EPISODE_M", maxEpisode, "MAX_STAGE_M", "x" });
		Assert.Equal(expected < 0 ? MapData.MaxEpisode : expected, ServerDataTable.LockedEpisodeNum);
		Assert.Equal(3, ServerDataTable.LockedStageNum);
	}

	[Fact]
	public void AdRewardBlocksAreOnOnlyForOneAndSeasonEventPartsAreParsed()
	{
		World.Fresh();
		// Only "1" enables a block, so "true" and "2" leave Coin and PreBooster off and a disabled
		// block reports limits of 0 even when given. Spin's single DLIMIT fills both groups, Help
		// enabled with no limits reports 1 and 1, and BonusLevelKey reports 0 and 0.
		LoadOptions("ENABLE_AD_REWARD_LIFE", "1", "AD_REWARD_G1_DLIMIT_LIFE", "5", "AD_REWARD_G2_DLIMIT_LIFE", "3",
			"ENABLE_AD_REWARD_KEY", "1", "ENABLE_AD_REWARD_COIN", "true", "AD_REWARD_G1_DLIMIT_COIN", "4",
			"ENABLE_AD_REWARD_PRE", "2", "ENABLE_AD_REWARD_HELP", "1", "ENABLE_AD_REWARD_SPIN", "1", "AD_REWARD_DLIMIT_SPIN", "2",
			"SEASON_EVENT", "2:christmas_pack/5:worldtour/7");
		var ads = MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData;
		Func<AdRewardType, string> show = t => ads[t].isEnable + " " + ads[t].D1LimitG1 + " " + ads[t].D1LimitG2;
		Assert.Equal("True 5 3", show(AdRewardType.Life));
		Assert.Equal("True 0 0", show(AdRewardType.BonusLevelKey));
		Assert.Equal("False 0 0", show(AdRewardType.Coin));
		Assert.Equal("False 0 0", show(AdRewardType.PreBooster));
		Assert.Equal("False 0 0", show(AdRewardType.PlayWithItem));
		Assert.Equal("True 1 1", show(AdRewardType.Help));
		Assert.Equal("True 2 2", show(AdRewardType.Spin));
		// SEASON_EVENT is split on "/" and then ":", so "7" with no name gives an empty pack name.
		Assert.Equal(new[] { "2:christmas_pack", "5:worldtour", "7:" }, World.Table.m_listSeasonEventPackData.Select(p => p.eventIndex + ":" + p.packName));

		// A load without SEASON_EVENT keeps the parts; a load of the same blocks again does not throw.
		LoadOptions("ENABLE_AD_REWARD_LIFE", "0");
		// Life turned off in the second load drops its limits to 0.
		Assert.Equal("False 0 0", show(AdRewardType.Life));
		Assert.Equal(3, World.Table.m_listSeasonEventPackData.Count);
		World.NoScriptExceptions();
	}

	[Fact]
	public void OpenGraphJsonFillsTheTemplatesFromTheParamNames()
	{
		World.Fresh();
		World.StartToLobby();
		var title = new Hashtable { { "name", "Ann" }, { "level", 12 } };

		// Row 1 fills its title from name and level, its description from name and its image path
		// from level.
		var og = (Dictionary<string, object>)JsonReader.Deserialize(World.Table.GetOpenGraphJSON(1, title, new Hashtable { { "name", "Ann" } }, new Hashtable { { "level", 12 } }));

		Assert.Equal("https://example.com/share", og["og:url"]);
		Assert.Equal("Ann cleared level 12!", og["og:title"]);
		Assert.Equal("Can you beat Ann?", og["og:description"]);
		Assert.Equal("https://example.com/og/level_12.png", og["og:image"]);
		World.NoScriptExceptions();
	}

	[Fact]
	public void OpenGraphRowsLoseTheirAtMarksAndBadRowsOrKeysGiveEmptyText()
	{
		World.Fresh();
		World.StartToLobby();
		ResPacketLoadGameTable res = LoadPacket();
		// In row 2, {@1} maps through param_1 "name" to Ann, {@2} names a key absent from the
		// Hashtable and becomes empty, and the image's {7} has no param, which leaves the whole
		// image field empty.
		res.m_SPEC_OPENGRAPH = res.m_SPEC_OPENGRAPH.Concat(new[]
		{
			new PacketDataOpenGraph { num = 2, url = "u2", og_title = "{@1} shares", og_desc = "[{@2}]", og_img = "img/{@1}/{7}.png", param_1 = "name", param_2 = "missing", param_3 = "", param_4 = "", param_5 = "" },
		}).ToArray();
		// The row is set and then read back through the cache files.
		World.Table.SetTable(res);
		Run(World.Table.LoadTableFromLocalFile());
		var names = new Hashtable { { "name", "Ann" } };

		var og = (Dictionary<string, object>)JsonReader.Deserialize(World.Table.GetOpenGraphJSON(2, names, names, names));
		Assert.Equal("u2 | Ann shares | [] | ", og["og:url"] + " | " + og["og:title"] + " | " + og["og:description"] + " | " + og["og:image"]);

		// An unknown row number still gives all four og keys, each as an empty string.
		og = (Dictionary<string, object>)JsonReader.Deserialize(World.Table.GetOpenGraphJSON(99, names, names, names));
		Assert.All(og.Values, v => Assert.Equal("", v));
		Assert.Equal(4, og.Count);
	}

	[Fact]
	public void SeasonEventLevelAndEpisodeLocksFollowTheServer()
	{
		World.Fresh(u => u.myinfo.level = 40);
		World.StartToLobby();
		ServerDataTable table = World.Table;

		// A level 40 user with the server's events finds TREE running.
		Assert.Equal((int)SeasonEventType.TREE, table.GetCurrentSeaonEventDataIndex());
		Assert.True(table.IsEnableSeasonEvent());
		// Episode 3 with stage 2: two full episodes of 45 levels plus two 15-level stages make
		// 120, so 121 is the first locked level.
		Assert.Equal(2 * 45 + 2 * 15, ServerDataTable.GetLimitLevel());
		Assert.False(ServerDataTable.IsLockedLevel(120));
		Assert.True(ServerDataTable.IsLockedLevel(121));
		Assert.True(table.IsPlayableEpisode(3));
		Assert.False(table.IsPlayableEpisode(4));
		Assert.Equal(3, table.GetEnableMaxEpsiodeByAppVersion());
		Assert.Equal(3, ServerDataTable.PlayableEpisodeMax);
		World.NoScriptExceptions();
	}

	[Theory]
	[InlineData("2:0,5:100", 50, 5)]
	[InlineData("2:100,5:100", 35, -1)]
	[InlineData("2:100", 36, 2)]
	[InlineData("9:100,3:100", 45, -1)]
	[InlineData("9:100", 46, 9)]
	[InlineData("3:100", 1, 3)]
	[InlineData("10:100", 1, 10)]
	[InlineData("2:0", 99, -1)]
	public void SeasonEventIsTheFirstRunningOneUnlessTheLevelBlocksIt(string events, int level, int expected)
	{
		World.Fresh();
		ServerDataTable table = World.Table;
		// Events are written straight into m_dicTableEvent in the order given; remain_time 0 means
		// not running. In row 1, event 2 is over at 0, so 5 is chosen; event 9 first in order at
		// level 45 yields -1 rather than falling back to 3.
		table.commonEventStartLevel = 46;
		World.Player.myInfo.level = level;
		foreach (string e in events.Split(','))
		{
			int[] p = e.Split(':').Select(int.Parse).ToArray();
			table.m_dicTableEvent[p[0]] = new PacketDataEvent { idx = p[0], event_info = new PacketDataEventInfo { remain_time = p[1] } };
		}

		Assert.Equal(expected, table.GetCurrentSeaonEventDataIndex());
		Assert.Equal(expected >= 0, table.IsEnableSeasonEvent());
	}

	[Fact]
	public void LimitLevelIsPlayableAndEpisodesNeedTheirRowAndVersion()
	{
		World.Fresh();
		ServerDataTable table = World.Table;
		// Episode 1 stage 1 leaves levels 1 to 15 playable.
		ServerDataTable.LockedEpisodeNum = 1;
		ServerDataTable.LockedStageNum = 1;
		Assert.False(ServerDataTable.IsLockedLevel(15));
		Assert.True(ServerDataTable.IsLockedLevel(16));

		// With no episode rows the maximum is 1; a row for episode 1 whose version is above the
		// app version keeps the maximum at 1 but makes episode 1 unplayable.
		Assert.Equal(1, table.GetEnableMaxEpsiodeByAppVersion());
		int app = GlobalSetting.ConfigData.AppVersionNumber;
		table.m_dicTableEpisode[1] = new PacketDataSpecEpisode { episode = 1, version = app + 1 };
		Assert.Equal(1, table.GetEnableMaxEpsiodeByAppVersion());
		Assert.False(table.IsPlayableEpisode(1));
		table.m_dicTableEpisode[5] = new PacketDataSpecEpisode { episode = 5, version = app };
		table.m_dicTableEpisode[2] = new PacketDataSpecEpisode { episode = 2, version = 0 };
		// Rows for episode 5 at the app version and episode 2 at version 0 raise the maximum to 5,
		// while episode 3, with no row, is not playable.
		Assert.Equal(5, table.GetEnableMaxEpsiodeByAppVersion());
		Assert.True(table.IsPlayableEpisode(5));
		Assert.False(table.IsPlayableEpisode(3));
	}
}
