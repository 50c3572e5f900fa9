using UnityEngine;

// Opens banners from Resources/Banner/<type> under bannerLayer.
public class BannerManager : MonoSingleton<BannerManager>
{
	public Transform bannerLayer;

	public MonoBehaviour Open(BannerType type)
	{
		GameObject prefab = Resources.Load("Banner/" + type) as GameObject;
		if (prefab == null)
		{
			Debug.Log("Banner missing: " + type);
			return null;
		}
		GameObject obj = Instantiate(prefab);
		obj.transform.SetParent(bannerLayer, false);
		obj.SetActive(true);
		Debug.Log("Banner opened: " + type);
		// BannerUpdate is the only banner type.
		return obj.GetComponent<BannerUpdateNotification>();
	}
}
