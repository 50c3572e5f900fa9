using UnityEngine.UI;

// Coin sale offered by a push; shows the price of the coin product it names.
public class PopupShopSalesCoinByPush : Popup
{
	public Text textPrice;

	public void SetData(int coinProductId)
	{
		textPrice.text = "$" + MonoSingleton<ServerDataTable>.Instance.GetCoinPriceDollar(coinProductId);
	}
}
