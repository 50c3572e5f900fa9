/// <summary>
/// Carries every spec table plus the language rows in one reply. The field names must match the
/// JSON member names exactly, because the JSON reader maps members to fields by name. m_SPEC_ITEM
/// is a single object, while every other table arrives as an array.
/// </summary>
[System.Serializable]
public class ResPacketLoadGameTable : ResPacketBase
{
	public PacketDataTutorial[] m_SPEC_TUTORIAL;
	public PacketDataSpecCoin[] m_SPEC_COIN;
	public PacketDataSpecItem m_SPEC_ITEM;
	public PacketDataOption[] m_SPEC_OPTION;
	public PacketDataOpenGraph[] m_SPEC_OPENGRAPH;
	public PacketDataSpecItemInfo[] m_SPEC_DAILY_ITEM;
	public PacketDataSpecEpisode[] m_SPEC_EPISODE;
	public PacketDataSpecPackage[] m_SPEC_PACKAGE;
	public PacketDataSpecSubscription[] m_SPEC_SUBSCRIPTION;
	public PacketDataSpecTree[] m_SPEC_TREE;
	public PacketDataSpecDailyBonusLevelReward[] m_SPEC_DAILY_BONUS_LEVEL;
	public PacketDataSpecStepSpinReward[] m_SPEC_STEP_SPIN;
	public PacketDataSpecLeagueReward[] m_SPEC_LEAGUE_REWARD;
	public PacketDataSpecQuest[] m_SPEC_QUEST;
	public PacketDataSpecIconLocation[] m_SPEC_ICON_LOCATION;
	public PacketGameLevelData[] m_SPEC_GAME;
	public PacketGameMapData[] m_SPEC_MAP;
	public PacketDataLanguageData[] m_LANGUAGE;
}
