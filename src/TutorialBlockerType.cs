/// <summary>
/// Tutorial kinds; None (0) means no tutorial is playing, which is what IsTutorialPlaying tests.
/// </summary>
public enum TutorialBlockerType
{
	None,
	GameFirstStart,
	BuyCoin,
	ChristmasEvent,
	CommonSeasonalEvent,
	GretelsTreeFirst
}
