using UnityEngine;
using UnityEngine.UI;

// Booster pack offer: the booster's image and coin price; isPush marks an offer made by a push.
public class PopupBoosterPack : Popup
{
	public Image imageBooster;

	public Text textPrice;

	public GameObject objPushMark;

	public void SetPopup(Booster.BoosterType boosterType, bool isPush)
	{
		imageBooster.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)MonoSingleton<ServerDataTable>.Instance.GetBoosterItemIndex(boosterType));
		PacketDataSpecItemData shopData = MonoSingleton<ServerDataTable>.Instance.GetBoosterItemShopData(boosterType);
		textPrice.text = (shopData != null) ? shopData.normal_price.ToString() : "";
		objPushMark.SetActive(isPush);
	}
}
