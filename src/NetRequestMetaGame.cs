/// <summary>
/// Asks the server to grant itemCount of item itemIdx through meta/reward_item. FacebookManager
/// uses this for the login coin reward.
/// </summary>
public class NetRequestMetaGame
{
	public static void RequestRewardItem(int itemIdx, int itemCount, WebCommand<ResPacketMetaGameReward>.NetReqCompleteHandler handler)
	{
		ReqPacketMetaGameReward req = new ReqPacketMetaGameReward();
		req.item_idx = itemIdx;
		req.item_count = itemCount;
		WebCommand<ResPacketMetaGameReward>.Send("meta/reward_item", req, handler);
	}
}
