/// <summary>
/// A friend record with the same fields as PacketDataAppFriend, used for lovely_friend_list at
/// login.
/// </summary>
[System.Serializable]
public class PacketDataFriend
{
	public string uid;
	public int gid;
	public string name;
}
