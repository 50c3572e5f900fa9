/// <summary>
/// One growth step: water cost, weight total, and a fixed-size reward array whose entries start as
/// null.
/// </summary>
public class TreeStepSpecData
{
	public int GrowWaterCost;

	public int TotalRewardWeight;

	public TreeRewardSpecData[] RewardDatas = new TreeRewardSpecData[TreeObjectSpecData.MaxRewardCount];
}
