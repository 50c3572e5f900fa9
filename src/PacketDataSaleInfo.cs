/// <summary>
/// Sale info that names a package by sp_idx.
/// </summary>
[System.Serializable]
public class PacketDataSaleInfo
{
	public int sp_idx;
}
