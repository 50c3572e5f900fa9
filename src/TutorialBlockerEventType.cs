// What a tutorial step does; Wait* steps end when what they wait for happens.
public enum TutorialBlockerEventType
{
	OpenPopup,
	WaitPopup,
	WaitScene,
	WaitGretelsTreeFruitReward,
	WaitGretelsTreePlanOrGrowButton,
	WaitGretelsTreeSelectTree
}
