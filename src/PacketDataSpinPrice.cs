/// <summary>
/// Spin prices for one user_tier: the x2 price, the x10 price and the x10 count.
/// </summary>
[System.Serializable]
public class PacketDataSpinPrice
{
	public int user_tier;
	public int multiple_2_price;
	public int multiple_10_price;
	public int multiple_10_count;
}
