/// <summary>
/// Sync request carrying a list of items, each with an index and a count.
/// </summary>
[System.Serializable]
public class ReqPacketSyncOfflineData : ReqPacketBase
{
	public PacketDataItemList[] items;
}
