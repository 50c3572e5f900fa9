/// <summary>
/// Reward reply carrying updated player info under m_META_REWARD.
/// </summary>
[System.Serializable]
public class ResPacketMetaGameReward : ResPacketBase
{
	public PacketDataMyInfo m_META_REWARD;
}
