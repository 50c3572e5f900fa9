// 1..5 are the common season events 5..9.
public enum LobbyIconSeasonEventSpinType
{
	Valentine,
	SeasonEvent5,
	SeasonEvent6,
	SeasonEvent7,
	SeasonEvent8,
	SeasonEvent9,
}
