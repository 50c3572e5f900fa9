// Stand-in for the cross-promotion SDK CM_main: RequestData succeeds with blank textures; OpenStore opens storeUrl.
using UnityEngine;

public class CM_main
{
	static CM_main current;
	public static CM_main instance { get { return current ?? (current = new CM_main()); } }

	public bool isCrossPromotionSuceess;
	public Texture2D CM_SmallIcon;
	public Texture2D CM_PopupBanner;
	public string storeUrl = "market://details?id=crosspromotion.standin";

	public void RequestData()
	{
		CM_SmallIcon = new Texture2D(1, 1);
		CM_PopupBanner = new Texture2D(1, 1);
		isCrossPromotionSuceess = true;
	}

	public void OpenStore()
	{
		Application.OpenURL(storeUrl);
	}
}
