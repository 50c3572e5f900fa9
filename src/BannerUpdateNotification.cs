using UnityEngine;
using UnityEngine.UI;

// Banner telling that the store has a newer version.
public class BannerUpdateNotification : MonoBehaviour
{
	public Text textStoreVersion;

	public void SetData(string storeVersion)
	{
		textStoreVersion.text = storeVersion;
	}
}
