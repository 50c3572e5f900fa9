using System.Linq;

/// <summary>
/// One tree's table rows ordered by step. Row k gives the water to grow from depth k and the
/// fruit rolled on reaching depth k + 1 (SceneGretelsTree reads StepDatas[depth - 1] and [depth - 2]).
/// </summary>
public class TreeObjectSpecData
{
	public static readonly int MaxRewardCount = 3;

	public int MaxGrowStep;

	public int PlantingCostValue;

	public TreeStepSpecData[] StepDatas;

	// The lowest plant cost over the loaded tree table, so a reloaded table replaces it.
	public static int MinPlantCost
	{
		get
		{
			return MonoSingleton<ServerDataTable>.Instance.m_dicTableTree.Values.Select(t => t.PlantingCostValue).DefaultIfEmpty(0).Min();
		}
	}

	public TreeObjectSpecData(int treeCode, PacketDataSpecTree[] allRows)
	{
		PacketDataSpecTree[] rows = allRows.Where(r => r.tree_code == treeCode).OrderBy(r => r.step).ToArray();
		MaxGrowStep = rows.Length;
		PlantingCostValue = rows[0].plant_cost;
		StepDatas = new TreeStepSpecData[rows.Length];
		for (int i = 0; i < rows.Length; i++)
		{
			PacketDataSpecTree r = rows[i];
			TreeStepSpecData step = new TreeStepSpecData();
			step.GrowWaterCost = r.water_cost;
			step.RewardDatas[0] = NewReward(r.reward_type_1, r.reward_weight_1, r.reward_count_1);
			step.RewardDatas[1] = NewReward(r.reward_type_2, r.reward_weight_2, r.reward_count_2);
			step.RewardDatas[2] = NewReward(r.reward_type_3, r.reward_weight_3, r.reward_count_3);
			step.TotalRewardWeight = r.reward_weight_1 + r.reward_weight_2 + r.reward_weight_3;
			StepDatas[i] = step;
		}
	}

	private static TreeRewardSpecData NewReward(int type, int weight, int count)
	{
		TreeRewardSpecData reward = new TreeRewardSpecData();
		reward.RewardTypeIndex = type;
		reward.RewardProbWeight = weight;
		reward.RewardCount = count;
		return reward;
	}
}
