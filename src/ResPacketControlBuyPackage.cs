/// <summary>
/// Package reply carrying updated player info under m_BUY_PACKAGE.
/// </summary>
[System.Serializable]
public class ResPacketControlBuyPackage : ResPacketBase
{
	public PacketDataMyInfo m_BUY_PACKAGE;
}
