/// <summary>
/// A reply wrapper that holds only the user's myinfo block.
/// </summary>
[System.Serializable]
public class PacketDataMyInfo
{
	public PacketDataUserInfo myinfo;
}
