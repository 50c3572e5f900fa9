/// <summary>
/// Package request that names the package by lid, on top of uid and signed key.
/// </summary>
[System.Serializable]
public class ReqPacketControlBuyPackage : ReqPacketBase
{
	public int lid;
}
