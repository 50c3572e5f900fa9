using UnityEngine;

public class PopupGretelsPack : Popup
{
	// One pack view per type: 1 water, 2 star candy, 3 tree pack.
	public GameObject[] ObjPacks = new GameObject[3];

	private int packageType;

	public void SetPopup(int packageType)
	{
		this.packageType = packageType;
		for (int i = 0; i < ObjPacks.Length; i++)
		{
			ObjPacks[i].SetActive(i == packageType - 1);
		}
	}

	// packIndex 0..3 picks Water_Pack1..4, Star_Pack1..4 or Tree_Pack1..4 by the shown type.
	public void OnPressBuy(int packIndex)
	{
		IAPManager.StoreProductType first = packageType == 1 ? IAPManager.StoreProductType.Water_Pack1 : packageType == 2 ? IAPManager.StoreProductType.Star_Pack1 : IAPManager.StoreProductType.Tree_Pack1;
		MonoSingleton<IAPManager>.Instance.BuyProduct((int)first + packIndex, e => OnEventClose(), null);
	}
}
