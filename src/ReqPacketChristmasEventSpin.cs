/// <summary>
/// Christmas spin request; multiple is the spin's coupon multiplier, sent with uid and key.
/// </summary>
[System.Serializable]
public class ReqPacketChristmasEventSpin : ReqPacketBase
{
	public int multiple;
}
