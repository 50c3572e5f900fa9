/// <summary>
/// Sends an array of items earned offline to user/sync_offline. These use the same item type that
/// LocalDataManager stores in its sync file.
/// </summary>
public class NetRequestSyncOfflineData
{
	public static void Request(PacketDataItemList[] items, WebCommand<ResPacketSyncOfflineData>.NetReqCompleteHandler handler)
	{
		ReqPacketSyncOfflineData req = new ReqPacketSyncOfflineData();
		req.items = items;
		WebCommand<ResPacketSyncOfflineData>.Send("user/sync_offline", req, handler);
	}
}
