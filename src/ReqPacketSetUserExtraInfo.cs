/// <summary>
/// Sets one integer user extra-info value under a string key.
/// </summary>
[System.Serializable]
public class ReqPacketSetUserExtraInfo : ReqPacketBase
{
	public string key;
	public int value;
}
