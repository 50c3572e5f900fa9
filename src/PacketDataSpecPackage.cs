/// <summary>
/// A package spec row identified by sp_idx.
/// </summary>
[System.Serializable]
public class PacketDataSpecPackage
{
	public int sp_idx;
}
