/*
 * Rating options: whether rating by user level is on, and the levels listed for it.
 */
using System.Collections.Generic;

public class RealTimeOptionData
{
	public bool IsEnableUserLevelRating;
	public List<int> ListRatingLevel = new List<int>();
}
