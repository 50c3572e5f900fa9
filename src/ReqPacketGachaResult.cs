/// <summary>
/// Gacha result request carrying a reward count and the coins used.
/// </summary>
[System.Serializable]
public class ReqPacketGachaResult : ReqPacketBase
{
	public int reward_count;
	public int used_coin;
}
