/// <summary>
/// Season event numbers as the server sends them; Christmas is 2.
/// </summary>
public enum ServerSeasonEventType
{
	Christmas = 2,
}
