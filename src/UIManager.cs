/*
 * Holds shared interface objects and assets. Other code uses it to show or hide the loading
 * screen, the currency layers and the scene fade, to pick a font, to look up reward and decoration
 * sprites by number, and to host coroutines. Update watches the screen size and raises
 * eventOrientation once per switch between landscape and portrait. Most show and hide calls do
 * nothing when their object is unassigned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

// Shared UI: loading, currency layers, fonts, sprites, scene fade, tutorial blocker.
public class UIManager : MonoSingleton<UIManager>
{
	public enum CouponPositionType
	{
		Position1,
		Position2,
		Position3
	}

	// Home-screen shortcut the app was started from (0: none).
	public static int ShortCutStartIndex;

	public GameObject objLoading;

	// Currency layers; siblings of PopupManager.popupLayer (a later sibling draws over it).
	public GameObject objCoinLayer;

	public GameObject objCouponLayer;

	public GameObject objCookieLayer;

	// Local position of the coupon layer for each CouponPositionType.
	public Vector3[] couponPositions = new Vector3[0];

	public Font FontKorean;

	public Font FontSimpledChinese;

	public Font FontDefault;

	// Indexed by the ServerItemIndex value.
	public Sprite[] sprServerRewardItemTypes = new Sprite[0];

	// Indexed by the decoration id.
	public Sprite[] sprChristmasDecos = new Sprite[0];

	public Sprite[] sprSocks;

	public GameObject deco3Prefabs;

	public GameObject deco6Prefabs;

	public GameObject deco8Prefabs;

	public GameObject deco11Prefabs;

	public GameObject deco16Prefabs;

	public GameObject deco17Prefabs;

	public GameObject decoEffectGood;

	public TutorialBlockerEvent tutorialBlockerEvent;

	public MarketVersionChecker VersionChecker;

	public Image imageSceneFade;

	public AssetBundle TitleLoaderBundle { get; private set; }

	public event System.Action<ScreenOrientation> eventOrientation;

	private bool isLandscape;

	public bool IsModalLoading
	{
		get { return objLoading && objLoading.activeSelf; }
	}

	public override void Awake()
	{
		base.Awake();
		// Seeding the orientation here makes Update fire only on a real change, not on the first
		// frame.
		isLandscape = Screen.width > Screen.height;
	}

	private void Update()
	{
		if (isLandscape != (Screen.width > Screen.height))
		{
			// The check above differs only after a change, so toggling is enough; a square screen
			// counts as portrait.
			isLandscape = !isLandscape;
			if (eventOrientation != null)
			{
				eventOrientation(isLandscape ? ScreenOrientation.Landscape : ScreenOrientation.Portrait);
			}
		}
	}

	public void ShowLoading()
	{
		SetActive(objLoading, true);
	}

	public void HideLoading()
	{
		SetActive(objLoading, false);
	}

	public void SetCoinCurrencyMenuLayer(bool isPopupOverLayer)
	{
		ShowLayer(objCoinLayer, isPopupOverLayer);
	}

	public void SetCouponCurrencyMenuLayer(bool isPopupOverLayer, CouponPositionType positionType)
	{
		ShowLayer(objCouponLayer, isPopupOverLayer);
		// The position is set only for a type with an entry in couponPositions; any other type
		// leaves the layer where it was.
		if (objCouponLayer && (int)positionType < couponPositions.Length)
		{
			objCouponLayer.transform.localPosition = couponPositions[(int)positionType];
		}
	}

	public void HideCoinCurrentMenuLayer()
	{
		SetActive(objCoinLayer, false);
	}

	public void HideCouponCurrentMenuLayer()
	{
		SetActive(objCouponLayer, false);
	}

	public void HideCookieCurrentMenuLayer()
	{
		SetActive(objCookieLayer, false);
	}

	public Font GetLocalizeFont()
	{
		switch (GlobalSetting.GetSystemLanguage())
		{
		case SystemLanguage.Korean:
			return FontKorean;
		case SystemLanguage.ChineseSimplified:
			return FontSimpledChinese;
		}
		return FontDefault;
	}

	public Sprite GetServerRewardItemTypeSprite(ServerItemIndex itemIndex)
	{
		// Out-of-range item numbers give null instead of throwing, so callers get no sprite.
		return ((int)itemIndex >= 0 && (int)itemIndex < sprServerRewardItemTypes.Length) ? sprServerRewardItemTypes[(int)itemIndex] : null;
	}

	public Sprite GetChristmasDecoSprite(int did)
	{
		return (did >= 0 && did < sprChristmasDecos.Length) ? sprChristmasDecos[did] : null;
	}

	public bool IsEnableStarterPack()
	{
		// An unlock level of 0 means the server offers no starter pack.
		int unlockLevel = MonoSingleton<ServerDataTable>.Instance.StarterPackUnlockLevel;
		// For example, with an unlock level of 10, a player at level 9 gets false and a player at
		// level 10 gets true.
		return unlockLevel > 0 && MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= unlockLevel;
	}

	public bool IsEnableSubscription()
	{
		// Unlike the starter pack, a start level of 0 here enables the subscription at any level
		// of 0 or more.
		return MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.subscriptinoStartLevel;
	}

	public void OpenLifePopup()
	{
		MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLife);
	}

	public void OnPopupForceUpdate()
	{
		Application.OpenURL(ServerDataTable.UpdateURL);
	}

	public IEnumerator DownloadAssetBundleTitleLoaderBackground()
	{
		string bundleName = MonoSingleton<ServerDataTable>.Instance.SeasonLoaderAssetBundleName;
		if (string.IsNullOrEmpty(bundleName))
		{
			yield break;
		}
		// TrimEnd avoids a double slash when the configured bundle URL already ends in one.
		UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(GlobalSetting.ConfigData.BundleUrl.TrimEnd('/') + "/" + bundleName);
		yield return request.SendWebRequest();
		AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
		// A null bundle keeps the previous one; otherwise the old bundle is unloaded with false,
		// which leaves assets already loaded from it in use.
		if (bundle != null && bundle != TitleLoaderBundle)
		{
			if (TitleLoaderBundle != null)
			{
				TitleLoaderBundle.Unload(false);
			}
			TitleLoaderBundle = bundle;
		}
	}

	public void ShowSceneFade(Color color)
	{
		if (imageSceneFade)
		{
			imageSceneFade.color = color;
			imageSceneFade.gameObject.SetActive(true);
		}
	}

	public void HideSceneFade()
	{
		if (imageSceneFade)
		{
			imageSceneFade.gameObject.SetActive(false);
		}
	}

	private static void ShowLayer(GameObject layer, bool isPopupOverLayer)
	{
		if (layer)
		{
			layer.SetActive(true);
			if (layer.transform.parent)
			{
				// Sibling order decides draw order: the last child draws over every sibling, popup
				// layer included, while index 0 draws beneath them.
				layer.transform.SetSiblingIndex(isPopupOverLayer ? layer.transform.parent.childCount - 1 : 0);
			}
		}
	}

	private static void SetActive(GameObject obj, bool active)
	{
		if (obj)
		{
			obj.SetActive(active);
		}
	}
}
