/// <summary>
/// A gacha reward entry that pairs item_id with reward_count.
/// </summary>
[System.Serializable]
public class PacketDataGachaItemList
{
	public int item_id;
	public int reward_count;
}
