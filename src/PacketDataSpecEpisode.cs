/// <summary>
/// An episode spec row: version, token probability as a float, and max_token.
/// </summary>
[System.Serializable]
public class PacketDataSpecEpisode
{
	public int episode;
	public int version;
	public float token_probability;
	public int max_token;
}
