/*
 * Shows the highest sale rate as a percentage; the button closes this popup and opens the coin
 * sale shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupCoinSale : Popup
{
	public Text TextRate;

	public override void Start()
	{
		base.Start();
		TextRate.text = MonoSingleton<ContentsEventManager>.Instance.GetTheHighestRate() + "%";
	}

	public void OnPressButtonGoCoinShop()
	{
		OnEventClose();
		MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCoinSaleShop);
	}
}
