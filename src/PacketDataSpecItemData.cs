/// <summary>
/// A shop item row: iid, sequence number, normal price and unlock level.
/// </summary>
[System.Serializable]
public class PacketDataSpecItemData
{
	public int iid;
	public int iid_seq;
	public int normal_price;
	public int unlock_level;
}
