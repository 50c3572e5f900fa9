using System;
using System.Collections.Generic;

// The player's running quests; saved with the player's data (PlayerDataManager).
public class QuestManager : MonoSingleton<QuestManager>
{
	private const int QUEST_COUNT = 3;

	public List<QuestUserData> m_QuestUserData = new List<QuestUserData>();

	// QuestType value = category * 100 + clear_type, None when no such quest kind exists.
	public static QuestType ConvertToQuestType(int category, int clear_type)
	{
		int value = category * 100 + clear_type;
		return Enum.IsDefined(typeof(QuestType), value) ? (QuestType)value : QuestType.None;
	}

	// A new set of up to QUEST_COUNT quests picked at random among the table rows in use.
	public void GenerateQuests()
	{
		List<PacketDataSpecQuest> rows = new List<PacketDataSpecQuest>();
		foreach (PacketDataSpecQuest row in MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest.Values)
		{
			if (row.is_use == 1)
			{
				rows.Add(row);
			}
		}
		m_QuestUserData.Clear();
		while (m_QuestUserData.Count < QUEST_COUNT && rows.Count > 0)
		{
			int pick = UnityEngine.Random.Range(0, rows.Count);
			QuestUserData quest = new QuestUserData();
			quest.index = rows[pick].id;
			quest.clearNum = rows[pick].clear_num;
			m_QuestUserData.Add(quest);
			rows.RemoveAt(pick);
		}
		MonoSingleton<PlayerDataManager>.Instance.SaveLocalData();
	}

	// Counts one step on every unfinished quest of this kind.
	public void Process(QuestType type)
	{
		Dictionary<int, PacketDataSpecQuest> table = MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest;
		bool changed = false;
		foreach (QuestUserData quest in m_QuestUserData)
		{
			if (!quest.isRecvReward && !quest.IsComplete() && table.ContainsKey(quest.index) && table[quest.index].questType == type)
			{
				quest.progressNum++;
				changed = true;
			}
		}
		if (changed)
		{
			MonoSingleton<PlayerDataManager>.Instance.SaveLocalData();
		}
	}
}
