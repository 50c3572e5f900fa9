/// <summary>
/// Sends an empty base request to user/help_level_flag and passes the reply to handler.
/// </summary>
public class NetRequestHelpLevelFlag
{
	public static void Request(WebCommand<ResPacketBase>.NetReqCompleteHandler handler)
	{
		WebCommand<ResPacketBase>.Send("user/help_level_flag", new ReqPacketBase(), handler);
	}
}
