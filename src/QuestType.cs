// Value = category * 100 + clear_type of a quest table row (see QuestManager.ConvertToQuestType).
public enum QuestType
{
	None = 0,
	GretelsTreePlantTree = 301,
	GretelsTreeRecvFruit = 302,
	GretelsTreeCompleteTree = 303,
}
