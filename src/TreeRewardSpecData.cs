/// <summary>
/// One possible tree reward: item type, chance weight and the count given.
/// </summary>
public class TreeRewardSpecData
{
	public int RewardTypeIndex;

	public int RewardProbWeight;

	public int RewardCount;
}
