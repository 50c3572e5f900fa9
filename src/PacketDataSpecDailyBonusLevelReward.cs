/// <summary>
/// A daily bonus level reward row with rid and ver fields.
/// </summary>
[System.Serializable]
public class PacketDataSpecDailyBonusLevelReward
{
	public int rid;
	public int ver;
}
