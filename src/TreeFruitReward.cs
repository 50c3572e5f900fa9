/*
 * Serializable record of one fruit reward: the growth step, a reward item index and its amount.
 */
using System;

[Serializable]
public class TreeFruitReward
{
	public int step;

	public int rewardItemIndex;

	public int rewardValue;

	public TreeFruitReward(int step, int rewardItemIndex, int rewardValue)
	{
		this.step = step;
		this.rewardItemIndex = rewardItemIndex;
		this.rewardValue = rewardValue;
	}
}
