/// <summary>
/// A level data row: gid, goal_target and hard value.
/// </summary>
[System.Serializable]
public class PacketGameLevelData
{
	public int gid;
	public int goal_target;
	public int hard;
}
