/// <summary>
/// Purchase receipt request carrying the store's signed data and its signature as strings.
/// </summary>
[System.Serializable]
public class ReqPacketIAPReceipt : ReqPacketBase
{
	public string signed_data;
	public string signature;
}
