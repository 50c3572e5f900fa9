using UnityEngine;

// Compares the store's version (storeVersion, set by the host or a store lookup) with the app's.
public class MarketVersionChecker : MonoBehaviour
{
	public enum VersionState
	{
		Unknown,
		LatestVersion,
		OldVersion
	}

	public string storeVersion;

	public VersionState CurrentVersionState
	{
		get
		{
			System.Version store;
			System.Version app;
			if (!System.Version.TryParse(storeVersion ?? "", out store) || !System.Version.TryParse(GlobalSetting.ConfigData.AppVersion ?? "", out app))
			{
				return VersionState.Unknown;
			}
			return (store > app) ? VersionState.OldVersion : VersionState.LatestVersion;
		}
	}

	public string GetStoreVersion()
	{
		return storeVersion;
	}
}
