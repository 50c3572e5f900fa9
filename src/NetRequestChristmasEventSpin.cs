/// <summary>
/// Sends a Christmas spin request with the chosen multiple to event/christmas_spin, and the reply
/// goes to handler.
/// </summary>
public class NetRequestChristmasEventSpin
{
	public static void Request(int multiple, WebCommand<ResPacketChristmasEventSpin>.NetReqCompleteHandler handler)
	{
		ReqPacketChristmasEventSpin req = new ReqPacketChristmasEventSpin();
		req.multiple = multiple;
		WebCommand<ResPacketChristmasEventSpin>.Send("event/christmas_spin", req, handler);
	}
}
