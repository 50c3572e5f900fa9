/// <summary>
/// A serialisable friend record with uid, gid and name, used in the login reply's friend_list.
/// </summary>
[System.Serializable]
public class PacketDataAppFriend
{
	public string uid;
	public int gid;
	public string name;
}
