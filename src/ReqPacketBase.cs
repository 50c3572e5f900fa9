/// <summary>
/// Fields every request carries; WebCommand.Send fills uid and signed_key before posting.
/// </summary>
[System.Serializable]
public class ReqPacketBase
{
	public int uid;
	public string signed_key;
}
