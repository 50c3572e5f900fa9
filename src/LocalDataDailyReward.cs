/*
 * Serializable daily-reward status that adds a reward count and two UTC timestamps.
 */
using System;
using JsonFx.Json;

[Serializable()]
public class LocalDataDailyReward : PacketDataUserDailyRewardStatus
{
	public int reward_count;
	public DateTime nextDateTime = DateTime.UtcNow;
	public DateTime rewardDateTime = DateTime.UtcNow;
}
