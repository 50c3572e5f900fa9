// PacketDataUserExtraInfo.coppa_status values.
public enum eCOPPA_STATUS
{
	/// <summary>
	/// Zero, so a default-initialized status value is None.
	/// </summary>
	None = 0,
	Not_Taken_Test = 1,
	Taken_Test = 2,
}
