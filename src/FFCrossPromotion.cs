using UnityEngine;

// Cross promotion of the company's other apps, over the CM_main SDK.
public class FFCrossPromotion : MonoSingleton<FFCrossPromotion>
{
	public void LoadData()
	{
		CM_main.instance.RequestData();
	}

	public Texture GetTexture(FFXPMSource source)
	{
		return CM_main.instance.CM_PopupBanner;
	}

	public void OnPressBanner(FFXPMSource source)
	{
		CM_main.instance.OpenStore();
	}
}
