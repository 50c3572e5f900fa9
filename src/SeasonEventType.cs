// Event idx values of the log-in event list.
public enum SeasonEventType
{
	TREE = 2,
	WORLDTOUR = 5,
	LGTU = 9,
}
