/// <summary>
/// Reward request naming one item by its index number, with a count.
/// </summary>
[System.Serializable]
public class ReqPacketMetaGameReward : ReqPacketBase
{
	public int item_idx;
	public int item_count;
}
