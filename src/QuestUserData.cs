/*
 * A quest counts as complete once progressNum reaches clearNum, so a clearNum of 0 is complete at
 * once.
 */
using System;

[Serializable]
public class QuestUserData
{
	public int index;
	public int progressNum;
	public int clearNum;
	public bool isRecvReward;

	public bool IsComplete()
	{
		return progressNum >= clearNum;
	}
}
