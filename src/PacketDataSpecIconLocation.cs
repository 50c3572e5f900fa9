/// <summary>
/// An icon placement row: iid, location and priority.
/// </summary>
[System.Serializable]
public class PacketDataSpecIconLocation
{
	public int iid;
	public int location;
	public int priority;
}
