// The app's settings, read from Resources/ConfigData.json.
[System.Serializable]
public class ConfigData
{
	public string AppVersion;
	public int AppVersionNumber;
	public string StoreUrl;
	public string ServerUrl;
	public string BundleUrl;
}
