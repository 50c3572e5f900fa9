/// <summary>
/// A tree spec row for one tree_code and step: plant and water costs plus three reward slots, each
/// with a type, weight and count.
/// </summary>
[System.Serializable]
public class PacketDataSpecTree
{
	public int tree_code;
	public int step;
	public int plant_cost;
	public int water_cost;
	public int reward_type_1;
	public int reward_weight_1;
	public int reward_count_1;
	public int reward_type_2;
	public int reward_weight_2;
	public int reward_count_2;
	public int reward_type_3;
	public int reward_weight_3;
	public int reward_count_3;
}
