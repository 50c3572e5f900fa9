/// <summary>
/// Stars earned on level gid, as listed in the login reply's star_list.
/// </summary>
[System.Serializable]
public class PacketDataLevelStar
{
	public int gid;
	public int star;
}
