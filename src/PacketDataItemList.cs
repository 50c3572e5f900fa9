/// <summary>
/// A pair of item index and count. It is also the element type of the offline-sync file.
/// </summary>
[System.Serializable]
public class PacketDataItemList
{
	public int item_idx;
	public int item_count;
}
