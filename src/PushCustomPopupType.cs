/// <summary>
/// Kinds of custom popup that can be pushed; None is value 0.
/// </summary>
public enum PushCustomPopupType
{
	None,
	OneMoreBetterBuyCoin,
	BoosterPack,
	ShopCoin2,
}
