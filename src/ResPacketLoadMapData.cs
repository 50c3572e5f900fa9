/// <summary>
/// Reply holding map data as an array in the member map.
/// </summary>
[System.Serializable]
public class ResPacketLoadMapData : ResPacketBase
{
	public PacketGameMapData[] map;
}
