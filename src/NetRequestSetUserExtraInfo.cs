/// <summary>
/// Sends one key and value to user/set_extra_info with a null handler, so no reply is handled here.
/// </summary>
public class NetRequestSetUserExtraInfo
{
	public static void Request(string key, int value)
	{
		ReqPacketSetUserExtraInfo req = new ReqPacketSetUserExtraInfo();
		req.key = key;
		req.value = value;
		WebCommand<ResPacketBase>.Send("user/set_extra_info", req, null);
	}
}
