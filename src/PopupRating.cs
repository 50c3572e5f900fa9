using UnityEngine;

// Asks for a store rating; the type chooses the first-install or the after-update view.
public class PopupRating : Popup
{
	public static RatingType type;

	public GameObject objNew;

	public GameObject objUpdate;

	public override void Start()
	{
		base.Start();
		objNew.SetActive(type == RatingType.NEW_POPUP);
		objUpdate.SetActive(type == RatingType.UPDATE_POPUP);
	}

	// Rating opens the store; this version then asks no more (the lobby reads the key).
	public override void OnEventOK()
	{
		PlayerPrefs.SetInt("IS_RATING_OK" + GlobalSetting.ConfigData.AppVersion, 1);
		base.OnEventOK();
		Application.OpenURL(MonoSingleton<ServerDataTable>.Instance.rateStoreUrl);
	}
}
