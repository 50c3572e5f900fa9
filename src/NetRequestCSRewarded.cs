/// <summary>
/// Sends an empty base request to user/cs_rewarded and passes the reply to handler.
/// </summary>
public class NetRequestCSRewarded
{
	public static void Request(WebCommand<ResPacketCSRewarded>.NetReqCompleteHandler handler)
	{
		WebCommand<ResPacketCSRewarded>.Send("user/cs_rewarded", new ReqPacketBase(), handler);
	}
}
