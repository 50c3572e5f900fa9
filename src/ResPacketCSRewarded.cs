/// <summary>
/// Reply whose player info arrives under the member m_NOTICE_CHECK.
/// </summary>
[System.Serializable]
public class ResPacketCSRewarded : ResPacketBase
{
	public PacketDataMyInfo m_NOTICE_CHECK;
}
