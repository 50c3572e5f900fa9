/// <summary>
/// Game info in the login reply, holding the tail_option key and value pairs.
/// </summary>
[System.Serializable]
public class PacketDataGameInfoSubSpec
{
	public PacketDataOption[] tail_option;
}
