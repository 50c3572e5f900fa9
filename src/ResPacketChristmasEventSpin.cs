/// <summary>
/// Spin reply; the spin result arrives under the member m_EVENT_SPIN.
/// </summary>
[System.Serializable]
public class ResPacketChristmasEventSpin : ResPacketBase
{
	public PacketDataEventSpin m_EVENT_SPIN;
}
