/// <summary>
/// A coin shop spec row: lid, a float price and a sale rate.
/// </summary>
[System.Serializable]
public class PacketDataSpecCoin
{
	public int lid;
	public float price;
	public int sale_rate;
}
