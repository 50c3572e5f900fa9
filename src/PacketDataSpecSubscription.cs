/// <summary>
/// A subscription spec row identified by ss_idx.
/// </summary>
[System.Serializable]
public class PacketDataSpecSubscription
{
	public int ss_idx;
}
