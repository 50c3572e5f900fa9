// Daily bonus level reward popup.
public class PopupDailyBonusLevelReward : Popup
{
	// Only reward table rows of this version are loaded.
	public static int RewardTableVersion = 1;
}
