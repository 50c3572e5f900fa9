/// <summary>
/// A decoration entry: did and its score_type.
/// </summary>
[System.Serializable]
public class PacketDataUserDeco
{
	public int did;
	public int score_type;
}
