/// <summary>
/// A quest spec row. ItemsQuestList reads its desc_key, reward_idx and reward_count to fill a quest
/// line.
/// </summary>
[System.Serializable]
public class PacketDataSpecQuest
{
	public int id;
	public int is_use;
	public int category;
	public int clear_type;
	public int clear_num;
	public int reward_idx;
	public int reward_count;
	public string desc_key;
	public QuestType questType;
}
