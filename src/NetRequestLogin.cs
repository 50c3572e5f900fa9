/*
 * Logs in by sending the device's unique identifier as device_id to user/login. The reply goes to
 * handler.
 */
using UnityEngine;

public class NetRequestLogin
{
	public static void Request(WebCommand<ResPacketLogin>.NetReqCompleteHandler handler)
	{
		ReqPacketLogin req = new ReqPacketLogin();
		req.device_id = SystemInfo.deviceUniqueIdentifier;
		WebCommand<ResPacketLogin>.Send("user/login", req, handler);
	}
}
