/*
 * Shows a cross-promotion banner when the app is quitting. Closing the popup logs a conversion
 * event with true unless the download button was pressed. OK logs false, then forwards the press
 * to the banner. Exit closes the popup and quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAppQuitCrossPromotion : Popup
{
	public RawImage ImageBanner;

	/// <summary>
	/// Set only by OnEventOK, so a close that follows a download press is not logged a second time.
	/// </summary>
	private bool isPressDownloadButton;

	public override void Start()
	{
		ImageBanner.texture = MonoSingleton<FFCrossPromotion>.Instance.GetTexture(FFXPMSource.Popup);
		base.Start();
	}

	public override void OnEventClose()
	{
		if (!isPressDownloadButton)
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventDorteriaCrossPromotionConversionRate(true, "App Quit");
		}
		base.OnEventClose();
	}

	public override void OnEventOK()
	{
		isPressDownloadButton = true;
		MonoSingleton<AppEventManager>.Instance.SendAppEventDorteriaCrossPromotionConversionRate(false, "App Quit");
		base.OnEventOK();
		MonoSingleton<FFCrossPromotion>.Instance.OnPressBanner(FFXPMSource.Popup);
	}

	public void OnEventExit()
	{
		base.OnEventClose();
		Application.Quit();
	}
}
