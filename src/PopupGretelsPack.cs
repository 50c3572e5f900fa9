using UnityEngine;
using UnityEngine.Purchasing;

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
		MonoSingleton<IAPManager>.Instance.BuyProduct((int)first + packIndex, OnPurchased, null);
	}

	// The server grants a paid pack from its receipt; the popup closes on the server's answer.
	private void OnPurchased(PurchaseEventArgs e)
	{
		ReqPacketIAPReceipt req = new ReqPacketIAPReceipt();
		IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(e, req);
		NetRequestIAPReceipt.Request(req, delegate(ResPacketControlBuyPackage res)
		{
			if (!res.IsError())
			{
				MonoSingleton<PlayerDataManager>.Instance.SetPurchasedInfo(res.m_BUY_PACKAGE.myinfo);
				IAPManager.IAPTuneEvent(e, (int)(packageType == 1 ? ServerItemIndex.Water : ServerItemIndex.StarCandy));
			}
			OnEventClose();
		});
	}
}
