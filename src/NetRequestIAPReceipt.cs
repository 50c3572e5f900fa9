/// <summary>
/// Sends a receipt request, and the reply arrives as the package purchase response type.
/// </summary>
public class NetRequestIAPReceipt
{
	public static void Request(ReqPacketIAPReceipt req, WebCommand<ResPacketControlBuyPackage>.NetReqCompleteHandler handler)
	{
		WebCommand<ResPacketControlBuyPackage>.Send("iap/receipt", req, handler);
	}
}
