/// <summary>
/// A daily reward row that pairs item_idx with reward_count.
/// </summary>
[System.Serializable]
public class PacketDataTableDailyReward
{
	public int item_idx;
	public int reward_count;
}
