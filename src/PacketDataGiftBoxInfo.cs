/// <summary>
/// A gift box entry in event info, carrying its open_score.
/// </summary>
[System.Serializable]
public class PacketDataGiftBoxInfo
{
	public int open_score;
}
