/// <summary>
/// Kinds of reward an ad can grant, sent as reward_type in ad_completed events.
/// </summary>
public enum AdRewardType
{
	Life,
	BonusLevelKey,
	PlayWithItem,
	Coin,
	PreBooster,
	Package,
	ViralTime,
	OneCoin,
	Help,
	Star,
	SpecificTime,
	GuestBonus,
	MessageLife,
	Spin,
	Gacha,
}
