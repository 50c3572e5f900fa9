/// <summary>
/// Requests the game tables from table/load with an empty base request.
/// </summary>
public class NetRequestLoadGameTable
{
	public static void Request(WebCommand<ResPacketLoadGameTable>.NetReqCompleteHandler handler)
	{
		WebCommand<ResPacketLoadGameTable>.Send("table/load", new ReqPacketBase(), handler);
	}
}
