// Level goal kinds, as the level table's goal_target number.
public enum GoalTarget
{
	None = 0,
	RescueVS = 1,
}
