/// <summary>
/// Reply holding level data as an array in the member game.
/// </summary>
[System.Serializable]
public class ResPacketLoadGameData : ResPacketBase
{
	public PacketGameLevelData[] game;
}
