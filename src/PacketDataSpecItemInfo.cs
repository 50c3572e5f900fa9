/// <summary>
/// An item info row that carries only its iid.
/// </summary>
[System.Serializable]
public class PacketDataSpecItemInfo
{
	public int iid;
}
