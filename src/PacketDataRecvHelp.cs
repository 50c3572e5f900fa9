/// <summary>
/// Help received from friend f_uid for level gid.
/// </summary>
[System.Serializable]
public class PacketDataRecvHelp
{
	public string f_uid;
	public int gid;
}
