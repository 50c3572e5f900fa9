/// <summary>
/// Common reply fields; any nonzero result_code counts as an error, and WebCommand uses -1 when the
/// transport fails.
/// </summary>
[System.Serializable]
public class ResPacketBase
{
	public int result_code;
	public string result_msg;

	public bool IsError()
	{
		return result_code != 0;
	}
}
