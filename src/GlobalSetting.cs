/*
 * Holds static settings: a frame rate value, the ConfigData parsed from a Resources text file, and
 * the device language.
 */
using UnityEngine;

public static class GlobalSetting
{
	public static int FPS = 60;

	public static ConfigData ConfigData;

	public static void LoadConfigData()
	{
		// ConfigData stays null until this runs, and BundleManager.GetBundleUrl reads it.
		ConfigData = JsonUtility.FromJson<ConfigData>(Utils.GetResourcesStringFile("ConfigData"));
	}

	public static SystemLanguage GetSystemLanguage()
	{
		return Application.systemLanguage;
	}
}
