// Star_Rain_1..3 must stay consecutive: LobbyManager plays Star_Rain_1 + i for each star.
public enum SFXIndex
{
	ButtonClick,
	BlockSwap,
	CandyArrow,
	DailyBonusGet,
	FortuneCookie,
	GetCandyEnd,
	GetCandyLoop,
	GetCoin,
	NewLevelOpen,
	RandomBoxPopupOpen,
	RandomBoxReward,
	Star_Rain_1,
	Star_Rain_2,
	Star_Rain_3,
	WaterSeed,
}
