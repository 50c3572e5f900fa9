// Event state shown in the lobby: coin sale, cohort sale, one-coin challenge, in-game coupons.
public class ContentsEventManager : MonoSingleton<ContentsEventManager>
{
	public int IngameCoupon;

	public bool isOnCohortSale;

	// One-coin challenge flags: off unless the challenge is started.
	public bool isStartedOneCoinChallenge;
	public bool isClearOneCoinChallenge;
	public bool IsOpeningPopupEventEnd;
	public bool AlarmFinishGettingToken;
	public bool IsOpeningPopupRewardFinal;

	public bool IsEnableCoinSale()
	{
		return GetTheHighestRate() > 0;
	}

	// The highest sale_rate of the coin table, 0 when nothing is on sale.
	public int GetTheHighestRate()
	{
		int rate = 0;
		foreach (PacketDataSpecCoin coin in MonoSingleton<ServerDataTable>.Instance.m_dicTableCoin.Values)
		{
			if (coin.sale_rate > rate)
			{
				rate = coin.sale_rate;
			}
		}
		return rate;
	}

	// The cohort sale (for one-time payers) is offered once per run.
	public bool CanCohortSale()
	{
		return !isOnCohortSale;
	}

	public void OnCohortSaleInLobby()
	{
		isOnCohortSale = true;
		MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCoinSaleShop);
	}

	public bool IsStartedOneCoinChallengeEvent()
	{
		return isStartedOneCoinChallenge;
	}

	public bool DoesClearOneCoinChallenge()
	{
		return isClearOneCoinChallenge;
	}
}
