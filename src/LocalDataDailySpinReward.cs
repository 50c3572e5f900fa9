/*
 * Serializable spin-reward status: count, local next time, fixed 1970 reward time.
 */
using System;
using JsonFx.Json;

[Serializable()]
public class LocalDataDailySpinReward : PacketDataUserDailySpinRewardStatus
{
	public int reward_count;
	public DateTime nextDateTime = DateTime.Now;
	public DateTime rewardDateTime = new DateTime(1970,1,1,1,1,1);
}
