/// <summary>
/// A map data row that names its episode.
/// </summary>
[System.Serializable]
public class PacketGameMapData
{
	public int episode;
}
