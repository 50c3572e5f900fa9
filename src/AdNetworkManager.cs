using System;
using System.Collections.Generic;

public class AdNetworkManager : MonoSingleton<AdNetworkManager>
{
	public Dictionary<AdRewardType, AdServerOptionData> dicServerOptionData = new Dictionary<AdRewardType, AdServerOptionData>();

	private bool isInitialized;

	// Starts the ad network and shows the banner when the BANNER_AD_ON option is on.
	public void ForceStart()
	{
		if (!isInitialized)
		{
			AdNetworkSdk.Initialize();
			isInitialized = true;
		}
		if (MonoSingleton<ServerDataTable>.Instance.bannerAdOn == 1)
		{
			AdNetworkSdk.ShowBanner();
		}
	}

	public void HideBanner()
	{
		AdNetworkSdk.HideBanner();
	}

	// onFinished(true) when the video was watched to the end.
	public void ShowRewardAVIAd(AdRewardType type, Action<bool> onFinished)
	{
		AdNetworkSdk.ShowRewardedVideo(delegate(bool completed)
		{
			if (completed)
			{
				MonoSingleton<PlayerDataManager>.Instance.adsCount++;
			}
			if (onFinished != null)
			{
				onFinished(completed);
			}
		});
	}
}
