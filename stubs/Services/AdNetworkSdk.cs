// Stand-in for the ad network SDK: rewarded videos complete at once (unless StandInVideoCompletes is false); banners only flip a flag.
using System;

public static class AdNetworkSdk
{
	public static bool StandInVideoCompletes = true;	// test-facing
	public static bool IsInitialized;
	public static int RewardedVideosShown;
	public static bool IsBannerShown { get; private set; }

	public static void Initialize() { IsInitialized = true; }

	public static void ShowRewardedVideo(Action<bool> onFinished)
	{
		RewardedVideosShown++;
		if (onFinished != null) onFinished(StandInVideoCompletes);
	}

	public static void ShowBanner() { IsBannerShown = true; }

	public static void HideBanner() { IsBannerShown = false; }
}
