/*
 * Holds the game's server-driven configuration on one singleton: spec tables in dictionaries, many
 * tunable option values, and the localized string table. Tables arrive either from a server
 * response through SetTable, SetTableLevel and SetTableMap, or from cached JSON files read by the
 * LoadTableFromLocalFile coroutine. Every loader records its file name in listLoadedTable, and the
 * coroutine uses these markers per table to choose between reading the cache and writing the
 * freshly received server copy back to it. LoadTableSpecOption is the tuning hub: it turns option
 * strings into fields, statics, other singletons' settings and per-reward ad limits. The remaining
 * members are lookups over these tables, placeholder substitution in language text, OpenGraph
 * share text built with string.Format, and season event selection. InitTable clears the markers,
 * so a full reload runs InitTable, then the SetTable calls, then the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Other code reaches this class through MonoSingleton&lt;ServerDataTable&gt;.Instance, and several
/// getters below also read their data through that instance rather than through this.
/// </summary>
public class ServerDataTable : MonoSingleton<ServerDataTable>
{
	/// <summary>
	/// Each member's ordinal is used as an index into listLangConvertFormatType, so the members and
	/// the list entries must stay in the same order; inserting a member shifts every placeholder
	/// after it.
	/// </summary>
	private	enum	LangConvertFormatType
	{
		Level,
		Point,
		Star,
		Count,
		Episode,
		Stage,
		Name,
		UserName,
		ItemName,
		Currentcy,
		Time,
		Sale,
		Coin,
		Token,
	}

	/// <summary>
	/// The fields from here on hold defaults that LoadTableSpecOption overwrites when the option
	/// table carries the matching key; a key present with a non-numeric value sets an int field to
	/// 0, not back to its default.
	/// </summary>
	public int InductLoginRewardCoin = 0;
	public int	StarterPackUnlockLevel			= 0;
	public int	StarterPackUnlockInstalledDays	= 0;
	/// <summary>
	/// These are static so IsLockedLevel, IsLockedEpisode and GetLimitLevel work without an
	/// instance; LoadTableSpecOption fills the first two and LoadTableSpecEpisode fills
	/// PlayableEpisodeMax.
	/// </summary>
	public static int LockedEpisodeNum				= 1;
	public static int LockedStageNum				= 1;
	public static int PlayableEpisodeMax			= 1;
	/// <summary>
	/// While this is empty, the forced update popup in UpdateRealTimeOptionTable never opens and
	/// OnPopupRecommendUpdateYes opens nothing.
	/// </summary>
	public static string UpdateURL = string.Empty;
	public int newRatingOn = 0;
	/// <summary>
	/// Set from CP_ENABLE; it becomes true only when that option's text is exactly "1".
	/// </summary>
	public	bool	EnableDorteriaCrossPromotion	= false;
	public	int		enablePlayItemIngame			= 0;
	public	int		enableAdCoinInPopup				= 0;								// 자동충전 보상(교차프로모션)노출여부 옵션값	// 배포 건은 전부 0 . 메시지라이프 연동되면 0 / 아니면 1
	public	bool	enablePurchaseUnlimitedLife		= false;
	public	bool	enableBoosterPackV2 			= false;
	public	bool	enableBuyBack					= false;
	public	int		buyBackBoosterCount				= 0;
	public	int		messageLifeTargetGroup			= 0;								// 메세지라이프 타겟그룹
	public	bool	EnableDoubleCoinShop			= false;
	public	bool	EnableABTestBlockImage			= false;
	/// <summary>
	/// Each spec dictionary is keyed by the row's own id column and is rebuilt from scratch by its
	/// loader; an id repeated within one source makes Dictionary.Add throw and stops that load
	/// partway.
	/// </summary>
	public	Dictionary<int, PacketDataTutorial>						 m_dicTableTutorial						= new Dictionary<int, PacketDataTutorial>();
	public	Dictionary<int, PacketDataSpecCoin>						 m_dicTableCoin							= new Dictionary<int, PacketDataSpecCoin>();
	public	Dictionary<int, PacketDataSpecItemData>						 m_dicTableItemShop						= new Dictionary<int, PacketDataSpecItemData>();
	public	Dictionary<int, PacketDataOpenGraph>						 m_dicTableOpenGraph					= new Dictionary<int, PacketDataOpenGraph>();
	/// <summary>
	/// Keyed by tree_code; each value gathers every tree row that shares that code.
	/// </summary>
	public	Dictionary<int, TreeObjectSpecData>					m_dicTableTree							= new Dictionary<int, TreeObjectSpecData>();
	public	Dictionary<int, PacketDataSpecDailyBonusLevelReward>	 m_dicTableDailyBonusLevelReward		= new Dictionary<int, PacketDataSpecDailyBonusLevelReward>();
	public	Dictionary<int, PacketDataSpecStepSpinReward>			 m_dicTableStepSpinReward				= new Dictionary<int, PacketDataSpecStepSpinReward>();
	public	Dictionary<int, PacketDataSpecLeagueReward>				 m_dicTableLeagueReward					= new Dictionary<int, PacketDataSpecLeagueReward>();
	public	Dictionary<int, PacketDataSpecIconLocation>				 m_dicTableIconLocation					= new Dictionary<int, PacketDataSpecIconLocation>();
	public	Dictionary<int, PacketDataSpecEpisode>						 m_dicTableEpisode						= new Dictionary<int, PacketDataSpecEpisode>();
	/// <summary>
	/// Holds one shop row per booster type, taken from the first in-game shop row whose iid_seq
	/// maps to that type; GetBoosterUnlockLevel and GetBoosterItemShopData read from it.
	/// </summary>
	private	Dictionary<Booster.BoosterType, PacketDataSpecItemData>	m_dicUniqueBoosterShopData				= new Dictionary<Booster.BoosterType, PacketDataSpecItemData>();
	/// <summary>
	/// Raw option_id to option_value pairs; the typed fields are parsed from here, while
	/// IsEnableLocalPush and the SetOptionValue overloads keep reading it later.
	/// </summary>
	public	Dictionary<string, string>												 m_dicTableOption						= new Dictionary<string, string>();
	/// <summary>
	/// Updated only by UpdateRealTimeOptionTable, from options that arrive with game info packets
	/// rather than with the option table.
	/// </summary>
	public	RealTimeOptionData														m_RealTimeOptionData					= new RealTimeOptionData();

	/// <summary>
	/// Keyed by lang_key; GetLangValue and the parameter variants read from it.
	/// </summary>
	public	Dictionary<string, PacketDataLanguageData>								 m_dicTableLang							= new Dictionary<string, PacketDataLanguageData>();
	public	Dictionary<int, PacketDataSpecItemInfo>									 m_dicItemInfo							= new Dictionary<int, PacketDataSpecItemInfo>();
	public	Dictionary<int, PacketDataTableDailyReward>								 m_dicTableDailyReward					= new Dictionary<int, PacketDataTableDailyReward>();
	public	Dictionary<int, PacketDataTableDailySpinReward>							m_dicTableDailySpinReward				= new Dictionary<int, PacketDataTableDailySpinReward>();
	public	Dictionary<int, PacketDataEvent>											 m_dicTableEvent							= new Dictionary<int, PacketDataEvent>();
	/// <summary>
	/// GetUserSubscriptionRewardList returns this list itself, so callers share and can change the
	/// same instance.
	/// </summary>
	public	List<PacketDataSpecSubscriptionItemList>								m_listUserSubscriptionReward			= new List<PacketDataSpecSubscriptionItemList>();
	public	Dictionary<int, PacketDataSpecSubscription>								m_dicTableSubscription					= new Dictionary<int, PacketDataSpecSubscription>();
	public	Dictionary<int, PacketDataSpecPackage>									m_dicTablePackage						= new Dictionary<int, PacketDataSpecPackage>();
	public	Dictionary<int, PacketDataSpecQuest>										m_dicTableQuest							= new Dictionary<int, PacketDataSpecQuest>();
	/// <summary>
	/// Rebuilt from the '/'-separated SEASON_EVENT option.
	/// </summary>
	public	List<SeasonEventPackData>												m_listSeasonEventPackData				= new List<SeasonEventPackData>();

	/// <summary>
	/// Filled from the comma-separated FB_LOGIN_LEVEL option; an entry that fails to parse is
	/// stored as 0.
	/// </summary>
	public List<int> InductLoginLevel                   = new List<int>();
	public int TutorialBuyCoinLevel						= 20;
	public int TutorialUseBoosterHammer					= 9;
	public int TutorialUseBoosterCandyCrane				= 17;
	public int TutorialUseBoosterCandyPack				= 32;
	public int TutorialUseBoosterShuffle				= 40;

	public int TutorialUseBoosterPre					= 34;

	public int rateRewardFreeCoin						= 10;
	public int maxRatingRetryCount						= 3;
	/// <summary>
	/// Evaluates to 604800 seconds until MIN_RATING_TIME_GAP replaces it.
	/// </summary>
	public int minRatingTimeGap 						= (7 * 24 * 60 * 60); // (분,시|일) (60*24|60*60*24*7)
	public int ratingStartLevel							= 29;
	public int stepSpinStartLevel						= 10;
	public int DailyBonusStartLevel						= 10;
	public int InterstitialAdStartLevel					= 45;
	public int InterstitialAdStartSessionTimeSec		= 120;
	public int bannerAdOn								= 1;
	public int adTimeStamp								= 1542256071;	// 광고 시간 서버체크 타임스탬프
	public int MaxSkipLobbyLevel						= 20;
	public int DailyBonusLevelStartLevel				= 46;
	public int coinVideoStartLevel						= 25;			// 코인 동영상 보상 시작 레벨 (표시시작)
	public int sequenceWinCountForVideoCoinView			= 3;			// 연승 임계치
	public int sequenceWinCountForReducingMove			= 3;			// 연승 임계치
	public int specificTimeRewardTickGap				= 18000;		// 5시간	(단위 초)
	public int viralWaitTick							= 20;			// 최초	(단위 초)
	public int viralTickGap								= 5;			// 간격	(단위 초)
	public int viralTimeRewardTick						= 600;			// 비랄드 보상 지급 시작 틱
	public int viralTimeRewardTickGap					= 300;			// 비랄드 보상 지급 간격 틱
	public int viralConditionWaitTick					= 30;			// 최초	(단위 초)
	public int viralConditionTickGap					= 10;			// 간격	(단위 초)
	public int maxViralCount							= 3;
	public int adRewardNeedDayPackage					= 7;			// 선물팝업 - 광고보기 종료까지 기간
	public int adRewardNeedDayHelp						= 10;			// 선물팝업 - 알림보기 종료까지 기간
	/// <summary>
	/// Also evaluates to 604800 until LUCKY_WAIT_TICK replaces it.
	/// </summary>
	public int luckyWaitTick							= (7*24*60*60);
	public int OCCPlayableMinLevel						= 46;
	public	string	SeasonLoaderAssetBundleName							= string.Empty;
	public int maxStepSpinCount							= 8;
	public int enableStepSpin							= 1;
	public	int guestBonusStartLevel					= 40;
	public	int guestBonusRewardMins					= 20;
	public	int guestBonusChance						= 50;
	public int messageLifeRewardCount					= 3;			// 메세지라이프 보상 개수
	public	int starAdsTargetGroup						= 2;			// 별 광고
	public	int adSpinStartStep							= 2;			// 광고스핀 시작시점
	public	int spinAdsTargetGroup						= 2;			// 스핀 광고
	public	int spinCloseLimitCount						= 2;			// 스핀 무료팝업 닫기 제한
	public	int LimitDayDoubleCoinShop					= 14;			// 더블코인샵 최대 제한일
	public bool EnableiOSInAppAppStoreCrossPromotion	= false;		// iOS 인앱 CP 이벤트 구매버튼
	public bool EnableAndroidAppQuitCrossPromotionPopup	= false;		// Android 앱종료 CP 노출
	public bool EnableIOSInAppRating					= true;
	public bool EnableRandomBox							= false;		// 랜덤 박스 이벤트 활성화(적용)
	public int LoadingTipHowToMaked2X2MinCount			= 50;			// 로딩 팁 중 어떻게 4종기물 5개 만드냐 노출 기준 ( 이 이상 누적시에는 노출 금지 )
	public	int	subscriberMoveDiscount					= 1;			// 구독자 이동건 할인 0:적용 1:미적용
	public	int QuestStartLevel							= 30;
	public	int ResetQuestLimitDay						= 7;
	/// <summary>
	/// Stored as an int so that the int overload of SetOptionValue can overwrite it from
	/// QUEST_ALL_CLEAR_REWARD_INDEX.
	/// </summary>
	public	int QuestAllCelarRewardItemIndex			= (int)ServerItemIndex.Water;
	public	int QuestAllClearRewardCount				= 300;
	public	int ResetQuestCoolTimeHour					= 24;
	public	int DailyBonusLevelNotiMinDay				= 3;
	public	int OCCMidRewardLevel						= 3;
	public	int LevelFailBonusCount						= 3;
	public	int ABTestBlockImageAProb					= 50;
	public	int ABTestBlockImageBProb					= 50;
	public	string rateStoreUrl							= "https://play.google.com/store/apps/details?id=com.dorteria.sr";
	public	string rateCsUrl							= "https://support.example/hc/en-us/requests/new";
	public	string faqCsUrl								= "https://support.example/hc/en-us";

	
	/// <summary>
	/// The last response passed to SetTable; LoadTableFromLocalFile writes its arrays to the cache
	/// and then sets it back to null, so it is only held between those two calls.
	/// </summary>
	private	ResPacketLoadGameTable	serverTable						= null;
	/// <summary>
	/// Markers naming each table already loaded in this cycle; every loader adds one, InitTable
	/// clears them, and LoadTableFromLocalFile checks them with Contains, so duplicate entries do
	/// no harm.
	/// </summary>
	private	List<string>			listLoadedTable					= new List<string>();
	public int SessionTimeMinute						= 10;
	/// <summary>
	/// The true default only lasts until options load, because LoadTableSpecOption forces this
	/// field to false before it reads ENABLE_GRETELS_TREE.
	/// </summary>
	public bool EnableGretelsTreeContents				= true;
	public	int	GretelsTreeContentsOpenLevel			= 60;	
	public	int	leagueStartLevel						= 46;
	public	int	EnableAgeInfoPopup						= 1;			// 안내팝업 1 : 보여줌, 0 : 보여주지 않음
	public bool EnableFBPredefinedAppEvent				= true;
	public bool EnableFBPredefinedAppEventPurchase		= true;
	public bool CheckAndroidBundleName					= true;			// 앱번들명 체크(변경앱확인)
	public bool EnableLobbyIconUXTest						= true;
	public	int	subscriptinoStartLevel					= 91;
	public	int	BlockAcceleration						= 1200;
	public	int	commonEventStartLevel					= 46;

	/// <summary>
	/// Placeholder texts replaced by GetLangValueParam; the position of each entry must match its
	/// LangConvertFormatType ordinal.
	/// </summary>
	private	List<string>	listLangConvertFormatType		= new List<string>()
	{ "[LEVEL]", "[POINT]", "[STAR]", "[COUNT]", "[EPISODE]", "[STAGE]", "[NAME]", "[USER_NAME]", "[ITEM_NAME]", "[CURRENCY]", "[TIME]", "[SALE]", "[COIN]", "[TOKEN]" };			// LangConvertFormatType

	/// <summary>
	/// With the markers cleared, the next LoadTableFromLocalFile treats every table as not received
	/// and reads each one from its cache file, unless a SetTable call marks it again first.
	/// </summary>
	public void		InitTable()
	{
		listLoadedTable.Clear();
	}

	/// <summary>
	/// Keeps res for later caching, then loads each spec array it carries. Loaders skip null
	/// arrays, so a table missing from the response stays unmarked and the coroutine falls back to
	/// its cached file. Level and map data come in through SetTableLevel and SetTableMap instead.
	/// </summary>
	public	void	SetTable(ResPacketLoadGameTable res)
	{
		if (res != null)
		{
			// LoadTableFromLocalFile later writes these arrays to disk for each table that ends up
			// marked.
			serverTable = res;

			// 테이블 연결 (for release)
			LoadTalbeTutorial(res.m_SPEC_TUTORIAL);
			LoadTableSpecCoin(res.m_SPEC_COIN);
			LoadTableSpecItem(res.m_SPEC_ITEM);
			LoadTableSpecOption(res.m_SPEC_OPTION);
			LoadTableSpecOpenGraph(res.m_SPEC_OPENGRAPH);
			LoadTableSpecItemInfo(res.m_SPEC_DAILY_ITEM); 
			LoadTableSpecEpisode(res.m_SPEC_EPISODE);
			LoadTableSpecPackage(res.m_SPEC_PACKAGE);
			LoadTableSpecSubscription(res.m_SPEC_SUBSCRIPTION);
			LoadTableSpecTree(res.m_SPEC_TREE);
			LoadTableSpecDailyBonusLevelReward(res.m_SPEC_DAILY_BONUS_LEVEL);
			LoadTableSpecStepSpinReward(res.m_SPEC_STEP_SPIN);
			LoadTableSpecLeagueReward(res.m_SPEC_LEAGUE_REWARD);
			LoadTableSpecQuest(res.m_SPEC_QUEST);
			LoadTableSpecIconLocation(res.m_SPEC_ICON_LOCATION);
		}
	}

	/// <summary>
	/// The level loader writes its own cache file, which is why the coroutine has no save step for
	/// level data; SetTableMap below works the same way for map data.
	/// </summary>
	public	void	SetTableLevel(ResPacketLoadGameTable res)
	{
		if (res != null)
		{
			LoadTableSpecGameLevelData(res.m_SPEC_GAME);
		}
	}

	public	void	SetTableMap(ResPacketLoadGameTable res)
	{
		if (res != null)
		{
			LoadTableSpecGameMapData(res.m_SPEC_MAP);
		}
	}

	/// <summary>
	/// Maps a Unity system language to the two-letter code used by this game; any language not
	/// listed, including both Chinese variants other than Simplified, falls back to "EN".
	/// </summary>
	public	static	string	GetLangCode(SystemLanguage language)
	{
		switch (language)
		{
			case SystemLanguage.Korean:			return "KR";

			case SystemLanguage.Japanese:		return "JP";

			case SystemLanguage.German:			return "GE";

			case SystemLanguage.ChineseSimplified:	return "CH";

			case SystemLanguage.French:			return "FR";

			case SystemLanguage.Italian:		return "IT";

			case SystemLanguage.Portuguese:		return "PO";

			case SystemLanguage.Spanish:		return "SP";

			default:							return "EN";
		}
	}

	/// <summary>
	/// Uses the language reported by GlobalSetting rather than one passed in by the caller.
	/// </summary>
	public	static	string	GetLangCode() { return GetLangCode(GlobalSetting.GetSystemLanguage()); }

	/// <summary>
	/// Replaces the whole table. Rows with a null or empty key are dropped, and for a repeated key
	/// the first row wins, so unlike the spec loaders this one does not throw on duplicates. It
	/// expects a non-null array.
	/// </summary>
	public	void	LoadLangTable(PacketDataLanguageData[] res)
	{
		// 현재 언어 테이블이 있으면 기존 테이블은 내린다.

		m_dicTableLang.Clear();

		foreach (PacketDataLanguageData re in res)
		{
			if (!string.IsNullOrEmpty(re.lang_key))
			{
				if (m_dicTableLang.ContainsKey(re.lang_key) == false)
				{
					m_dicTableLang.Add(re.lang_key, re);
				}
			}
		}
	}

	/// <summary>
	/// Reads the cached file for the device language and falls back to the English file only when
	/// that one is missing or empty; if both are empty, LoadLangTable is never reached and the
	/// current table stays as it was.
	/// </summary>
	public	void	LoadLangTableFromLocalFile()
	{
		// 현재 언어 테이블이 있으면 기존 테이블은 내린다.

		string	fileName = LocalDataManager.GetLangFileName(GlobalSetting.GetSystemLanguage());
		string	langData = LocalDataManager.GetFileContents(fileName, false);

		if (!string.IsNullOrEmpty(langData))
		{
			PacketDataLanguageData[]	li = JsonReader.Deserialize<PacketDataLanguageData[]>(langData);

			LoadLangTable(li);
		}
		else
		{
			fileName = LocalDataManager.GetLangFileName(SystemLanguage.English);
			langData = LocalDataManager.GetFileContents(fileName, false);

			if (!string.IsNullOrEmpty(langData))
			{
				PacketDataLanguageData[]	li = JsonReader.Deserialize<PacketDataLanguageData[]>(langData);

				LoadLangTable(li);
			}
		}
	}

	/// <summary>
	/// Runs as a coroutine after SetTable. An unmarked table is read from its cache file and
	/// loaded, which marks it; a marked table came from the server, so it is written to its cache,
	/// with one frame yielded after each write to spread the disk work. Level and map data are only
	/// read here, never written. It finishes by fixing the OpenGraph braces and releasing
	/// serverTable.
	/// </summary>
	public	IEnumerator	LoadTableFromLocalFile()
	{
		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_TUTORIAL))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_TUTORIAL, false);
			PacketDataTutorial[]	li		= JsonReader.Deserialize<PacketDataTutorial[]>(strDataFile);

			LoadTalbeTutorial(li);
		}
		else
		{
			// serverTable is null when this runs without a preceding SetTable, for example on a
			// table marked by an earlier load; then nothing is written and no frame is yielded.
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_TUTORIAL, JsonWriter.Serialize(serverTable.m_SPEC_TUTORIAL));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_SPEC_COIN))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_SPEC_COIN, false);
			PacketDataSpecCoin[]	li		= JsonReader.Deserialize<PacketDataSpecCoin[]>(strDataFile);

			LoadTableSpecCoin(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_SPEC_COIN, JsonWriter.Serialize(serverTable.m_SPEC_COIN));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_SPEC_ITEM))
		{
			string			strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_SPEC_ITEM, false);
			// The item spec deserializes to a single object holding four shop arrays, not to an
			// array like the other tables.
			PacketDataSpecItem	li		= JsonReader.Deserialize<PacketDataSpecItem>(strDataFile);

			LoadTableSpecItem(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_SPEC_ITEM, JsonWriter.Serialize(serverTable.m_SPEC_ITEM));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_OPTION))
		{
			// Options go through the public parameterless overload, which does the same
			// read-and-deserialize step and then applies the array.
			LoadTableSpecOption();
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_OPTION, JsonWriter.Serialize(serverTable.m_SPEC_OPTION));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_OPEN_GRAPH))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_OPEN_GRAPH, false);
			PacketDataOpenGraph[]	li		= JsonReader.Deserialize<PacketDataOpenGraph[]>(strDataFile);

			LoadTableSpecOpenGraph(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_OPEN_GRAPH, JsonWriter.Serialize(serverTable.m_SPEC_OPENGRAPH));
				yield return null;
			}
		}

		// The episode cache name comes from GetLocalEpsidoeTableName rather than a constant, and
		// LoadTableSpecEpisode marks that same name, so both places must keep using this call for
		// the marker check to match.
		string 	episodeFileName		= LocalDataManager.GetLocalEpsidoeTableName();

		if (!listLoadedTable.Contains(episodeFileName))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(episodeFileName, false);
			PacketDataSpecEpisode[]	li		= JsonReader.Deserialize<PacketDataSpecEpisode[]>(strDataFile);

			LoadTableSpecEpisode(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, episodeFileName, JsonWriter.Serialize(serverTable.m_SPEC_EPISODE));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_DAILY_ITEM))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_DAILY_ITEM, false);
			PacketDataSpecItemInfo[]	li		= JsonReader.Deserialize<PacketDataSpecItemInfo[]>(strDataFile);

			LoadTableSpecItemInfo(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_DAILY_ITEM, JsonWriter.Serialize(serverTable.m_SPEC_DAILY_ITEM));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_SUBSCRIPTION))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_SUBSCRIPTION, false);
			PacketDataSpecSubscription[]	li		= JsonReader.Deserialize<PacketDataSpecSubscription[]>(strDataFile);

			LoadTableSpecSubscription(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_SUBSCRIPTION, JsonWriter.Serialize(serverTable.m_SPEC_SUBSCRIPTION));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_PACKAGE))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_PACKAGE, false);
			PacketDataSpecPackage[]	li		= JsonReader.Deserialize<PacketDataSpecPackage[]>(strDataFile);

			LoadTableSpecPackage(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_PACKAGE, JsonWriter.Serialize(serverTable.m_SPEC_PACKAGE));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_QUEST))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_QUEST, false);
			PacketDataSpecQuest[]	li		= JsonReader.Deserialize<PacketDataSpecQuest[]>(strDataFile);

			LoadTableSpecQuest(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_QUEST, JsonWriter.Serialize(serverTable.m_SPEC_QUEST));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_SPEC_TREE))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_SPEC_TREE, false);
			PacketDataSpecTree[]	li		= JsonReader.Deserialize<PacketDataSpecTree[]>(strDataFile);

			LoadTableSpecTree(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_SPEC_TREE, JsonWriter.Serialize(serverTable.m_SPEC_TREE));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_SPEC_DAILY_BONUS_LEVEL_REWARD))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_SPEC_DAILY_BONUS_LEVEL_REWARD, false);
			PacketDataSpecDailyBonusLevelReward[]	li		= JsonReader.Deserialize<PacketDataSpecDailyBonusLevelReward[]>(strDataFile);

			LoadTableSpecDailyBonusLevelReward(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_SPEC_DAILY_BONUS_LEVEL_REWARD, JsonWriter.Serialize(serverTable.m_SPEC_DAILY_BONUS_LEVEL));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_SPEC_STEP_SPIN_REWARD))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_SPEC_STEP_SPIN_REWARD, false);
			PacketDataSpecStepSpinReward[]	li		= JsonReader.Deserialize<PacketDataSpecStepSpinReward[]>(strDataFile);

			LoadTableSpecStepSpinReward(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_SPEC_STEP_SPIN_REWARD, JsonWriter.Serialize(serverTable.m_SPEC_STEP_SPIN));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_SPEC_LEAGUE_REWARD))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_SPEC_LEAGUE_REWARD, false);
			PacketDataSpecLeagueReward[]	li		= JsonReader.Deserialize<PacketDataSpecLeagueReward[]>(strDataFile);

			LoadTableSpecLeagueReward(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_SPEC_LEAGUE_REWARD, JsonWriter.Serialize(serverTable.m_SPEC_LEAGUE_REWARD));
				yield return null;
			}
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_SPEC_ICON_LOCATION))
		{
			string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_SPEC_ICON_LOCATION, false);
			PacketDataSpecIconLocation[]	li		= JsonReader.Deserialize<PacketDataSpecIconLocation[]>(strDataFile);

			LoadTableSpecIconLocation(li);
		}
		else
		{
			if (serverTable != null)
			{
				LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_SPEC_ICON_LOCATION, JsonWriter.Serialize(serverTable.m_SPEC_ICON_LOCATION));
				yield return null;
			}
		}

		// Level and map data have no save branch here because their loaders already wrote the
		// cache when the server sent them.
		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_LEVEL_DATA))
		{
			LoadGameLevelDataFromLocalFile();
		}

		if (!listLoadedTable.Contains(LocalDataManager.FILE_NAME_TABLE_MAP_DATA))
		{
			LoadGameMapDataFromLocalFile();
		}

		// Runs after the OpenGraph rows may have come from either the server or the cache, so both
		// paths get the same brace fix.
		postProcessOpenGraphTable();

		// Drops the response reference; a later run of this coroutine without a new SetTable
		// writes nothing.
		serverTable = null;
	}

	// 테이블 다운로드는 upload_version 테이블을 조회하고 다운로드 받아야 되기 때문에 클라이언트에 다운로드 받아 놓을 수 없다.
	// 이 함수가 콜될 시점은 이미 클라가 문서 선언된 파일을 다운로드 받았기 때문에 최신상태임을 보장한다.
	public bool LoadGameLevelDataFromLocalFile()
	{
		// Returns false only when the cache file is missing or empty. A file that fails to parse
		// in the wrapped branch still returns true, with the error logged through Bugsnag.
		string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_LEVEL_DATA, false);

		if (!string.IsNullOrEmpty(strDataFile))
		{
			// Two cache layouts are accepted: a wrapper object whose text begins with {"game, read
			// as ResPacketLoadGameData, and a bare array of level rows. The length check keeps
			// Substring(0, 10) from throwing on short text.
			if(strDataFile.Length > 10 && strDataFile.Substring(0, 10).StartsWith("{\"game"))
			{
				try
				{
					ResPacketLoadGameData li = JsonReader.Deserialize<ResPacketLoadGameData>(strDataFile);
					if (li != null)
					{
						MapData.ReceiveServerGameData(li.game);
					}
				}
				catch (System.Exception e)
				{
					Bugsnag.AddToTab("Critical Report", "Exception", "LoadGameLevelDataFromLocalFile : " + e.Message);
				}
			}
			else
			{
				// This branch has no try, so a parse error here propagates to the caller; inside
				// LoadTableFromLocalFile that ends the coroutine.
				PacketGameLevelData[]	li = JsonReader.Deserialize<PacketGameLevelData[]>(strDataFile);
				if (li != null)
				{
					MapData.ReceiveServerGameData(li);
				}
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	public bool LoadGameMapDataFromLocalFile()
	{
		// Follows the same two-layout rule as the level data, keyed on a leading {"map; returns
		// false only for a missing or empty file.
		string	strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_MAP_DATA, false);

		if (!string.IsNullOrEmpty(strDataFile))
		{
			if(strDataFile.Length > 10 && strDataFile.Substring(0, 10).StartsWith("{\"map"))
			{
				try
				{
					ResPacketLoadMapData li = JsonReader.Deserialize<ResPacketLoadMapData>(strDataFile);
					MapData.ReceiveServerMapData(li.map);
				}
				catch (System.Exception e)
				{
					Bugsnag.AddToTab("Critical Report", "Exception", "LoadGameMapDataFromLocalFile : " + e.Message);
				}
			}
			else
			{
				PacketGameMapData[]	li = JsonReader.Deserialize<PacketGameMapData[]>(strDataFile);
				MapData.ReceiveServerMapData(li);
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Ignores a null array, leaving the table and its marker untouched; otherwise it rebuilds the
	/// table by tid and marks it loaded. The spec loaders below follow the same clear, add and mark
	/// pattern.
	/// </summary>
	private	void	LoadTalbeTutorial(PacketDataTutorial[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableTutorial.Clear();

			foreach (PacketDataTutorial re in lists)
			{
				m_dicTableTutorial.Add(re.tid, re);
			}

			// Once marked, LoadTableFromLocalFile skips reading this table's cache and saves the
			// server copy instead.
			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_TUTORIAL);
		}
	}
	
	/// <summary>
	/// Keyed by lid; GetCoinPriceDollar reads prices from it.
	/// </summary>
	private	void	LoadTableSpecCoin(PacketDataSpecCoin[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableCoin.Clear();

			foreach (PacketDataSpecCoin re in lists)
			{
				m_dicTableCoin.Add(re.lid, re);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_SPEC_COIN);
		}
	}

	/// <summary>
	/// Reads the option cache file and applies it; when deserialization yields null, the overload
	/// below leaves the current options in place.
	/// </summary>
	public	void	LoadTableSpecOption()
	{
		string				strDataFile		= LocalDataManager.GetFileContents(LocalDataManager.FILE_NAME_TABLE_OPTION, false);
		PacketDataOption[]	li				= JsonReader.Deserialize<PacketDataOption[]>(strDataFile);

		LoadTableSpecOption(li);
	}

	/// <summary>
	/// Stores every raw pair, then copies known keys into fields, statics and other singletons, and
	/// rebuilds the per-reward ad limits in AdNetworkManager. A repeated option_id makes Add throw
	/// before any of that runs.
	/// </summary>
	private	void	LoadTableSpecOption(PacketDataOption[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableOption.Clear();
			// Setting this to null makes IsEnableLocalPush reparse LOCAL_PUSH_ENABLE_INDEX from
			// the new options on its next call.
			listEnabledLocalPushIndex = null;

			foreach (PacketDataOption re in lists)
			{
				m_dicTableOption.Add(re.option_id, re.option_value);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_OPTION);

			// TryParse writes its out value even on failure, so a bad value first sets the static
			// to 0 and this branch then replaces it with MapData.MaxEpisode; a missing key skips
			// the parse and takes the same fallback.
			if (!m_dicTableOption.ContainsKey("MAX_EPISODE_M") || !int.TryParse(m_dicTableOption["MAX_EPISODE_M"], out LockedEpisodeNum))
			{
				LockedEpisodeNum				= MapData.MaxEpisode;
			}

			// A missing or unparsable stage limit falls back to 3.
			if (!m_dicTableOption.ContainsKey("MAX_STAGE_M") || !int.TryParse(m_dicTableOption["MAX_STAGE_M"], out LockedStageNum))
			{
				LockedStageNum				= 3;
			}

			if (m_dicTableOption.ContainsKey("BONUS_KEY_TIME"))
			{
				// Writes straight into PlayerDataManager's static; a present but unparsable value
				// leaves it at 0.
				int.TryParse(m_dicTableOption["BONUS_KEY_TIME"], out PlayerDataManager.BonusLevelKeyRefillTimeSec);
			}

			if (m_dicTableOption.ContainsKey("BONUS_KEY_COUNT"))
			{
			}

			// Both key counts are set from the same option value, so after this step they are
			// equal.
			if (m_dicTableOption.ContainsKey("BONUS_KEY_COUNT_NEW"))
			{
				int.TryParse(m_dicTableOption["BONUS_KEY_COUNT_NEW"],	out PlayerDataManager.PlayConditionBonusLevelKeyCount);
				int.TryParse(m_dicTableOption["BONUS_KEY_COUNT_NEW"],	out PlayerDataManager.AutoIncreaseMaxBonusLevelKeyCount);
			}

			if (m_dicTableOption.ContainsKey("BONUS_KEY_MAX"))
			{
				int.TryParse(m_dicTableOption["BONUS_KEY_MAX"],	out PlayerDataManager.DefaultMaxBonusLevelKeyCount);
			}

			// Example: "10,25,abc" becomes [10, 25, 0], because a failed TryParse leaves val at 0.
			// The old list is cleared only when the key exists.
			if (m_dicTableOption.ContainsKey("FB_LOGIN_LEVEL") && m_dicTableOption["FB_LOGIN_LEVEL"] != null)
			{
				InductLoginLevel.Clear();
				string[] splitStr = m_dicTableOption["FB_LOGIN_LEVEL"].Split(',');
				for (int i = 0; i < splitStr.Length; i++)
				{
					int	val = 0;
					int.TryParse(splitStr[i], out val);
					InductLoginLevel.Add(val);
				}
			}

			// The SetOptionValue overloads keep a field unchanged only when its key is absent; the
			// overloads define how present values are parsed.
			SetOptionValue("FB_LOGIN_REWARD_COIN",		ref InductLoginRewardCoin);
			SetOptionValue("STARTER_PACK_UNLOCK_V2",	ref StarterPackUnlockLevel);
			SetOptionValue("STARTER_PACK_INSTALL",		ref StarterPackUnlockInstalledDays);
			SetOptionValue("TUTORIAL_FREE_COIN_LEVEL",	ref TutorialBuyCoinLevel);
			SetOptionValue("TUTORIAL_USE_HAMMER_LEVEL",	ref TutorialUseBoosterHammer);
			SetOptionValue("TUTORIAL_USE_CRANE_LEVEL",	ref TutorialUseBoosterCandyCrane);
			SetOptionValue("TUTORIAL_USE_PACK_LEVEL",	ref TutorialUseBoosterCandyPack);
			SetOptionValue("TUTORIAL_USE_SHUFFLE_LEVEL",	ref TutorialUseBoosterShuffle);
			SetOptionValue("TUTORIAL_USE_PRE_LEVEL",	ref TutorialUseBoosterPre);
			SetOptionValue("RATE_REWARD_FREE_COIN",		ref rateRewardFreeCoin);
			SetOptionValue("LEVEL_FAIL_BONUS_COUNT",		ref LevelFailBonusCount);
			SetOptionValue("SESSION_TIME_MINUTE",		ref SessionTimeMinute);
			SetOptionValue("RATING_STORE_URL",			ref rateStoreUrl);
			SetOptionValue("RATING_CS_URL",				ref rateCsUrl);
			SetOptionValue("FAQ_CS_URL",					ref faqCsUrl);
			SetOptionValue("MAX_RATING_RETRY_COUNT",		ref maxRatingRetryCount);
			SetOptionValue("DAILY_BONUS_START_LEVEL",	ref DailyBonusStartLevel);
			SetOptionValue("INTERSTITIAL_AD_START_LEVEL", ref InterstitialAdStartLevel);
			SetOptionValue("INTERSTITIAL_AD_START_SESSION_TIME_SEC", ref InterstitialAdStartSessionTimeSec);

			// Called once the two interstitial options above have been applied and before the
			// remaining options are read.
			MonoSingleton<PlayerDataManager>.Instance.StartInterstitialAdRemain();
			
			SetOptionValue("BANNER_AD_ON",				ref bannerAdOn);
			SetOptionValue("AD_TIMESTAMP",				ref adTimeStamp);
			SetOptionValue("ENABLE_AGE_INFO_POPUP",     ref EnableAgeInfoPopup);
			SetOptionValue("DAILY_BONUS_LEVEL_2",		ref DailyBonusLevelStartLevel);
			SetOptionValue("MIN_RATING_TIME_GAP",		ref minRatingTimeGap);
			SetOptionValue("MAX_SKIP_LOBBY_LEVEL",		ref MaxSkipLobbyLevel);
			SetOptionValue("SEQUENCE_COUNT_VIDEO_COIN",	ref sequenceWinCountForVideoCoinView);
			SetOptionValue("SEQS_WIN_COUNT_REDUCE_MOVE",	ref sequenceWinCountForReducingMove);
			SetOptionValue("VIRAL_WAIT_TICK",			ref viralWaitTick);
			SetOptionValue("VIRAL_TICK_GAP",				ref viralTickGap);
			SetOptionValue("VIRAL_CONDITION_WAIT_TICK",	ref viralConditionWaitTick);
			SetOptionValue("VIRAL_CONDITION_TICK_GAP",	ref viralConditionTickGap);
			SetOptionValue("MAX_VIRAL_COUNT",			ref maxViralCount);
			SetOptionValue("ENABLE_PLAYITEM_INGAME",		ref enablePlayItemIngame);
			SetOptionValue("AD_REWARD_NEED_DAY_PACK",	ref adRewardNeedDayPackage);
			SetOptionValue("AD_REWARD_NEED_DAY_HELP",	ref adRewardNeedDayHelp);
			SetOptionValue("LUCKY_WAIT_TICK",			ref luckyWaitTick);
			SetOptionValue("OCC_PLAYABLE_MIN_LEVEL",		ref OCCPlayableMinLevel);
			SetOptionValue("MAX_STEP_SPIN_COUNT",		ref maxStepSpinCount);
			SetOptionValue("ENABLE_STEP_SPIN",			ref enableStepSpin);
			SetOptionValue("STEP_SPIN_START_LEVEL",		ref stepSpinStartLevel);
			SetOptionValue("ENABLE_BUY_UNLIMITED_LIFE",	ref enablePurchaseUnlimitedLife);
			SetOptionValue("ENABLE_BOOSTER_PACK_V2",		ref enableBoosterPackV2);
			SetOptionValue("ENABLE_BUY_BACK",			ref enableBuyBack);
			SetOptionValue("BUY_BACK_BOOSTER_COUNT",		ref buyBackBoosterCount);
			SetOptionValue("GUEST_BONUS_START_LEVEL",	ref guestBonusStartLevel);
			SetOptionValue("GUEST_BONUS_REWARDS_MINS",	ref guestBonusRewardMins);
			SetOptionValue("MLIFE_REWARD_COUNT",			ref messageLifeRewardCount);
			SetOptionValue("MLIFE_TGT_GROUP",			ref messageLifeTargetGroup);
			SetOptionValue("GUEST_BONUS_CHANCE",			ref guestBonusChance);
			SetOptionValue("ENABLE_IOS_INAPP_RATING_V2",				ref EnableIOSInAppRating);
			SetOptionValue("STAR_ADS_TGT_GROUP",			ref starAdsTargetGroup);
			SetOptionValue("SPIN_ADS_TGT_GROUP",			ref spinAdsTargetGroup);
			SetOptionValue("AD_SPIN_START_STEP",			ref adSpinStartStep);
			SetOptionValue("SPIN_CLOSE_LIMIT_COUNT",			ref spinCloseLimitCount);
			SetOptionValue("RATING_START_LEVEL",			ref ratingStartLevel);
			SetOptionValue("NEW_RATING_ON",							ref newRatingOn);
			SetOptionValue("ENABLE_AD_COIN_IN_POPUP",		ref enableAdCoinInPopup);
			SetOptionValue("LEAGUE_START_LEVEL",			ref leagueStartLevel);
			SetOptionValue("SUBSCRIPTION_START_LEVEL",		ref subscriptinoStartLevel);
			SetOptionValue("SUBSCRIBER_MOVE_DISCOUNT", ref subscriberMoveDiscount);
			SetOptionValue("BLOCK_ACCELERATION", ref BlockAcceleration);
			SetOptionValue("COMMON_EVENT_START_LEVEL", ref commonEventStartLevel);

			// The title loader download starts only when this key is present. The coroutine runs
			// on this object, so Unity stops it if this object is disabled or destroyed.
			if (m_dicTableOption.ContainsKey("TITLE_LOADER_BUNDLE_NAME"))
			{
				SeasonLoaderAssetBundleName	= m_dicTableOption["TITLE_LOADER_BUNDLE_NAME"];

				StartCoroutine(MonoSingleton<UIManager>.Instance.DownloadAssetBundleTitleLoaderBackground());
			}

			SetOptionValue("CP_ENABLE",					ref EnableDorteriaCrossPromotion);

			// Only the value 1 turns the test on; any other number or unparsable text turns it
			// off, while a missing key leaves the current value.
			if(m_dicTableOption.ContainsKey("ENABLE_AB_TEST_BLOCK_IMAGE"))
			{
				int	val	= 0;
				int.TryParse(m_dicTableOption["ENABLE_AB_TEST_BLOCK_IMAGE"], out val);

				EnableABTestBlockImage	= (val == 1 ? true : false);
			}

			if (m_dicTableOption.ContainsKey("AB_TEST_BLOCK_IMAGE_A_PROB"))
			{
				int.TryParse(m_dicTableOption["AB_TEST_BLOCK_IMAGE_A_PROB"],	out ABTestBlockImageAProb);
			}

			if (m_dicTableOption.ContainsKey("AB_TEST_BLOCK_IMAGE_B_PROB"))
			{
				int.TryParse(m_dicTableOption["AB_TEST_BLOCK_IMAGE_B_PROB"],	out ABTestBlockImageBProb);
			}

			// 광고보상 유저그룹구분 기간(설치일)
			if (m_dicTableOption.ContainsKey("AD_REWARD_GROUP_DIVISION"))
			{
				// A present but unparsable value leaves this static at 0.
				int.TryParse(m_dicTableOption["AD_REWARD_GROUP_DIVISION"],		out AdServerOptionData.UserGroupDivideInstallDays);
			}

			// Cleared before the Add calls below so that applying options again does not throw on
			// a reward type that is already there; the blocks below add one entry per reward type,
			// fourteen in all.
			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Clear();

			// 생명 광고보상
			int		Enable			= 0;
			int		LimitG1			= 0;
			int		LimitG2			= 0;
			int		CoolTime		= 0;

			// Each reward block follows this pattern: build a disabled entry, and only when
			// ENABLE_<type> parses to exactly 1, fill in the group 1 and group 2 daily limits and
			// the cool time, each 0 when its key is missing. The entry is added either way, so
			// every type is present afterwards.
			AdServerOptionData	adOpData	= new AdServerOptionData(AdRewardType.Life);
			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_LIFE"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_LIFE"],			out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_G1_DLIMIT_LIFE"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G1_DLIMIT_LIFE"],	out LimitG1);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_G2_DLIMIT_LIFE"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G2_DLIMIT_LIFE"],	out LimitG2);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_COOL_TIME_LIFE"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_COOL_TIME_LIFE"],	out CoolTime);
				}

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
				adOpData.coolTime	= CoolTime;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.Life, adOpData);

			// 열쇠 광고보상

			adOpData	= new AdServerOptionData(AdRewardType.BonusLevelKey);

			// The locals are reset between blocks so that a missing key does not inherit the
			// previous reward's value.
			CoolTime = LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_KEY"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_KEY"],			out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_G1_DLIMIT_KEY"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G1_DLIMIT_KEY"],	out LimitG1);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_G2_DLIMIT_KEY"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G2_DLIMIT_KEY"],	out LimitG2);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_COOL_TIME_KEY"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_COOL_TIME_KEY"],	out CoolTime);
				}

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
				adOpData.coolTime	= CoolTime;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.BonusLevelKey, adOpData);

			// 부스터 놀이시작 광고보상
			adOpData	= new AdServerOptionData(AdRewardType.PlayWithItem);

			CoolTime = LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_PLAYITEM"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_PLAYITEM"],		out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_G1_DLIMIT_PLAY"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G1_DLIMIT_PLAY"],	out LimitG1);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_G2_DLIMIT_PLAY"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G2_DLIMIT_PLAY"],	out LimitG2);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_COOL_TIME_PLAY"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_COOL_TIME_PLAY"],	out CoolTime);
				}

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
				adOpData.coolTime	= CoolTime;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.PlayWithItem, adOpData);

			// 하트팩 광고보상
			adOpData	= new AdServerOptionData(AdRewardType.Coin);

			CoolTime = LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_COIN"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_COIN"],			out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_G1_DLIMIT_COIN"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G1_DLIMIT_COIN"],	out LimitG1);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_G2_DLIMIT_COIN"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G2_DLIMIT_COIN"],	out LimitG2);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_COOL_TIME_COIN"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_COOL_TIME_COIN"],	out CoolTime);
				}

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
				adOpData.coolTime	= CoolTime;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.Coin, adOpData);

			// 주간부스터 팩 광고보상
			adOpData	= new AdServerOptionData(AdRewardType.PreBooster);

			// The pre-booster reward is the only one with a third limit group, GP.
			int		LimitGP		= 0;
			LimitGP = CoolTime = LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_PRE"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_PRE"],			out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_G1_DLIMIT_PRE"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G1_DLIMIT_PRE"],	out LimitG1);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_G2_DLIMIT_PRE"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G2_DLIMIT_PRE"],	out LimitG2);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_GP_DLIMIT_PRE"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_GP_DLIMIT_PRE"],	out LimitGP);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_COOL_TIME_PRE"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_COOL_TIME_PRE"],	out CoolTime);
				}

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
				adOpData.D1LimitGP	= LimitGP;
				adOpData.coolTime	= CoolTime;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.PreBooster, adOpData);

			// 보물상자 패키지 광고보상
			adOpData	= new AdServerOptionData(AdRewardType.Package);

			// This block and the ones after it never set coolTime, so their entries keep whatever
			// value the AdServerOptionData constructor gives.
			LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_PACK"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_PACK"],			out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_G1_DLIMIT_PACK"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G1_DLIMIT_PACK"],	out LimitG1);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_G2_DLIMIT_PACK"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G2_DLIMIT_PACK"],	out LimitG2);
				}

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.Package, adOpData);

			// 바이럴 보상
			adOpData	= new AdServerOptionData(AdRewardType.ViralTime);

			LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_VIRAL"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_VIRAL"],		out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_G1_DLIMIT_VIRAL"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G1_DLIMIT_VIRAL"],	out LimitG1);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_G2_DLIMIT_VIRAL"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G2_DLIMIT_VIRAL"],	out LimitG2);
				}

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.ViralTime, adOpData);

			// 1코인 보상
			adOpData	= new AdServerOptionData(AdRewardType.OneCoin);

			LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_OC"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_OC"],			out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_G1_DLIMIT_OC"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G1_DLIMIT_OC"],	out LimitG1);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_G2_DLIMIT_OC"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G2_DLIMIT_OC"],	out LimitG2);
				}

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.OneCoin, adOpData);

			// 친구에게 도움요청 보상
			adOpData	= new AdServerOptionData(AdRewardType.Help);

			LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_HELP"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_HELP"],		out Enable);
			}

			if (Enable == 1)
			{
				// Help has no limit options; when it is enabled, both groups get a fixed daily
				// limit of 1.
				LimitG1 = LimitG2 = 1;

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.Help, adOpData);

			// 별X2 보상
			adOpData	= new AdServerOptionData(AdRewardType.Star);

			LimitG2	= LimitG1 = Enable	= 0;

			LimitG1 = LimitG2 = 100;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_STAR"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_STAR"],		out Enable);
			}

			if (Enable == 1)
			{
				// Star likewise ignores limit options and uses a fixed limit of 100 for each
				// group.
				LimitG1 = LimitG2 = 100;

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.Star, adOpData);

			// 특정시간 후 보상
			adOpData	= new AdServerOptionData(AdRewardType.SpecificTime);

			LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_ST"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_ST"],			out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_G1_DLIMIT_ST"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G1_DLIMIT_ST"],	out LimitG1);
				}

				if (m_dicTableOption.ContainsKey("AD_REWARD_G2_DLIMIT_ST"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_G2_DLIMIT_ST"],	out LimitG2);
				}

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.SpecificTime, adOpData);

			// 비회원 갓챠 보상
			adOpData	= new AdServerOptionData(AdRewardType.GuestBonus);

			LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_GUEST"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_GUEST"],		out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_DLIMIT_GUEST"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_DLIMIT_GUEST"],	out LimitG1);
				}

				// Guest bonus reads a single daily limit and copies it to both groups; the message
				// life and spin blocks below do the same.
				LimitG2 = LimitG1;

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.GuestBonus, adOpData);

			// 메세지라이프 보상
			adOpData	= new AdServerOptionData(AdRewardType.MessageLife);

			LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_MLIFE"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_MLIFE"],		out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_DLIMIT_MLIFE"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_DLIMIT_MLIFE"],	out LimitG1);
				}

				LimitG2 = LimitG1;

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.MessageLife, adOpData);

			// 스핀 광고보상
			adOpData	= new AdServerOptionData(AdRewardType.Spin);

			LimitG2 = LimitG1 = Enable = 0;

			adOpData.isEnable	= false;
			if (m_dicTableOption.ContainsKey("ENABLE_AD_REWARD_SPIN"))
			{
				int.TryParse(m_dicTableOption["ENABLE_AD_REWARD_SPIN"],		out Enable);
			}

			if (Enable == 1)
			{
				if (m_dicTableOption.ContainsKey("AD_REWARD_DLIMIT_SPIN"))
				{
					int.TryParse(m_dicTableOption["AD_REWARD_DLIMIT_SPIN"],	out LimitG1);
				}

				LimitG2 = LimitG1;

				adOpData.isEnable	= true;
				adOpData.D1LimitG1	= LimitG1;
				adOpData.D1LimitG2	= LimitG2;
			}

			MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.Add(AdRewardType.Spin, adOpData);
			// 그레텔스 트리 컨텐츠 오픈
			EnableGretelsTreeContents = false;
			SetOptionValue("ENABLE_GRETELS_TREE",		ref EnableGretelsTreeContents);
			SetOptionValue("META1_OPEN_LEVEL",		ref GretelsTreeContentsOpenLevel);
			SetOptionValue("LIMIT_DAY_DOUBLE_COIN_SHOP",	ref LimitDayDoubleCoinShop);

			SetOptionValue("ENABLE_DOUBLE_COIN_SHOP", ref EnableDoubleCoinShop);
			SetOptionValue("ENABLE_IOS_INAPP_APPSTORE_CP", ref EnableiOSInAppAppStoreCrossPromotion);
			SetOptionValue("ENABLE_ANDROID_APPQUIT_CP", ref EnableAndroidAppQuitCrossPromotionPopup);
			SetOptionValue("ENABLE_RANDOM_BOX", ref EnableRandomBox);
			SetOptionValue("LOADING_INFO_MIN_2X2_MAKE_COUNT", ref LoadingTipHowToMaked2X2MinCount);
			SetOptionValue("ENABLE_FB_APPEVENT", ref EnableFBPredefinedAppEvent);
			SetOptionValue("ENABLE_FB_APPEVENT_PURCHASE", ref EnableFBPredefinedAppEventPurchase);

			SetOptionValue("RESET_QUEST_LIMIT_DAY", ref ResetQuestLimitDay);
			SetOptionValue("QUEST_START_LEVEL", ref QuestStartLevel);
			SetOptionValue("QUEST_ALL_CLEAR_REWARD_INDEX", ref QuestAllCelarRewardItemIndex);
			SetOptionValue("QUEST_ALL_CLEAR_REWARD_COUNT", ref QuestAllClearRewardCount);
			SetOptionValue("RESET_QUEST_COOL_TIME_HOUR", ref ResetQuestCoolTimeHour);
			SetOptionValue("DAILY_BONUS_LEVEL_NOTI_MIN_DAY", ref DailyBonusLevelNotiMinDay);
			SetOptionValue("OCC_MID_REWARD_LEVEL", ref OCCMidRewardLevel);
			SetOptionValue("CHECK_ANDROID_BUNDLE_NAME", ref CheckAndroidBundleName);

			SetOptionValue("ENABLE_LOBBY_ICON_UX_TEST", ref EnableLobbyIconUXTest);

			// 시즌이벤트 정보 추출
			if(m_dicTableOption.ContainsKey("SEASON_EVENT"))
			{
				// The list is rebuilt only when SEASON_EVENT exists; without the key the previous
				// entries remain. The value is split on '/', and each segment is parsed by the
				// SeasonEventPackData constructor, so "a/b" yields two entries.
				m_listSeasonEventPackData.Clear();

				string	eventStr	= m_dicTableOption["SEASON_EVENT"];
				string[]	seasonEventSplit	= eventStr.Split('/');

				foreach(string sp in seasonEventSplit)
				{
					m_listSeasonEventPackData.Add(new SeasonEventPackData(sp));
				}
			}
		}
	}

	private	void	LoadTableSpecItem(PacketDataSpecItem items)
	{
		// All four shop arrays must be present, or nothing is loaded or marked. Rows from every
		// shop share one dictionary keyed by iid, so an iid repeated across shops makes Add throw.
		if (items != null && items.shop_life != null && items.shop_ingame != null && items.shop_bonus != null && items.shop_lobby != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableItemShop.Clear();
			m_dicUniqueBoosterShopData.Clear();

			foreach (PacketDataSpecItemData re in items.shop_life)
			{
				m_dicTableItemShop.Add(re.iid, re);
			}

			foreach (PacketDataSpecItemData re in items.shop_ingame)
			{
				m_dicTableItemShop.Add(re.iid, re);

				// Only in-game rows feed the per-booster map, and the first row for each booster
				// type wins; an iid_seq with no booster mapping is stored under BoosterType.NONE.
				if (!m_dicUniqueBoosterShopData.ContainsKey(GetBoosterTypeFromServerItemIndex((ServerItemIndex) re.iid_seq)))
				{
					m_dicUniqueBoosterShopData.Add(GetBoosterTypeFromServerItemIndex((ServerItemIndex) re.iid_seq), re);
				}
			}

			foreach (PacketDataSpecItemData re in items.shop_bonus)
			{
				m_dicTableItemShop.Add(re.iid, re);
			}

			foreach (PacketDataSpecItemData re in items.shop_lobby)
			{
				m_dicTableItemShop.Add(re.iid, re);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_SPEC_ITEM);
		}
	}

	private	void	LoadTableSpecOpenGraph(PacketDataOpenGraph[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableOpenGraph.Clear();

			foreach (PacketDataOpenGraph re in lists)
			{
				m_dicTableOpenGraph.Add(re.num, re);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_OPEN_GRAPH);
		}
	}

	private	void	LoadTableSpecDailyBonusLevelReward(PacketDataSpecDailyBonusLevelReward[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableDailyBonusLevelReward.Clear();

			foreach (PacketDataSpecDailyBonusLevelReward re in lists)
			{
				// Rows whose ver differs from PopupDailyBonusLevelReward.RewardTableVersion are
				// dropped, so only the current reward version is kept.
				if (PopupDailyBonusLevelReward.RewardTableVersion == re.ver)
				{
					m_dicTableDailyBonusLevelReward.Add(re.rid, re);
				}
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_SPEC_DAILY_BONUS_LEVEL_REWARD);
		}
	}

	private	void	LoadTableSpecLeagueReward(PacketDataSpecLeagueReward[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableLeagueReward.Clear();

			foreach (PacketDataSpecLeagueReward re in lists)
			{
				m_dicTableLeagueReward.Add(re.id, re);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_SPEC_LEAGUE_REWARD);
		}
	}

	private	void	LoadTableSpecStepSpinReward(PacketDataSpecStepSpinReward[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableStepSpinReward.Clear();

			foreach (PacketDataSpecStepSpinReward re in lists)
			{
				m_dicTableStepSpinReward.Add(re.rid, re);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_SPEC_STEP_SPIN_REWARD);
		}
	}

	/// <summary>
	/// Groups rows by tree_code: the distinct codes are collected in first-seen order, then each
	/// TreeObjectSpecData is built from its code and the full row array, from which it takes its
	/// own rows. For example, codes 1, 1, 2 give two entries, for 1 and 2.
	/// </summary>
	private	void	LoadTableSpecTree(PacketDataSpecTree[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableTree.Clear();

			List<int>	li	= new List<int>();

			foreach (PacketDataSpecTree re in lists)
			{
				if (!li.Contains(re.tree_code))
				{
					li.Add(re.tree_code);
				}
			}

			for (int i = 0; i < li.Count; i++)
			{
				m_dicTableTree.Add(li[i], new TreeObjectSpecData(li[i], lists));
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_SPEC_TREE);
		}
	}

	private	void	LoadTableSpecItemInfo(PacketDataSpecItemInfo[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicItemInfo.Clear();

			foreach (PacketDataSpecItemInfo re in lists)
			{
				// Keyed by iid, but marked under the daily item file name, which is the name
				// LoadTableFromLocalFile checks for this table.
				m_dicItemInfo.Add(re.iid, re);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_DAILY_ITEM);
		}
	}

	private	void	LoadTableSpecSubscription(PacketDataSpecSubscription[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableSubscription.Clear();

			foreach (PacketDataSpecSubscription re in lists)
			{
				m_dicTableSubscription.Add(re.ss_idx, re);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_SUBSCRIPTION);
		}
	}

	private	void	LoadTableSpecPackage(PacketDataSpecPackage[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTablePackage.Clear();

			foreach (PacketDataSpecPackage re in lists)
			{
				m_dicTablePackage.Add(re.sp_idx, re);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_PACKAGE);
		}
	}

	private	void	LoadTableSpecQuest(PacketDataSpecQuest[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableQuest.Clear();

			// Besides rebuilding the table, computes each row's questType from its category and
			// clear_type. For rows whose is_use is not 1, it closes every matching user quest that
			// is neither rewarded nor complete by setting its progress to the clear count and
			// flagging the reward as received. This reads QuestManager's user data as it stands
			// when the table loads.
			foreach (PacketDataSpecQuest re in lists)
			{
				m_dicTableQuest.Add(re.id, re);
				m_dicTableQuest[re.id].questType	= QuestManager.ConvertToQuestType(m_dicTableQuest[re.id].category, m_dicTableQuest[re.id].clear_type);
				if(re.is_use != 1)
				{
					for(int i=0;i<MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count;i++)
					{
						if(MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].index == re.id)
						{
							if(!MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].isRecvReward && !MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].IsComplete())
							{
								MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].progressNum	= MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].clearNum;
								MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].isRecvReward	= true;
							}
						}
					}
				}
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_QUEST);
		}
	}

	private void LoadTableSpecIconLocation(PacketDataSpecIconLocation[] lists)
	{
		if (lists != null)
		{
			m_dicTableIconLocation.Clear();

			foreach (PacketDataSpecIconLocation re in lists)
			{
				m_dicTableIconLocation.Add(re.iid, re);
			}

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_SPEC_ICON_LOCATION);
		}
	}

	/// <summary>
	/// After rebuilding, recomputes PlayableEpisodeMax, so the static follows whichever episode
	/// table was loaded last.
	/// </summary>
	private	void	LoadTableSpecEpisode(PacketDataSpecEpisode[] lists)
	{
		if (lists != null)
		{
			// 현재 테이블이 있으면 기존 테이블은 내린다.
			m_dicTableEpisode.Clear();

			foreach (PacketDataSpecEpisode re in lists)
			{
				m_dicTableEpisode.Add(re.episode, re);
			}

			listLoadedTable.Add(LocalDataManager.GetLocalEpsidoeTableName());

			PlayableEpisodeMax = GetEnableMaxEpsiodeByAppVersion();
		}
	}

	/// <summary>
	/// Unlike the spec loaders, level data is pushed to MapData and written to the cache right
	/// away, so LoadTableFromLocalFile only has to read it back on later starts.
	/// </summary>
	private	void	LoadTableSpecGameLevelData(PacketGameLevelData[] lists)
	{
		if (lists != null)
		{
			MapData.ReceiveServerGameData(lists);

			LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_LEVEL_DATA, JsonWriter.Serialize(lists));

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_LEVEL_DATA);
		}
	}

	/// <summary>
	/// Follows the same push, write and mark sequence as the level data, for map rows.
	/// </summary>
	private	void	LoadTableSpecGameMapData(PacketGameMapData[] lists)
	{
		if (lists != null)
		{
			MapData.ReceiveServerMapData(lists);

			LocalDataManager.SaveFile(false, LocalDataManager.FILE_NAME_TABLE_MAP_DATA, JsonWriter.Serialize(lists));

			listLoadedTable.Add(LocalDataManager.FILE_NAME_TABLE_MAP_DATA);
		}
	}

	/// <summary>
	/// Scans the tutorials in dictionary enumeration order and returns the first tid whose gid
	/// matches and whose use is 1, or 0 when none does.
	/// </summary>
	public int GetGameStartTutorialIndex(int gid)
	{
		foreach (int tid in m_dicTableTutorial.Keys)
		{
			if (m_dicTableTutorial[tid].gid == gid && m_dicTableTutorial[tid].use == 1)
			{
				return tid;
			}
		}

		return 0;
	}

	public PacketDataTutorial GetTutorialData(int tutorialIndex)
	{
		if (m_dicTableTutorial.ContainsKey(tutorialIndex))
		{
			return m_dicTableTutorial[tutorialIndex];
		}

		return null;
	}

	/// <summary>
	/// Maps a booster type to its server item index; types without a case, such as PrePlusMove4 to
	/// PrePlusMove7, give NONE.
	/// </summary>
	public int GetBoosterItemIndex(Booster.BoosterType boosterType)
	{
		switch (boosterType)
		{
			case Booster.BoosterType.Hammer:	return (int)ServerItemIndex.BoosterHammer;
			case Booster.BoosterType.CandyPack: return (int)ServerItemIndex.BoosterCandyPack;
			case Booster.BoosterType.CandyCrane: return (int)ServerItemIndex.BoosterCrane;
			case Booster.BoosterType.Shuffle: return (int)ServerItemIndex.BoosterShuffle;
			case Booster.BoosterType.CandySpecial: return (int)ServerItemIndex.BoosterCandySpecial;
			case Booster.BoosterType.PrePlusMove: return (int)ServerItemIndex.PreBoosterPlusMove;
			case Booster.BoosterType.PreWhiteCandy: return (int)ServerItemIndex.PreBoosterWhiteCandy;
			case Booster.BoosterType.PreCandyPack: return (int)ServerItemIndex.PreBoosterCandyPack;
		}

		return (int)ServerItemIndex.NONE;
	}

	/// <summary>
	/// The reverse mapping, used to key m_dicUniqueBoosterShopData; unlike GetBoosterItemIndex it
	/// also covers the plus-4 to plus-7 move pre-boosters.
	/// </summary>
	public static Booster.BoosterType GetBoosterTypeFromServerItemIndex(ServerItemIndex itemIndex)
	{
		switch (itemIndex)
		{
			case ServerItemIndex.BoosterHammer:			return Booster.BoosterType.Hammer;
			case ServerItemIndex.BoosterCandyPack:		return Booster.BoosterType.CandyPack;
			case ServerItemIndex.BoosterCrane:			return Booster.BoosterType.CandyCrane;
			case ServerItemIndex.BoosterShuffle:		return Booster.BoosterType.Shuffle;
			case ServerItemIndex.BoosterCandySpecial:	return Booster.BoosterType.CandySpecial;
			case ServerItemIndex.PreBoosterPlusMove:	return Booster.BoosterType.PrePlusMove;
			case ServerItemIndex.PreBoosterWhiteCandy:	return Booster.BoosterType.PreWhiteCandy;
			case ServerItemIndex.PreBoosterCandyPack:	return Booster.BoosterType.PreCandyPack;
			case ServerItemIndex.PreBoosterPlus4Move:	return Booster.BoosterType.PrePlusMove4;
			case ServerItemIndex.PreBoosterPlus5Move:	return Booster.BoosterType.PrePlusMove5;
			case ServerItemIndex.PreBoosterPlus6Move:	return Booster.BoosterType.PrePlusMove6;
			case ServerItemIndex.PreBoosterPlus7Move:	return Booster.BoosterType.PrePlusMove7;
		}

		return Booster.BoosterType.NONE;
	}

	/// <summary>
	/// Returns 0 when no in-game shop row exists for the type.
	/// </summary>
	public int GetBoosterUnlockLevel(Booster.BoosterType boosterType)
	{
		if (m_dicUniqueBoosterShopData.ContainsKey(boosterType))
		{
			return m_dicUniqueBoosterShopData[boosterType].unlock_level;
		}

		return 0;
	}

	public PacketDataSpecItemData GetBoosterItemShopData(Booster.BoosterType boosterType)
	{
		if (m_dicUniqueBoosterShopData.ContainsKey(boosterType))
		{
			return m_dicUniqueBoosterShopData[boosterType];
		}

		return null;
	}

	/// <summary>
	/// Applies options that arrive with a game info packet. A MIN_VERSION above the running app
	/// version opens the forced update popup and returns at once, so options after it in the array
	/// are not applied; this check is skipped for game-end packets and while UpdateURL is empty.
	/// </summary>
	public	void	UpdateRealTimeOptionTable(PacketDataGameInfoSubSpec specData, bool isGameEndPacket)
	{
		if (specData != null && specData.tail_option != null && specData.tail_option.Length > 0)
		{
			int		val = 0;
			foreach (PacketDataOption option_data in specData.tail_option)
			{
				if (!isGameEndPacket && option_data.option_id == "MIN_VERSION")
				{
					int.TryParse(option_data.option_value, out val);
					if (!string.IsNullOrEmpty(UpdateURL) && GlobalSetting.ConfigData.AppVersionNumber < val)
					{
						// 강제 업데이트 
						AppEventManager.m_TempBox.isOpenedUpdatePopup	= true;
						AppEventManager.m_TempBox.forceUpdate			= true;

						PopupCombination cPopup = (PopupCombination)MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupUpdateForce, false, onOK: MonoSingleton<UIManager>.Instance.OnPopupForceUpdate);
						cPopup.strDesc = GetLangValue("INGAME_FORCE_UPDATE_DESC");
						return;
					}
				}

				if (option_data.option_id == "ENABLE_RATING_LEVEL")
				{
					int.TryParse(option_data.option_value, out val);

					m_RealTimeOptionData.IsEnableUserLevelRating	= (val == 1 ? true : false);
				}

				// Parses a comma list of single levels and inclusive ranges: "3,10-12" yields 3,
				// 10, 11, 12. A bad bound parses as 0, so "5-x" adds nothing and "x-2" adds 0, 1,
				// 2; a piece with more than one dash is tried as a plain number and skipped.
				if (option_data.option_id == "RATING_LEVEL_LIST")
				{
					m_RealTimeOptionData.ListRatingLevel.Clear();

					string[]	splitNumber		= { };
					int			gapLv			= 0;
					int			minLv			= 0;
					int			maxLv			= 0;

					if (!string.IsNullOrEmpty(option_data.option_value))
					{
						string[]	splitData		= option_data.option_value.Split(',');

						for (int j = 0; j < splitData.Length; j++)
						{
							splitNumber	= splitData[j].Split('-');

							if (splitNumber.Length == 2)
							{
								int.TryParse(splitNumber[0], out minLv);
								int.TryParse(splitNumber[1], out maxLv);

								for (gapLv = minLv; gapLv <= maxLv; gapLv++)
								{
									m_RealTimeOptionData.ListRatingLevel.Add(gapLv);
								}
							}
							else
							{
								int	ratingLv	= 0;

								if (int.TryParse(splitData[j], out ratingLv))
								{
									m_RealTimeOptionData.ListRatingLevel.Add(ratingLv);
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A level is locked only when its id is past the limit from GetLimitLevel; the limit level
	/// itself is playable.
	/// </summary>
	public static	bool	IsLockedLevel(int gid)
	{
		return (GetLimitLevel() < gid);
	}

	/// <summary>
	/// The episode at LockedEpisodeNum is still open; only later episodes are locked.
	/// </summary>
	public static	bool	IsLockedEpisode(int epi)
	{
		return LockedEpisodeNum < epi;
	}

	/// <summary>
	/// Counts the levels of all fully open episodes plus the open stages of the last one. Assuming
	/// 60 levels per episode and 20 per stage, episode 3 with stage 2 gives 2*60 + 2*20 = 160.
	/// </summary>
	public static	int		GetLimitLevel()
	{
		return (LockedEpisodeNum - 1) * MapData.LEVEL_NORMAL_COUNT_PER_EPISODE + (LockedStageNum * MapData.LEVEL_COUNT_PER_STAGE);
	}
	
	/// <summary>
	/// Returns the reward_count of the first row whose item_idx matches, or 0 when no row does.
	/// </summary>
	public int GetDailyRewardBuffCountFromIID(int iid)
	{
		if (m_dicTableDailyReward == null) { return 0; }

		foreach (PacketDataTableDailyReward reward in m_dicTableDailyReward.Values)
		{
			if (iid == reward.item_idx)
			{
				return reward.reward_count;
			}
		}

		return 0;
	}

	public int GetDailySpinRewardBuffCountFromIID(int iid)
	{
		if (m_dicTableDailySpinReward == null) { return 0; }

		foreach (PacketDataTableDailySpinReward reward in m_dicTableDailySpinReward.Values)
		{
			if (iid == reward.item_idx)
			{
				return reward.reward_count;
			}
		}

		return 0;
	}

	/// <summary>
	/// Returns a new list of the rows for that league, empty when none match; it returns null only
	/// when the dictionary itself is null.
	/// </summary>
	public List<PacketDataSpecLeagueReward> GetLeagueRewardList(int league)
	{
		if (m_dicTableLeagueReward == null) { return null; }

		var li = new List<PacketDataSpecLeagueReward>();
		foreach (PacketDataSpecLeagueReward reward in m_dicTableLeagueReward.Values)
		{
			if (league == reward.league)
			{
				li.Add(reward);
			}
		}

		return li;
	}

	/// <summary>
	/// Picks the highest episode key whose version is at or below the app version, starting from 1.
	/// Example: versions {1:100, 2:100, 3:120} with app version 110 give 2. An empty table, or one
	/// where nothing qualifies, still gives 1.
	/// </summary>
	public int	GetEnableMaxEpsiodeByAppVersion()
	{
		int		maxEpIndex		= 1;
		int		currentAppVersion	= GlobalSetting.ConfigData.AppVersionNumber;

		// 최소 버전 체크 후 가능한 최대 에피소드를 구합니다.
		foreach (int key in m_dicTableEpisode.Keys)
		{
			if (currentAppVersion >= m_dicTableEpisode[key].version && key >= maxEpIndex)
			{
				maxEpIndex = key;
			}
		}

		return maxEpIndex;
	}

	/// <summary>
	/// True only when the episode row exists and the app version has reached its version.
	/// </summary>
	public bool IsPlayableEpisode(int episodeNo)
	{
		if (m_dicTableEpisode.ContainsKey(episodeNo) && GlobalSetting.ConfigData.AppVersionNumber >= m_dicTableEpisode[episodeNo].version)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns 0 for an episode with no row.
	/// </summary>
	public float GetTokenProb(int episodeNo)
	{
		if (m_dicTableEpisode.ContainsKey(episodeNo))
		{
			return m_dicTableEpisode[episodeNo].token_probability;
		}

		return 0;
	}
	
	public float GetMaxTokenCountPerOneLevel(int episodeNo)
	{
		if (m_dicTableEpisode.ContainsKey(episodeNo))
		{
			return m_dicTableEpisode[episodeNo].max_token;
		}

		return 0;
	}

	/// <summary>
	/// The message is fixed English text rather than a GetLangValue key.
	/// </summary>
	public void	RecommendUpdatePopupForPlayEpisode()
	{
		PopupCombination	pop		= (PopupCombination)MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupUpdate, onOK: OnPopupRecommendUpdateYes);
		pop.strDesc	= "Please update the app to play new episode! Would you update the app?";
	}

	/// <summary>
	/// Nothing happens when UpdateURL is empty.
	/// </summary>
	private	void	OnPopupRecommendUpdateYes()
	{
		if (!string.IsNullOrEmpty(UpdateURL))
		{
			Application.OpenURL(UpdateURL);
		}
	}

	/// <summary>
	/// Lazy cache of the LOCAL_PUSH_ENABLE_INDEX option, built on first use and reset to null
	/// whenever the options reload.
	/// </summary>
	private	List<int>	listEnabledLocalPushIndex	= null;

	public	bool	IsEnableLocalPush(int index)
	{
		// Example: the option "1,3,x" caches [1, 3, 0], so indexes 1, 3 and 0 (from the unparsable
		// piece) report enabled; without the key, every index reports disabled.
		if (listEnabledLocalPushIndex == null)
		{
			listEnabledLocalPushIndex	= new List<int>();

			if (m_dicTableOption.ContainsKey("LOCAL_PUSH_ENABLE_INDEX"))
			{
				string[]	splitData	= m_dicTableOption["LOCAL_PUSH_ENABLE_INDEX"].Split(',');

				for (int i = 0; i < splitData.Length; i++)
				{
					int val = 0;
					int.TryParse(splitData[i], out val);
					listEnabledLocalPushIndex.Add(val);
				}
			}
		}

		if (listEnabledLocalPushIndex.Contains(index)) return true;

		return false;
	}

	//-----------------------------------------------------------
	public void SetOptionValue(string key, ref int t)
	{
		// A present but unparsable value sets t to 0, because TryParse always writes its out
		// argument; only a missing key keeps t unchanged.
		if (m_dicTableOption.ContainsKey(key))
		{
			int.TryParse(m_dicTableOption[key], out t);
		}
	}

	public void SetOptionValue(string key, ref bool t)
	{
		if (m_dicTableOption.ContainsKey(key))
		{
			// Only the exact text "1" means true; "true", " 1" or "2" all give false.
			if (m_dicTableOption[key] == "1")
			{
				t = true;
			}
			else
			{
				t = false;
			}
		}
	}

	public void SetOptionValue(string key, ref string t)
	{
		if (m_dicTableOption.ContainsKey(key))
		{
			// Copies the raw text, so an empty option value replaces the default with an empty
			// string.
			t = m_dicTableOption[key];
		}
	}
	//-----------------------------------------------------------

	#region || Language || ////////////////////////////////////

	public string GetLangValue(string key)
	{
		// Missing keys give an empty string. Found values are trimmed, and each literal
		// backslash-n pair becomes a real newline, so table text can carry line breaks written as
		// two characters.
		if (!m_dicTableLang.ContainsKey(key))
		{
			return string.Empty;
		}

		return m_dicTableLang[key].lang_value.Trim().Replace("\\n", "\n");
	}

	public	void	SetFont(UnityEngine.UI.Text objText)
	{
		// Only Korean and Simplified Chinese swap fonts; for any other language the text keeps
		// whatever font it already has, including one set earlier for those two languages.
		if (GlobalSetting.GetSystemLanguage() == SystemLanguage.Korean && objText.font != MonoSingleton<UIManager>.Instance.FontKorean)
		{
			objText.font = MonoSingleton<UIManager>.Instance.FontKorean;
		}
		else if (GlobalSetting.GetSystemLanguage() == SystemLanguage.ChineseSimplified && objText.font != MonoSingleton<UIManager>.Instance.FontSimpledChinese)
		{
			objText.font = MonoSingleton<UIManager>.Instance.FontSimpledChinese;
		}
	}

	public void SetLangValue(UnityEngine.UI.Text objText, string key)
	{
		// A null text component is ignored, so no font or text is set.
		if (objText != null)
		{
			SetFont(objText);
			objText.text = GetLangValue(key);
		}
	}

	public string GetLangValueParam(string key, int level = 0, int point = 0, int star = 0, int count = 0, int episode = 0, int stage = 0, string name = null, string user_name = null, string item_name = null, string time = null, int sale = 0, int coin = 0, int token = 0)
	{
		// Replaces each placeholder found in the text with its argument, chosen by the
		// placeholder's position in listLangConvertFormatType. Example: "Clear [LEVEL] for [COIN]"
		// with level 12 and coin 50 gives "Clear 12 for 50". A string argument left null removes
		// its placeholder, as String.Replace does with a null replacement. Unknown keys return an
		// empty string.
		string	langSource	= GetLangValue(key);
		
		if (!string.IsNullOrEmpty(langSource))
		{
			for (int i = 0; i < listLangConvertFormatType.Count; i++)
			{
				if (langSource.Contains(listLangConvertFormatType[i]))
				{
					switch (i)
					{
						case (int)LangConvertFormatType.Level:		langSource	= langSource.Replace(listLangConvertFormatType[i], level.ToString()); break;

						case (int)LangConvertFormatType.Point:		langSource	= langSource.Replace(listLangConvertFormatType[i], point.ToString()); break;

						case (int)LangConvertFormatType.Star:		langSource	= langSource.Replace(listLangConvertFormatType[i], star.ToString()); break;

						case (int)LangConvertFormatType.Count:		langSource	= langSource.Replace(listLangConvertFormatType[i], count.ToString()); break;

						case (int)LangConvertFormatType.Episode:	langSource	= langSource.Replace(listLangConvertFormatType[i], episode.ToString()); break;

						case (int)LangConvertFormatType.Stage:		langSource	= langSource.Replace(listLangConvertFormatType[i], stage.ToString()); break;

						case (int)LangConvertFormatType.Name:		langSource	= langSource.Replace(listLangConvertFormatType[i], name); break;

						case (int)LangConvertFormatType.UserName:	langSource	= langSource.Replace(listLangConvertFormatType[i], user_name); break;

						case (int)LangConvertFormatType.ItemName:	langSource	= langSource.Replace(listLangConvertFormatType[i], item_name); break;

						case (int)LangConvertFormatType.Time:		langSource	= langSource.Replace(listLangConvertFormatType[i], time); break;

						case (int)LangConvertFormatType.Sale:		langSource	= langSource.Replace(listLangConvertFormatType[i], sale.ToString()); break;

						case (int)LangConvertFormatType.Coin:		langSource	= langSource.Replace(listLangConvertFormatType[i], coin.ToString()); break;

						case (int)LangConvertFormatType.Token:		langSource	= langSource.Replace(listLangConvertFormatType[i], token.ToString()); break;
					}
				}
			}
		}

		return langSource;
	}

	public void SetLangValueParam(UnityEngine.UI.Text objText, string key, int level = 0, int point = 0, int star = 0, int count = 0, int episode = 0, int stage = 0, string name = null, string user_name = null, string item_name = null, string time = null, int sale = 0, int coin = 0, int token = 0)
	{
		// Unlike SetLangValue, this has no null check, so objText must be non-null.
		SetFont(objText);
		objText.text = GetLangValueParam(key, level, point, star, count, episode, stage, name, user_name, item_name, time, sale, coin, token);
	}
	#endregion

	#region ||	OpenGraph	||
	// Replace으로 인해서 {}가 중첩되는 문자열을 처리해줍니다.
	private	void	postProcessOpenGraphTable()
	{
		// Turns each "{@" into "{" in the title, description and image text so these become
		// string.Format slots; it runs over every row on each call of LoadTableFromLocalFile.
		foreach (PacketDataOpenGraph data in m_dicTableOpenGraph.Values)
		{
			data.og_title = data.og_title.Replace("{@", "{");
			data.og_desc = data.og_desc.Replace("{@", "{");
			data.og_img = data.og_img.Replace("{@", "{");
		}
	}

	/// <summary>
	/// Maps indexes 1 to 5 to the row's param_1 to param_5 columns, which the format methods use as
	/// hashtable keys; any other index, or an unknown row, gives an empty string.
	/// </summary>
	private string getParamValue(int keyIndex, int paramIndex)
	{
		// 존재하지 않는 키
		if(!m_dicTableOpenGraph.ContainsKey(keyIndex))
		{
			return string.Empty;
		}

		if(paramIndex == 1)
		{
			return m_dicTableOpenGraph[keyIndex].param_1;
		}
		else if(paramIndex == 2)
		{
			return m_dicTableOpenGraph[keyIndex].param_2;
		}
		else if(paramIndex == 3)
		{
			return m_dicTableOpenGraph[keyIndex].param_3;
		}
		else if(paramIndex == 4)
		{
			return m_dicTableOpenGraph[keyIndex].param_4;
		}
		else if(paramIndex == 5)
		{
			return m_dicTableOpenGraph[keyIndex].param_5;
		}

		return string.Empty;
	}

	public string GetOpenGraphTitleText(int keyIndex, Hashtable hashTable)
	{
		// 존재하지 않는 키
		if(!m_dicTableOpenGraph.ContainsKey(keyIndex))
		{
			return string.Empty;
		}

		// 존재하지 않는 타이틀 텍스트 or string.Format 에러
		try {
			// Formats the title template with null as {0}, so the row's parameters line up as {1}
			// to {5}. Each argument is the caller's hashtable value under that parameter name;
			// Hashtable returns null for a missing key, which formats as empty. A bad template or
			// a null hashtable is caught and gives an empty string.
			return string.Format(m_dicTableOpenGraph[keyIndex].og_title,
					null,
					hashTable[getParamValue(keyIndex, 1)],
					hashTable[getParamValue(keyIndex, 2)],
					hashTable[getParamValue(keyIndex, 3)],
					hashTable[getParamValue(keyIndex, 4)],
					hashTable[getParamValue(keyIndex, 5)]
			);
		} catch(System.Exception) { }

		return string.Empty;
	}

	public string GetOpenGraphDescText(int keyIndex, Hashtable hashTable)
	{
		// 존재하지 않는 키
		if(!m_dicTableOpenGraph.ContainsKey(keyIndex))
		{
			return string.Empty;
		}

		// 존재하지 않는 설명 텍스트 or string.Format 에러
		try {
			// Uses the same null-first argument scheme as the title, applied to og_desc.
			return string.Format(m_dicTableOpenGraph[keyIndex].og_desc,
				null,
				hashTable[getParamValue(keyIndex, 1)],
				hashTable[getParamValue(keyIndex, 2)],
				hashTable[getParamValue(keyIndex, 3)],
				hashTable[getParamValue(keyIndex, 4)],
				hashTable[getParamValue(keyIndex, 5)]
			);
		} catch(System.Exception) { }

		return string.Empty;
	}

	public string GetOpenGraphImageURL(int keyIndex, Hashtable hashTable)
	{
		// 존재하지 않는 키
		if(!m_dicTableOpenGraph.ContainsKey(keyIndex))
		{
			return string.Empty;
		}
		
		// 존재하지 않는 이미지 URL or string.Format 에러
		try {
			// Uses the same scheme again for og_img, so image URLs can carry parameters as well.
			return string.Format(m_dicTableOpenGraph[keyIndex].og_img,
				null,
				hashTable[getParamValue(keyIndex, 1)],
				hashTable[getParamValue(keyIndex, 2)],
				hashTable[getParamValue(keyIndex, 3)],
				hashTable[getParamValue(keyIndex, 4)],
				hashTable[getParamValue(keyIndex, 5)]
			);
		} catch(System.Exception) { }

		return string.Empty;
	}

	public string GetOpenGraphReferralKey(int keyIndex)
	{
		// 존재하지 않는 키
		if(!m_dicTableOpenGraph.ContainsKey(keyIndex))
		{
			return string.Empty;
		}

		try {
			// Returns the referral key as text, or an empty string when the row is missing or the
			// conversion throws.
			return m_dicTableOpenGraph[keyIndex].referral_key.ToString();
		} catch(System.Exception) { }

		return string.Empty;
	}

	public int GetOpenGraphUnlockLevel(int keyIndex)
	{
		// 존재하지 않는 키
		if(!m_dicTableOpenGraph.ContainsKey(keyIndex))
		{
			return 0;
		}

		try {
			// Returns 0 for an unknown key.
			return m_dicTableOpenGraph[keyIndex].unlock_level;
		} catch(System.Exception) { }

		return 0;
	}

	public string GetOpenGraphJSON(string goUrl, string title, string imgUrl, string desc)
	{
		// Packs the four values into a Hashtable under og:url, og:title, og:image and
		// og:description and serializes it with JsonFx.
		Hashtable hashTable = new Hashtable();
		hashTable["og:url"] = goUrl;
		hashTable["og:title"] = title;
		hashTable["og:image"] = imgUrl;
		hashTable["og:description"] = desc;

		return JsonWriter.Serialize(hashTable);
	}

	public string GetOpenGraphJSON(int keyIndex, Hashtable titleHashTable, Hashtable descHashTable, Hashtable imgHashTable)
	{
		// Looks up the row's url, empty for an unknown key, and formats each text with its own
		// hashtable, so the title, description and image can use different parameter values.
		string goUrl = string.Empty;
		if(m_dicTableOpenGraph.ContainsKey(keyIndex))
		{
			goUrl = m_dicTableOpenGraph[keyIndex].url;
		}

		return GetOpenGraphJSON(goUrl, GetOpenGraphTitleText(keyIndex, titleHashTable),
							GetOpenGraphImageURL(keyIndex, imgHashTable),
							GetOpenGraphDescText(keyIndex, descHashTable)
							);
	}
	#endregion ||	/OpenGraph	||

	public static	bool	IsGameBuff(ServerItemIndex serverItemIndex)
	{
		// Only these six buff indices count as in-game buffs; every other index returns false.
		switch (serverItemIndex)
		{
			case ServerItemIndex.BuffCandyBomb:
			case ServerItemIndex.BuffHBomb:
			case ServerItemIndex.BuffVBomb:
			case ServerItemIndex.BuffSimpleBomb:
			case ServerItemIndex.BuffRainbowBomb:
			case ServerItemIndex.BuffMoveP1:
				return true;

			default:
				return false;
		}
	}
	
	public	float	GetCoinPriceDollar(int itemIndex)
	{
		// Returns 0 for a coin item with no row.
		float	price	= 0f;
		if (m_dicTableCoin.ContainsKey(itemIndex))
		{
			price	=  m_dicTableCoin[itemIndex].price;
		}

		return price;
	}

	#region || TREE ||
	public	TreeObjectSpecData	GetTreeData(int treeCode)
	{
		// Reads through MonoSingleton<ServerDataTable>.Instance rather than this, so a call on
		// another instance still sees the singleton's table; returns null for an unknown code.
		if (!MonoSingleton<ServerDataTable>.Instance.m_dicTableTree.ContainsKey(treeCode))
		{
			return null;
		}

		return MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode];
	}

	public	TreeObjectSpecData	GetCurrentTreeData()
	{
		return GetTreeData(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode);
	}

	public	int	GetCurrentGrowingStepZeroBased()
	{
		// A depth of 1 or 2 gives 0, and a depth of 5 gives 3.
		return Mathf.Max(0, MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 2);
	}

	public	int	GetCurrentGrowingStep()
	{
		// A depth of 1 or 2 gives 1, and a depth of 5 gives 4.
		return Mathf.Max(1, MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 1);
	}

	#endregion ||	/TREE	||

	#region || SUBSCRIPTION ||
	public	List<PacketDataSpecSubscriptionItemList>	GetUserSubscriptionRewardList()
	{
		return m_listUserSubscriptionReward;
	}

	public	PacketDataSpecSubscription	GetSubscriptionData(int subscriptionIndex)
	{
		// Like GetTreeData, this reads the singleton's table and returns null for an unknown
		// index.
		if (!MonoSingleton<ServerDataTable>.Instance.m_dicTableSubscription.ContainsKey(subscriptionIndex))
		{
			return null;
		}

		return MonoSingleton<ServerDataTable>.Instance.m_dicTableSubscription[subscriptionIndex];
	}

	#endregion ||	/SUBSCRIPTION	||

	#region || PACKAGE ||

	public	PacketDataSpecPackage	GetPackageData(int packageIndex)
	{
		// Also reads the singleton's table; returns null for an unknown package.
		if (!MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex))
		{
			return null;
		}

		return MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage[packageIndex];
	}

	#endregion ||	/PACKAGE	||

	#region || SEASON EVENT ||
	public	PacketDataEvent		GetCurrentSeaonEventData()
	{
		int	seasonEventIndex	= GetCurrentSeaonEventDataIndex();

		// Only a positive index is looked up in the event table; otherwise the method returns
		// null.
		if(seasonEventIndex > 0)
		{
			return MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex()];
		}

		return null;
	}

	public	int		GetCurrentSeaonEventDataIndex()
	{
		// Walks the events in dictionary order and decides on the first one with remaining time. A
		// tree event needs a current level above 35, an event in the WORLDTOUR to LGTU range needs
		// a level of at least commonEventStartLevel, and any other event returns at once. If that
		// first active event fails its level check, the result is -1 and later events are not
		// examined.
		foreach(KeyValuePair<int, PacketDataEvent>	kv in m_dicTableEvent)
		{
			if(kv.Value.event_info.remain_time > 0)
			{
				if(kv.Key == (int)SeasonEventType.TREE)
				{
					if(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo <= 35)
					{
						return -1;
					}
				}
				else
				{
					if( (int)SeasonEventType.WORLDTOUR <= kv.Key && kv.Key <= (int)SeasonEventType.LGTU)
					{
						if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo < MonoSingleton<ServerDataTable>.Instance.commonEventStartLevel)
							return -1;
					}
				}

				return kv.Key;
			}
		}

		return -1;
	}

	public	bool	IsEnableSeasonEvent()
	{
		int	seasonEventDataIndex	= GetCurrentSeaonEventDataIndex();

		// Any index of 0 or above counts as an enabled season event.
		if(seasonEventDataIndex >= 0)
		{
			return true;
		}

		return false;
	}
	#endregion ||	/SEASON EVENT	||
}
