/// <summary>
/// Extra user flags from login, stored as integers.
/// </summary>
[System.Serializable]
public class PacketDataUserExtraInfo
{
	public int coppa_status;
	public int is_agree_friend;
	public int is_tree_tutorial;
}
