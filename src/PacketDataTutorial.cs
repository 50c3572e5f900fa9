/// <summary>
/// A tutorial row with tid, gid and a use value.
/// </summary>
[System.Serializable]
public class PacketDataTutorial
{
	public int tid;
	public int gid;
	public int use;
}
