// Step spin reward popup (opened as PopupType.PopupEventStepSpinReward).
public class PopupStepSpinReward : Popup
{
	// Set after a spin paid by an ad; the lobby resets it on entry.
	public static bool isAfterSpinAd;

	// The lobby opens this once a day: showing it records today.
	public override void Start()
	{
		base.Start();
		MonoSingleton<PlayerDataManager>.Instance.SaveStepSpinDateToToday();
	}
}
