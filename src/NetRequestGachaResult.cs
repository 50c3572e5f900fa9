public class NetRequestGachaResult
{
	// rewardCount: coins won (0 for other items); usedCoin: price paid for the box (0 when free).
	public static void Request(int rewardCount, int usedCoin, WebCommand<ResPacketGachaResult>.NetReqCompleteHandler handler)
	{
		ReqPacketGachaResult req = new ReqPacketGachaResult();
		req.reward_count = rewardCount;
		req.used_coin = usedCoin;
		WebCommand<ResPacketGachaResult>.Send("gacha/result", req, handler);
	}
}
