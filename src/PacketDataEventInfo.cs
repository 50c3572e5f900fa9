/// <summary>
/// Event details from the server: remaining time, two tutorial flags kept as strings, gift boxes,
/// decorations, spin prices, tier, coupons and sale info.
/// </summary>
[System.Serializable]
public class PacketDataEventInfo
{
	public int remain_time;
	public string user_tutorial_yn;
	public string seasonal_user_tutorial_yn;
	public PacketDataGiftBoxInfo[] gift_box_info;
	public PacketDataUserDeco[] user_deco_list;
	public PacketDataSpinPrice[] spin_price;
	public int user_tier;
	public int user_coupon;
	public PacketDataSaleInfo sale_info_1;
}
