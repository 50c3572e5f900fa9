/// <summary>
/// Sends a package purchase request built by the caller to the control/buy_package_restore command.
/// </summary>
public class NetRequestControl
{
	public static void RequestBuyPackageForRestore(ReqPacketControlBuyPackage req, WebCommand<ResPacketControlBuyPackage>.NetReqCompleteHandler handler)
	{
		WebCommand<ResPacketControlBuyPackage>.Send("control/buy_package_restore", req, handler);
	}
}
