/// <summary>
/// Sync reply carrying updated player info under m_SYNC.
/// </summary>
[System.Serializable]
public class ResPacketSyncOfflineData : ResPacketBase
{
	public PacketDataMyInfo m_SYNC;
}
