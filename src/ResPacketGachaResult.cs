/// <summary>
/// Gift box reply carrying updated player info under m_GIFT_BOX_RESULT.
/// </summary>
[System.Serializable]
public class ResPacketGachaResult : ResPacketBase
{
	public PacketDataMyInfo m_GIFT_BOX_RESULT;
}
