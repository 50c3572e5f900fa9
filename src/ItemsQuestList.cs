/*
 * Fills one quest row from the quest spec table and the player's quest progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemsQuestList : MonoBehaviour
{
	public Text TextDesc;

	public Text TextProgress;

	public Image ImageReward;

	public Text TextRewardCount;

	public void SetItem(int row, int questIndex)
	{
		// questIndex picks the spec entry, while row picks the player's progress entry. The two
		// are looked up separately.
		PacketDataSpecQuest quest = MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest[questIndex];
		QuestUserData data = MonoSingleton<QuestManager>.Instance.m_QuestUserData[row];
		// The clear count fills the count parameter in the localised description.
		MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(TextDesc, quest.desc_key, count: data.clearNum);
		// Shows progress such as 3/10, with no clamping when progress passes the clear count.
		TextProgress.text = data.progressNum + "/" + data.clearNum;
		ImageReward.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)quest.reward_idx);
		TextRewardCount.text = "x" + quest.reward_count;
	}
}
