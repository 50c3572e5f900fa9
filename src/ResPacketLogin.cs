/// <summary>
/// Login reply; the login data arrives under the member m_LOGIN.
/// </summary>
[System.Serializable]
public class ResPacketLogin : ResPacketBase
{
	public PacketDataLogin m_LOGIN;
}
