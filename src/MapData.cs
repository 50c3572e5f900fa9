using System.Collections.Generic;

// Level and map data from the server's level/map tables.
public class MapData
{
	public const int LEVEL_NORMAL_COUNT_PER_EPISODE = 45;
	public const int LEVEL_COUNT_PER_STAGE = 15;

	// The level being played (or just played).
	public static MapData main = new MapData();
	public static int MaxEpisode = 1;

	public int gid;

	private static Dictionary<int, PacketGameLevelData> dicLevelData = new Dictionary<int, PacketGameLevelData>();

	public static GoalTarget GetGoalTarget(int gid)
	{
		PacketGameLevelData data;
		return dicLevelData.TryGetValue(gid, out data) ? (GoalTarget)data.goal_target : GoalTarget.None;
	}

	public static bool IsHardLevel(int gid)
	{
		PacketGameLevelData data;
		return dicLevelData.TryGetValue(gid, out data) && data.hard > 0;
	}

	public static void ReceiveServerGameData(PacketGameLevelData[] lists)
	{
		if (lists == null)
		{
			return;
		}
		dicLevelData.Clear();
		foreach (PacketGameLevelData data in lists)
		{
			dicLevelData[data.gid] = data;
		}
	}

	// MaxEpisode is the highest episode of the map table.
	public static void ReceiveServerMapData(PacketGameMapData[] lists)
	{
		if (lists == null)
		{
			return;
		}
		foreach (PacketGameMapData data in lists)
		{
			if (data.episode > MaxEpisode)
			{
				MaxEpisode = data.episode;
			}
		}
	}
}
