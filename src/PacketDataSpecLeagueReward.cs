/// <summary>
/// A league reward row with an id and a league number.
/// </summary>
[System.Serializable]
public class PacketDataSpecLeagueReward
{
	public int id;
	public int league;
}
